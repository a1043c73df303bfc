/*
 * Builds and shows the player's mission list: long-term main missions, plus daily missions that
 * reset when the stored day key changes. Progress counters and reward-claimed flags live in shared
 * static lists that SaveDataManager persists. initMissionData turns them into chained MissionNode
 * entries, and addMissionRecursive sorts each chain into reward-ready, current and completed
 * lists. loadGrid builds one grid row per sorted node in that order and picks the opening tab;
 * toggleMissionTag then shows only the rows of the chosen kind. The static lists must be filled
 * before Start runs, because building nodes reads them directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionGrid : MonoBehaviour {
	//mission const
	public const int RaceCompleted = 0;
	public const int CpAccumulated = 1;
	public const int CarPurchased = 2;
	public const int Upgrade = 3;
	public const int FullTune = 4;
	public const int CarDestroyed = 5;
	public const int ComboA = 6;
	public const int ComboB = 7;
	public const int ComboC = 8;
	public const int ComboD = 9;
	public const int ComboE = 10;
	public const int CopCarDestroyed = 11;
	public const int RankC4K = 12;
	public const int RankB4K = 13;
	public const int RankA4K = 14;
	public const int RankS4K = 15;
	public const int RankC6K = 16;
	public const int RankB6K = 17;
	public const int RankA6K = 18;
	public const int RankS6K = 19;
	public const int RankCXK = 20;
	public const int RankBXK = 21;
	public const int RankAXK = 22;
	public const int RankSXK = 23;
	public const int ReachSpeed = 24;
	public const int RocketDamageCount = 25;
	public const int RocketUsed = 26;
	public const int ShieldUsed = 27;
	public const int BackgunUsed = 28;
	public const int MaingunUsed = 29;
	public const int RepairUsed = 30;
	public const int ShockwaveUsed = 31;
	public const int TurboUsed = 32;
	public const int RaceFinishWith6Heat = 33;
	public const int CarCollected = 34;
	public const int MulPlayerRaceCompleted = 35;
	public const int MulPlayerWinningStreakAchieved = 36;
	public const int MulPlayerOpponentCarDestroyed = 37;
	public const int HeliDestroyCount = 38;

	//DAILY MISSION CONST

	public const int DailyOpponentDestroyed = 0;
	/// <summary>
	/// Indices into list_dailymissionVar. They reuse the same small numbers as the main constants
	/// but address a separate list, which Start zeroes on each new day.
	/// </summary>
	public const int DailyNpcDestroyed = 1;
	public const int DailyComboA = 2;
	public const int DailyComboS = 3;
	public const int Daily4kRank = 4;
	public const int Daily6kRank = 5;
	public const int DailyNkRank = 6;
	public const int DailySpeedReached = 7;
	public const int DailyRocketKilled = 8;
	public const int DailyNukeDodge = 9;
	public const int DailyNukeDodge_InOneRace = 10;
	public const int DailyMultiplayerPlayed = 11;
	public const int DailyWinningStreak = 12;



	private const bool BOOL_MAIN = false;
	/// <summary>
	/// Passed as the extra last argument, which selects the daily MissionNode constructor.
	/// </summary>
	private const bool BOOL_DAILY = true;

	public UISprite dailyTag;
	public UISprite mainTag;



	/// <summary>
	/// Main progress counters indexed by the mission constants; every main MissionNode reads its
	/// progress from here when it is built.
	/// </summary>
	public static List<int> list_missionVar;

	/// <summary>
	/// Claimed flags for main missions, indexed by the node's position in missions at creation
	/// time.
	/// </summary>
	public static List<bool> hasRewardTaken;


	/// <summary>
	/// Daily progress counters; Start sets every entry to 0 when the day key changes.
	/// </summary>
	public static List<int> list_dailymissionVar;

	/// <summary>
	/// Daily claimed flags, cleared to false together with the daily counters.
	/// </summary>
	public static List<bool> hasDailyRewardTaken;

	/// <summary>
	/// Complete but unclaimed nodes; this list and the three below are recreated on every
	/// initMissionData.
	/// </summary>
	public BetterList<MissionNode> mission_rewardReady;
	/// <summary>
	/// Unfinished nodes; each chain contributes at most one, its first incomplete step.
	/// </summary>
	public BetterList<MissionNode> mission_current;
	/// <summary>
	/// Complete and claimed nodes.
	/// </summary>
	public BetterList<MissionNode> mission_completeed;
	/// <summary>
	/// Every main and daily node in creation order; childMission values are positions in this list.
	/// </summary>
	public BetterList<MissionNode> missions;

	
	/// <summary>
	/// Row prefab cloned once per listed node; it must carry a MissionContainer.
	/// </summary>
	public GameObject GridNode;

	UIGrid grid;
	public UIScrollView scrollview;
	public UIScrollBar bar;

	/// <summary>
	/// Shown while at least one reward is waiting to be claimed.
	/// </summary>
	public UISprite presenBox;

	/// <summary>
	/// True while the daily tab is shown; flipped by toggleMissionTag.
	/// </summary>
	private bool CurrentMission = true;


    /// <summary>
    /// Set by addMissionRecursive when it finds an unclaimed completed daily or main node; loadGrid
    /// reads them to pick the opening tab.
    /// </summary>
    private bool hasDailyReward;
    private bool hasMainReward;

	void Awake() {
		// Cached once here, because every grid method below works on this component.
		grid = GetComponent<UIGrid>();
	}
		
	// Use this for initialization
	// Set up mission to invoke
	// and delegate grid loading  
	public void Start () {
		
        // The year and the day of the year are compared, so the same date one year later is a new day.
        int currentDayOfYear = System.DateTime.Today.Year * 1000 + System.DateTime.Today.DayOfYear;
    
        // DayOfYear never exceeds 366, so year*1000+day gives each day its own key. On a mismatch
        // the new key is stored first, then daily progress is wiped.
        if (SaveDataManager.getSavedDateOfYear() != currentDayOfYear)
        {
            //daily reset happens
            SaveDataManager.saveDateOfYear();
            
            // The null checks let the reset run even if the daily lists were never loaded; list
            // lengths stay the same and only the values change.
            if (list_dailymissionVar != null)
            {
                for (int i = 0; i < list_dailymissionVar.Count; i++)
                {
                    list_dailymissionVar[i] = 0;
                    
                }
            }

            if (hasDailyRewardTaken != null)
            {
                for (int i = 0; i < hasDailyRewardTaken.Count; i++)
                {
                    hasDailyRewardTaken[i] = false;
                }
            }

            // Persists the zeroed daily data so the reset is also kept in saved data.
            SaveDataManager.saveMissions();
            
        }

		// Runs after the reset, so the grid is built from the zeroed daily values.
		loadGrid();

	}


	/// <summary>
	/// Refreshes existing rows without rebuilding them. The present box is shown if any row's
	/// updateNodeInfo returns true, and hidden otherwise.
	/// </summary>
	public void updateGrid() {

        bool hasAnyReward = false;

        if (grid != null)
        {
            foreach (Transform child in grid.GetChildList())
            {
                // Every child is still called after one returns true, so all rows get refreshed.
                if (child.GetComponent<MissionContainer>().updateNodeInfo())
                {
                    hasAnyReward = true;
                }

            }
        }

        if (hasAnyReward)
        {
            presenBox.gameObject.SetActive(true);
        }
        else
        {
            presenBox.gameObject.SetActive(false);
        }

	}

	/// <summary>
	/// Full rebuild: clears the reward flags, re-sorts nodes from the current static data, replaces
	/// all rows and picks the opening tab.
	/// </summary>
	public void loadGrid(){

		// Reset before initMissionData, because addMissionRecursive only ever sets them to true.
		hasDailyReward = false;
		hasMainReward = false;
		initMissionData();

		// Destroy only takes effect at the end of the frame, so old rows are switched off first and
		// the grid lays out only the new ones.
		removeGridChildren();


		// Rows are added in three passes, so claimable missions come first, then in-progress ones,
		// then finished ones.
		foreach(MissionNode node in mission_rewardReady){

			GameObject newObj = (GameObject)Instantiate(GridNode);
			// Parenting to this object and resetting the scale keeps each clone at the grid's own
			// scale.
			newObj.transform.parent = this.transform;
			newObj.transform.localScale = Vector3.one;

			MissionContainer missionCon = newObj.GetComponent<MissionContainer>();
			missionCon.setUp(node);

			grid.AddChild(newObj.transform);
		
				
		}

        
		foreach (MissionNode node in mission_current)
		{

			GameObject newObj = (GameObject)Instantiate(GridNode);
			newObj.transform.parent = this.transform;
			newObj.transform.localScale = Vector3.one;

			MissionContainer missionCon = newObj.GetComponent<MissionContainer>();
			missionCon.setUp(node);

			grid.AddChild(newObj.transform);

		
				
		}

		foreach(MissionNode node in mission_completeed){
			
			GameObject newObj = (GameObject)Instantiate(GridNode);
			newObj.transform.parent = this.transform;
			newObj.transform.localScale = Vector3.one;

			grid.AddChild(newObj.transform);

			MissionContainer missionCon = newObj.GetComponent<MissionContainer>();
			missionCon.setUp(node);
			grid.AddChild(newObj.transform);

		
				
		}


        // Shown exactly when at least one node is claimable.
        presenBox.gameObject.SetActive(mission_rewardReady.size > 0);
        // Pending daily rewards take priority for the opening tab; with no pending rewards at all,
        // the daily tab opens as well.
        if (hasDailyReward)
        {
            setMissionTag(true);
        }
        else if (hasMainReward)
        {
            setMissionTag(false);
        }
        else
        {
            setMissionTag(true);
        }
		

	}

	/// <summary>
	/// Recreates all lists and nodes from the static counters and flags. Within a chain, each node
	/// names the next by its absolute position in missions, and childMission 0 ends the chain. This
	/// works because position 0 holds the first race node, which is never a child. Every argument
	/// is evaluated before Add runs, so inside one call missions.size is the new node's own
	/// position and missions.size+1 is the next one.
	/// </summary>
	public void initMissionData(){


		mission_current = new BetterList<MissionNode>();
		mission_completeed = new BetterList<MissionNode>();
		mission_rewardReady = new BetterList<MissionNode>();

		missions = new BetterList<MissionNode>();

		//call all the mission indivudally



		// FINISH ONE RACE
		missions.Add(new MissionNode(missions.size, "COMPLETE A RACE", 10000,false, hasRewardTaken[missions.size], true, RaceCompleted, 1,missions.size+1));
		// Example: with list_missionVar[RaceCompleted] = 7, the nodes with targets 1 and 5 are
		// complete (progress capped at 1), and the 20-race node stands at 7/20 = 0.35, so it
		// becomes this chain's current step.
		missions.Add(new MissionNode(missions.size, "FINISH 5 RACE", 10000,false, hasRewardTaken[missions.size], false, RaceCompleted, 5,missions.size+1));
		missions.Add(new MissionNode(missions.size, "FINISH 20 RACE", 100000,false, hasRewardTaken[missions.size], false, RaceCompleted,20,missions.size+1));
		missions.Add(new MissionNode(missions.size, "FINISH 50 RACE", 300000,false, hasRewardTaken[missions.size], false, RaceCompleted, 50,missions.size+1));
		missions.Add(new MissionNode(missions.size, "FINISH 100 RACE", 600000, false,hasRewardTaken[missions.size], false, RaceCompleted,100,missions.size+1));
		// Last step of its chain, so its child is 0.
		missions.Add(new MissionNode(missions.size, "FINISH 250 RACE", 2000000, false, hasRewardTaken[missions.size], false, RaceCompleted,250,0));



		//reach Cp

		missions.Add(new MissionNode(missions.size, "ACCUMULATE 35,000 CP", 15000,false, hasRewardTaken[missions.size], true, CpAccumulated,35000,missions.size+1));
		missions.Add(new MissionNode(missions.size, "ACCUMULATE 150,000 CP", 30000,false, hasRewardTaken[missions.size], false, CpAccumulated,150000,missions.size+1));
		missions.Add(new MissionNode(missions.size, "ACCUMULATE 300,000 CP", 60000,false, hasRewardTaken[missions.size], false, CpAccumulated,300000,missions.size+1));
		missions.Add(new MissionNode(missions.size, "ACCUMULATE 2,000,000 CP", 400000, false, hasRewardTaken[missions.size], false, CpAccumulated,2000000,0));




		missions.Add(new MissionNode(missions.size, "PURCHASE A CAR", 5000, false, hasRewardTaken[missions.size], true, CarPurchased,1,0));
		// Child 12 is the position of the full-tune node that follows; missions.size+1 would give
		// the same value here.
		missions.Add(new MissionNode(missions.size, "UPGRADE CAR ONCE", 5000, false, hasRewardTaken[missions.size], true, Upgrade,1,12));
		missions.Add(new MissionNode(missions.size, "FULLY TUNE A CAR", 100000, false, hasRewardTaken[missions.size], false, FullTune,1,0));

		missions.Add(new MissionNode(missions.size, "DESTROY 250,000 NORMAL CARS", 1000000, false, hasRewardTaken[missions.size], true, CarDestroyed,250000,missions.size+1));
		missions.Add(new MissionNode(missions.size, "DESTROY 500,000 NORMAL CARS", 50, false, hasRewardTaken[missions.size], false, CarDestroyed,500000,0));

		missions.Add(new MissionNode(missions.size, "DESTROY 5,000 COP CARS", 25, false, hasRewardTaken[missions.size], true, CopCarDestroyed,5000,missions.size+1));
		missions.Add(new MissionNode(missions.size, "DESTROY 10,000 COP CARS", 50, false, hasRewardTaken[missions.size], false, CopCarDestroyed,10000,0));

        missions.Add(new MissionNode(missions.size, "DESTROY 2,500 HELICOPTERS", 50, false, hasRewardTaken[missions.size], true, HeliDestroyCount, 2500, missions.size + 1));
        missions.Add(new MissionNode(missions.size, "DESTROY 10,000 HELICOPTERS", 100, false, hasRewardTaken[missions.size], false, HeliDestroyCount, 10000, 0));

         
		missions.Add(new MissionNode(missions.size, "REACH 1,000 MPH IN A RACE", 1860000, false, hasRewardTaken[missions.size], true, ReachSpeed,44700f,0));
		
		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 1,000 ROCKETS", 150000, false, hasRewardTaken[missions.size], true, RocketUsed,1000, missions.size+1));
		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 5,000 ROCKETS", 300000, false, hasRewardTaken[missions.size], false, RocketUsed,5000, 0));

		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 500 REPAIRKIT", 50000, false, hasRewardTaken[missions.size], true, RepairUsed,500, missions.size+1));
		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 2,000 REPAIRKIT", 200000, false, hasRewardTaken[missions.size], false, RepairUsed,2000, missions.size+1));
		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 5,000 REPAIRKIT", 500000, false, hasRewardTaken[missions.size], false, RepairUsed,5000, 0));


		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 200 TURBO BOOSTER", 80000, false, hasRewardTaken[missions.size], true, TurboUsed,200, missions.size+1));
		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 1,000 TURBO BOOSTER", 400000, false, hasRewardTaken[missions.size], false, TurboUsed,1000, missions.size+1));
		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 2,500 TURBO BOOSTER", 1000000, false, hasRewardTaken[missions.size], false, TurboUsed,2500, 0));

		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 500 SHOCKWAVE", 100000, false, hasRewardTaken[missions.size], true, ShockwaveUsed,500, missions.size+1));
		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 2,000 SHOCKWAVE", 400000, false, hasRewardTaken[missions.size], false, ShockwaveUsed,2000, missions.size+1));
		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 5,000 SHOCKWAVE", 1000000, false, hasRewardTaken[missions.size], false, ShockwaveUsed,5000, 0));

		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 200 SHIELD", 50000, false, hasRewardTaken[missions.size], true, ShieldUsed,200, missions.size+1));
		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 500 SHIELD", 125000, false, hasRewardTaken[missions.size], false, ShieldUsed,500, missions.size+1));
		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 2,000 SHIELD", 500000, false, hasRewardTaken[missions.size], false, ShieldUsed,2000, 0));


		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 400 MAINGUN", 60000, false, hasRewardTaken[missions.size], true, MaingunUsed,400, missions.size+1));
		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 1,200 MAINGUN", 180000, false, hasRewardTaken[missions.size], false, MaingunUsed,1200, missions.size+1));
		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 3,600 MAINGUN", 540000, false, hasRewardTaken[missions.size], false, MaingunUsed,3600, 0));


		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 300 BACKGUN", 50000, false, hasRewardTaken[missions.size], true, BackgunUsed,300, missions.size+1));
		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 900 BACKGUN", 150000, false, hasRewardTaken[missions.size], false, BackgunUsed,900, missions.size+1));
		missions.Add(new MissionNode(missions.size, "USED TOTAL OF 2,700 BACKGUN", 450000, false, hasRewardTaken[missions.size], false, BackgunUsed,2700, 0));


		missions.Add(new MissionNode(missions.size, "FINISH 500 MULTIPLAYER RACE", 50, false, hasRewardTaken[missions.size], true, MulPlayerRaceCompleted,500,missions.size+1));
		missions.Add(new MissionNode(missions.size, "FINISH 1000 MULTIPLAYER RACE", 100, false, hasRewardTaken[missions.size], false, MulPlayerRaceCompleted,1000,0));

		// A single-step chain: it is a head and has no child.
		missions.Add(new MissionNode(missions.size, "ACHIEVE 7 WINNING STREAK IN MULTIPLAYER", 25, false, hasRewardTaken[missions.size], true, MulPlayerWinningStreakAchieved,7,0));
		missions.Add(new MissionNode(missions.size, "DESTROY 20 OPPONENT PLAYER CAR", 10, false, hasRewardTaken[missions.size], true, MulPlayerOpponentCarDestroyed,20,missions.size+1));
		missions.Add(new MissionNode(missions.size, "DESTROY 50 OPPONENT PLAYER CAR", 25, false, hasRewardTaken[missions.size], false, MulPlayerOpponentCarDestroyed,50,0));

        //DAILY mission

        int dailyStartIndex = missions.size;
		// Daily Ids count from dailyStartIndex, so the first daily node has Id 0. childMission
		// stays an absolute position in missions, because addMissionRecursive indexes missions
		// with it.
		missions.Add(new MissionNode(missions.size-dailyStartIndex, "DESTROY 50 NORMAL CARS", 2000, false, hasDailyRewardTaken[DailyOpponentDestroyed], true, DailyNpcDestroyed, 50, missions.size + 1, BOOL_DAILY));
		missions.Add(new MissionNode(missions.size-dailyStartIndex, "DESTROY 200 NORMAL CARS", 6000, false, hasDailyRewardTaken[DailyNpcDestroyed], false, DailyNpcDestroyed, 200, missions.size + 1, BOOL_DAILY));
		missions.Add(new MissionNode(missions.size-dailyStartIndex, "DESTROY 500 NORMAL CARS", 12000, false, hasDailyRewardTaken[DailyComboA], false, DailyNpcDestroyed, 500, missions.size + 1, BOOL_DAILY));
		missions.Add(new MissionNode(missions.size-dailyStartIndex, "DESTROY 1000 NORMAL CARS", 20000, false, hasDailyRewardTaken[DailyComboS], false, DailyNpcDestroyed, 1000, missions.size + 1, BOOL_DAILY));
		missions.Add(new MissionNode(missions.size - dailyStartIndex, "DESTROY 2000 NORMAL CARS", 3, false, hasDailyRewardTaken[Daily4kRank], false, DailyNpcDestroyed, 2000, 0, BOOL_DAILY));

		missions.Add(new MissionNode(missions.size - dailyStartIndex, "ACHIEVE BRUTAL COMBO IN A RACE", 5000, false, hasDailyRewardTaken[Daily6kRank], true, DailyComboA, 1, missions.size + 1, BOOL_DAILY));
		missions.Add(new MissionNode(missions.size - dailyStartIndex, "ACHIEVE APOCALIPIC COMBO IN A RACE", 10000, false, hasDailyRewardTaken[DailyNkRank], false, DailyComboS, 1, 0, BOOL_DAILY));

		missions.Add(new MissionNode(missions.size - dailyStartIndex, "ACHIEVE A RANK IN RACE (4KM)", 5000, false, hasDailyRewardTaken[DailySpeedReached], true, Daily4kRank, 1, missions.size + 1, BOOL_DAILY));
		missions.Add(new MissionNode(missions.size - dailyStartIndex, "ACHIEVE S RANK IN RACE (4KM)", 10000, false, hasDailyRewardTaken[DailyRocketKilled], false, Daily4kRank, 2, 0, BOOL_DAILY));

		missions.Add(new MissionNode(missions.size - dailyStartIndex, "ACHIEVE A RANK IN RACE (8KM)", 5000, false, hasDailyRewardTaken[DailyNukeDodge], true, Daily6kRank, 1, missions.size + 1, BOOL_DAILY));
		missions.Add(new MissionNode(missions.size - dailyStartIndex, "ACHIEVE S RANK IN RACE (8KM)", 10000, false, hasDailyRewardTaken[DailyNukeDodge_InOneRace], false, Daily6kRank, 2, 0, BOOL_DAILY));

		missions.Add(new MissionNode(missions.size - dailyStartIndex, "ACHIEVE A RANK IN RACE (INFINITE)", 5000, false, hasDailyRewardTaken[DailyMultiplayerPlayed], true, DailyNkRank, 1, missions.size + 1, BOOL_DAILY));
		missions.Add(new MissionNode(missions.size - dailyStartIndex, "ACHIEVE S RANK IN RACE (INFINITE)", 10000, false, hasDailyRewardTaken[DailyWinningStreak], false, DailyNkRank, 2, 0, BOOL_DAILY));


		missions.Add(new MissionNode(missions.size - dailyStartIndex, "REACH 300 MPH IN A RACE", 2000, false, hasDailyRewardTaken[RankB4K], true, DailySpeedReached, 13410.001f, missions.size + 1, BOOL_DAILY));
		missions.Add(new MissionNode(missions.size - dailyStartIndex, "REACH 400 MPH IN A RACE", 5000, false, hasDailyRewardTaken[RankA4K], false, DailySpeedReached, 17880f, missions.size + 1, BOOL_DAILY));
		missions.Add(new MissionNode(missions.size - dailyStartIndex, "REACH 500 MPH IN A RACE", 10000, false, hasDailyRewardTaken[RankS4K], false, DailySpeedReached, 22350f, missions.size + 1, BOOL_DAILY));
		missions.Add(new MissionNode(missions.size - dailyStartIndex, "REACH 700 MPH IN A RACE", 3, false, hasDailyRewardTaken[RankC6K], false, DailySpeedReached, 31290f, 0, BOOL_DAILY));



		missions.Add(new MissionNode(missions.size - dailyStartIndex, "DESTROY 5 CARS WITH A SINGLE ROCKET", 2500, false, hasDailyRewardTaken[RankB6K], true, DailyRocketKilled, 5, missions.size + 1, BOOL_DAILY));
		missions.Add(new MissionNode(missions.size - dailyStartIndex, "DESTROY 10 CARS WITH A SINGLE ROCKET", 5000, false, hasDailyRewardTaken[RankA6K], false, DailyRocketKilled, 10, missions.size + 1, BOOL_DAILY));
		missions.Add(new MissionNode(missions.size - dailyStartIndex, "DESTROY 15 CARS WITH A SINGLE ROCKET", 10000, false, hasDailyRewardTaken[RankS6K], false, DailyRocketKilled, 15, 0, BOOL_DAILY));

		// These two nodes are single-step chains: both are heads and neither has a child.
		missions.Add(new MissionNode(missions.size - dailyStartIndex, "DODGE 5 NUKES", 10000, false, hasDailyRewardTaken[RankCXK], true, DailyNukeDodge, 5, 0, BOOL_DAILY));
		missions.Add(new MissionNode(missions.size - dailyStartIndex, "DODGE 5 NUKES IN ONE RACE", 2, false, hasDailyRewardTaken[RankBXK], true, DailyNukeDodge_InOneRace, 5, 0, BOOL_DAILY));

		missions.Add(new MissionNode(missions.size - dailyStartIndex, "FINISH 1 MULTIPLAYER RACE", 5000, false, hasDailyRewardTaken[RankAXK], true, DailyMultiplayerPlayed, 1, missions.size + 1, BOOL_DAILY));
		missions.Add(new MissionNode(missions.size - dailyStartIndex, "FINISH 5 MULTIPLAYER RACE", 10000, false, hasDailyRewardTaken[RankSXK], false, DailyMultiplayerPlayed, 5, missions.size + 1, BOOL_DAILY));
		missions.Add(new MissionNode(missions.size - dailyStartIndex, "FINISH 20 MULTIPLAYER RACE", 50000, false, hasDailyRewardTaken[ReachSpeed], false, DailyMultiplayerPlayed, 20, 0, BOOL_DAILY));

		missions.Add(new MissionNode(missions.size - dailyStartIndex, "DESTROY 1 OPPONENT PLAYER CAR", 5000, false, hasDailyRewardTaken[RocketDamageCount], true, DailyOpponentDestroyed, 1, missions.size + 1, BOOL_DAILY));
		missions.Add(new MissionNode(missions.size - dailyStartIndex, "DESTROY 5 OPPONENT PLAYER CAR", 10000, false, hasDailyRewardTaken[RocketUsed], false, DailyOpponentDestroyed, 5, missions.size + 1, BOOL_DAILY));
		missions.Add(new MissionNode(missions.size - dailyStartIndex, "DESTROY 10 OPPONENT PLAYER CAR", 20000, false, hasDailyRewardTaken[ShieldUsed], false, DailyOpponentDestroyed, 10, 0, BOOL_DAILY));

        // Only chain heads start a walk; later steps are reached through childMission.
        foreach (MissionNode node in missions){
            if(node.isFirst) {
                addMissionRecursive(node);
            }
        }

	}

	/// <summary>
	/// Walks one chain from node. A complete node goes to completed or reward-ready, depending on
	/// isRewardTaken, and the walk moves on to its child. The first incomplete node goes to current
	/// and ends the walk, so the steps after it are not listed.
	/// </summary>
	public void addMissionRecursive(MissionNode node){


		if(node.isComplete){
			if(node.isRewardTaken){
				
				mission_completeed.Add(node);
			}else{
				
				mission_rewardReady.Add(node);

                // Records which kind of reward is pending, so loadGrid can open that tab.
                if (node.isDailyMission)
                {
                    hasDailyReward = true;
                }
                else
                {
                    hasMainReward = true;
                }
			}
			if(node.childMission!=0){
				addMissionRecursive(missions[node.childMission]);
			}

		}else{
			mission_current.Add(node);

		}
        
	}

	/// <summary>
	/// When the panel two levels up has alpha 0, the fill bars are only reset; otherwise each row's
	/// fill animation plays. A UIPanel must sit on the grandparent transform.
	/// </summary>
	public void playNodeAnimation(){
		if (grid != null) {
			if(transform.parent.parent.GetComponent<UIPanel>().alpha == 0){
				foreach (Transform child in grid.GetChildList()) {
					child.GetComponent<MissionContainer>().resetFillBar();
				}
			}else{
				
				foreach (Transform child in grid.GetChildList()) {
					child.GetComponent<MissionContainer>().playFillBarAnimation();
				}
			}
		}
	}


	/// <summary>
	/// Flips between the daily and main tab. It swaps the tag sprites, activates rows whose node
	/// kind matches the tab and deactivates the rest, then re-lays out the grid and restarts every
	/// row's fill animation. Nodes without a container are skipped.
	/// </summary>
	public void toggleMissionTag(){
		CurrentMission = !CurrentMission;

		if (!CurrentMission){

			dailyTag.gameObject.SetActive(false);
			mainTag.gameObject.SetActive(true);

			foreach (MissionNode node in missions){

				if(node.container != null){
					if(node.isDailyMission){
						node.container.gameObject.SetActive(false);
					}else{
						node.container.gameObject.SetActive(true);
					}
				}
			}

		}else{

			dailyTag.gameObject.SetActive(true);
			mainTag.gameObject.SetActive(false);

			foreach(MissionNode node in missions){
				
				if(node.container != null){
					if(node.isDailyMission){
						node.container.gameObject.SetActive(true);
					}else{
						node.container.gameObject.SetActive(false);
					}
				}
			}

		}


		// Laid out after the visibility change; the scroll view and bar are then returned to their
		// start.
		repositionGrid ();
        foreach (Transform child in grid.GetChildList())
        {
            child.GetComponent<MissionContainer>().resetFillBar();
            child.GetComponent<MissionContainer>().playFillBarAnimation();
        }
	}

    /// <summary>
    /// Opens the given tab: true shows daily missions, false shows main ones. CurrentMission is
    /// preset to the opposite so that the toggle lands on tag; for example, tag = true sets it to
    /// false, and the toggle turns it back to true.
    /// </summary>
    public void setMissionTag(bool tag)
    {
        CurrentMission = !tag;
        toggleMissionTag();
        
    }



	void repositionGrid(){

		grid.Reposition();
		scrollview.ResetPosition();
		this.bar.value = 0.0f;
	}


	/// <summary>
	/// One mission step. Its progress is read from the static counters when it is constructed, so
	/// it is a snapshot, and it must be rebuilt to reflect new progress.
	/// </summary>
	public class MissionNode{
        public MissionContainer container;
		
		//data
		public float percentDone;

		//construction
		public bool isFirst;

		public string descr;
		public int reward;
		public bool isComplete;
		public bool isRewardTaken;

		//missionNode to attached to
		public int childMission;

        public int Id;

        //mission ID to check values from static variables
        public int missionVarID;

        /// <summary>
        /// Target counter value; progress is counter / maxPoint.
        /// </summary>
        public float maxPoint;

        public bool isDailyMission;
        public MissionNode(int _id, string _descr, int _reward, bool _iscomplete, bool _isreward, bool _isFirst, int _missionID, float _maxPoint, int _child)
        {
            this.Id = _id;
            this.descr = _descr;
            this.reward = _reward;
            this.isComplete = _iscomplete;
            this.childMission = _child;
            this.isFirst = _isFirst;
            this.isRewardTaken = _isreward;
            this.missionVarID = _missionID;
            this.maxPoint = _maxPoint;



            // Completion comes from progress as well as _iscomplete. For example, counter 250 with
            // maxPoint 1000 gives 0.25; reaching or passing the target caps progress at 1 and
            // marks the node complete.
            this.percentDone = (float)MissionGrid.list_missionVar[missionVarID] / maxPoint;

            if (this.percentDone >= 1.0f)
            {
                this.percentDone = 1.0f;
                this.isComplete = true;
            }
        }

        public MissionNode(int _id, string _descr, int _reward, bool _iscomplete, bool _isreward, bool _isFirst, int _missionID, float _maxPoint, int _child,bool _isDailyMission)
        {
            // Marks the node as daily and reads its progress from list_dailymissionVar instead of
            // the main counters.
            this.isDailyMission = true;

            this.Id = _id;
            this.descr = _descr;
            this.reward = _reward;
            this.isComplete = _iscomplete;
            this.childMission = _child;
            this.isFirst = _isFirst;
            this.isRewardTaken = _isreward;
            this.missionVarID = _missionID;
            this.maxPoint = _maxPoint;



            this.percentDone = (float)MissionGrid.list_dailymissionVar[missionVarID] / maxPoint;

            if (this.percentDone >= 1.0f)
            {
                this.percentDone = 1.0f;
                this.isComplete = true;
            }
        }
        
	}

    /// <summary>
    /// Removes every row currently under the grid; each row is switched off before being destroyed.
    /// </summary>
    void removeGridChildren() {
        if (grid != null)
        {
            BetterList<Transform> transformList = grid.GetChildList();

            for (int i = 0; i < transformList.size; i++)
            {
                transformList[i].gameObject.SetActive(false);
                Destroy(transformList[i].gameObject);
            }
        }
    }
}
