/// <summary>
/// Static race and session state shared by the menus and the race scene.
/// </summary>
public static class RaceInfo
{
	public static bool isSinglePlayer = true;
	// -1 bet race, 0 infinite run, 1 ranked pvp, 2/3 other modes (StageMaster.setGameRules).
	public static int CourseSelected = 0;

	// Per tech id (0 turbo, 1 shock, 2 rocket, 3 shield, 4 main gun, 5 back gun, 6 repair): how many
	// are taken into a race at most. The tech button ring shows 6.
	public static int[] techCarriable = {3, 4, 3, 3, 6, 5, 4};
	public static int[] techCarriable_Multiplayer = {2, 3, 2, 2, 4, 3, 3};
	// Equipped tech ids; slot 2 is used by car 12 only.
	public static int[] tech = {0, 1, 2};
	public static int[] techInventory = new int[7];
	public static int[] techCountInRace = new int[7];

	public static int betAmount;
	public static int betDiamond;
	public static int tempBetAmount;
	public static int tempBetDiamond;
	public static int totalPlayer;
	public static int CPWON;
	public static int DIAMONDWON;

	public static int rankedWin;
	public static int rankedLoss;
	public static int playerPoint;

	public static bool flg_raceFinished;
	public static bool hasnoDamageBonus = true;
	public static bool pauseGame;
	public static string PlayerName = string.Empty;

	public static float currentCourseLength;
	public static float raceTime;
	// Whole metres from the run's start (InfinityOnlineManager.currentRoomPos, 0 unless the run
	// joined an online room), updated whenever PlayerCar writes playerPos until the race ends.
	public static float totalDistanceRan;

	private static float mPlayerPos;
	public static float playerPos {
		get { return mPlayerPos; }
		set {
			mPlayerPos = value;
			if (!flg_raceFinished) {
				totalDistanceRan = (int)(value - InfinityOnlineManager.currentRoomPos);
			}
		}
	}

	// Rank thresholds C, B, A, S. Rows 0 and 1: finish times in seconds of the 4 km and 8 km
	// courses (not read yet). Row 2: distance of the infinite run in metres (StageMaster).
	public static float[,] rankedFinishedTime = {
		{150f, 120f, 100f, 85f},
		{300f, 240f, 200f, 170f},
		{3000f, 6000f, 10000f, 15000f}
	};
}
