/// <summary>
/// Web server addresses for scores and ranks, and the key of the request hashes.
/// </summary>
public static class Queries
{
	public const string PAddress = "http://www.zenvatro.example/rushhour/postScore.php?";
	public const string QAddress = "http://www.zenvatro.example/rushhour/getRank.php?";

	public static string getSecretKey()
	{
		return "SECRET_KEY_PLACEHOLDER";
	}
}
