/// <summary>
/// Static UI navigation state: which screen the title scene opens and how many popups are up.
/// </summary>
public static class NaviInfo
{
	public static int nextScreen;
	public static int popUpCount;
	public static int previousUIScreen;
	public static bool isInGarage;
	public static bool isInSinglePlayer;
}
