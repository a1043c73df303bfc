/// <summary>
/// Screen the title scene opens (NaviInfo.nextScreen). 6 is written as "car wrecked" elsewhere.
/// </summary>
public enum EnumScreen
{
	SINGLE_MENU = 1,
	MULTIPLAYER = 2,
	GARAGE = 3,
	SINGLE = 4,
	MULTIPLAYER_RESULT = 7,
	DISCONNECTED = 8
}
