/// <summary>
/// The logged-in account; username is "" while nobody is logged in.
/// </summary>
public static class UserInfo
{
	public static string username = string.Empty;
	public static string password = string.Empty;
	public static string userid = string.Empty;
}
