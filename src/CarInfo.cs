/*
 * Holds game-wide player and car data in static fields plus per-car stat blocks. States groups a
 * car's four tunable stats with tech points, unlock, heat and cost values; getStat and the
 * increase/decrease methods address the stats by index 0 to 3, and getStat also reads tech points
 * at index 4. BaseStates, CarPrice, CarDiamondCost and CarPPCost each have 14 entries, indexed the
 * same way by car.
 */
using UnityEngine;

public class CarInfo
{
	public struct States
	{
		public int tailgateAccel;
		public int engine;
		public int health;
		public int nitro;
		public int tpAvailable;
		public int maxTpAvailable;
		public int baseHeat;
		public int currentHeat;
		public int heatEXP;
		public int unlockCost;
		public bool isUnlocked;
		public int upgradeCost;
		public int diamond;

		/// <summary>
		/// Arguments are the four stats, tech points, unlocked, unlock cost, max tech points, base
		/// heat, current heat, heat exp, upgrade cost and diamond; so carStateTemp gets
		/// tailgateAccel 5, engine 4, health 3, nitro 5 and 10 tech points.
		/// </summary>
		public States(int s,int e,int h,int n,int techPoint, bool unlocked, int cost, int mxTP, int baseHea, int currentHea, int heatEX, int _upgradeCost, int _diamond){ 
			tailgateAccel = s;
			engine = e;
			health = h;
			nitro = n;
			tpAvailable = techPoint;
			isUnlocked = unlocked;
			unlockCost = cost;
			maxTpAvailable = mxTP;
			baseHeat = baseHea;
			currentHeat = currentHea;
			heatEXP = heatEX;
			upgradeCost = _upgradeCost;
			diamond = _diamond;
		}

		/// <summary>
		/// Index 4 returns tech points and any other index outside 0 to 4 returns 0.
		/// </summary>
		public int getStat(int stat){
			switch(stat){
			case 0:
				return tailgateAccel;
			case 1:
				return engine;
			case 2:
				return health;
			case 3:
				return nitro;
			case 4:
				return tpAvailable;
			default:
				return 0;
			}
		}

		/// <summary>
		/// A tech point is spent before the switch, so an index outside 0 to 3 spends one without
		/// raising a stat; callers must check tpAvailable themselves. Because States is a struct,
		/// calling this on a copied local leaves the array element unchanged.
		/// </summary>
		public void increaseStatByOne(int stat){
			tpAvailable--;
			switch(stat){
			case 0:
				tailgateAccel += 1;
				break;
			case 1:
				engine += 1;
				break;
			case 2:
				health += 1;
				break;
			case 3:
				nitro += 1;
				break;
			}
		}
		
		/// <summary>
		/// Mirrors increaseStatByOne, refunding a point first.
		/// </summary>
		public void decreaseStatByOne(int stat){
			tpAvailable += 1;
			switch(stat){
			case 0:
				tailgateAccel -= 1;
				break;
			case 1:
				engine -= 1;
				break;
			case 2:
				health -= 1;
				break;
			case 3:
				nitro -= 1;
				break;
			}
		}
		
	}

	public bool loginState;
	
	public static string username = string.Empty;
	public static string password = string.Empty;
	public static int diamondAvailable= 25;
	public static int cpAvailable = 60000;
	public static float maxNitro = 100;
	public static float acceleration = 1f;
	public static float maxHP = 100f;
	public static float maxSpeedPerSec = 102.8f;
	public static float tailgateAccel = 50f;
	public static float maxSpeedAchieved;

	public static int maxCarwreckWithOneRocket;
	public static bool raceStartWithHeat6;
	public static int mulWinningStreak;

	public static BetterList<PlayerCar.Gear> gearList;

	public static int selectedCar = 0;
	public static int currentCar = 0;
	/// <summary>
	/// A struct value, so assigning it to or from a BaseStates entry copies every field.
	/// </summary>
	public static States carStateTemp = new States(5,4,3,5,10,false,0, 20, 1, 1, 0, 5000, 0);
	public static int costPerTp = 200;

	public static int upgradeCost = 0;

	/// <summary>
	/// Each row is a name at [i,0] and a description at [i,1].
	/// </summary>
	public static string[,] list_ability = new string[,]{
		{"NITRO)BOOST","100% BONUS SPEED BOOST FROM NITRO"}, 
		{"TAILGATER","TAILGATING SPEED BOOST INCREASED BY 100%"}, 
		{"JUGGERNAUT"," DOUBLES CHARGE ATTACK DURATION"}, 
		{"TURBO)SHIELD", "HAVE SHIELD EFFECT UNDER TURBO MODE"}, 
		{"RESOURCEFUL","INCREASE ITEM APPEARING RATE"},
		{"IRON)SHIELD","SHIELD EFFECTIVENESS DOUBLED"},
		{"PRODIGY","CAN BE TUNED TO MAX STATS, CHEAPER TUNING COST"},
		{"GOLDEN)RULE", "INCREASE CP EARNED."},
		{"COMBAT)READY", "RECEIVE 50% LESS DAMAGE AND 60% CHANCE TO RESIST BLAST EFFECTS"},
		{"TECH)+2", "CARRIABLE TECH SLOTS +2"},
		{"SPEED)OF)LIGHT", "50% BONUS ON TAILGATING AND NITRO EFFECT"},
		{"GAMBLER", "65% CHANCE OF GENERATING BLAST EFFECT UPON IMPACT"},
		{"HEAVY)ARM", "EXTRA EQUIPABLE SLOT"},
		{"PRODIGY","CAN BE TUNED TO MAX STATS, CHEAPER TUNING COST"},
	};

	public static CarInfo.States[] BaseStates ={ 
		new CarInfo.States(11,9,11,9,20, true,0, 20, 1, 1, 0, 5000, 0), //Q9-
		new CarInfo.States(16,9,8,7,20, false,35000, 20, 1, 1, 0, 5000, 0), //Mustad
		new CarInfo.States(5,5,18,7,20, false,35000, 20, 1, 1, 0, 5000, 0), //Vader 
		new CarInfo.States(18,13,6,8,20, false,35000, 20, 1, 1, 0, 5000, 0), //Searcher
		new CarInfo.States(25,18,10,17,30, false,150000, 30, 2, 2, 0, 20000, 0), //Flamboyant
		new CarInfo.States(15,20,22,13,30, false,150000, 30, 2, 2, 0, 20000, 0), //Razer
		new CarInfo.States(18,18,16,18,999, false,150000, 999, 2, 2, 0, 15000, 0), //Infinite
		new CarInfo.States(25,30,10,15,30, false,150000, 30, 2, 2, 0, 20000, 0), //Stryker
		new CarInfo.States(20,10,38,32,40, false,1000000, 40, 3, 3, 0, 50000, 0), //Humvee
		new CarInfo.States(27,28,20,25,40, false,1000000, 40, 3, 3, 0, 50000, 0), //Inoshishi
		new CarInfo.States(30,20,15,35,40, false,1000000, 40, 3, 3, 0, 50000, 0), //Ember
		new CarInfo.States(32,30,15,23,40, false,1000000, 40, 3, 3, 0, 50000, 0), //Hydra
		new CarInfo.States(35,30,20,25,50, false,3000000, 50, 3, 3, 0, 75000, 50), //Abrams T80-SD
		new CarInfo.States(33,32,25,20,999, false,3000000, 999, 3, 3, 0, 100000, 100), //Quantum-X
	};

	/// <summary>
	/// Parallel to BaseStates: entry i belongs to the same car as BaseStates[i].
	/// </summary>
	public static int[] CarPrice = {0,60000,60000,0,300000,300000,300000,0,2000000,2000000,2000000,0,6000000,0};
	public static int[] CarDiamondCost = {0,0,0,0,0,0,0,0,25,25,25,0,50,0};
	public static int[] CarPPCost = {0,0,0,50,0,0,0,250,0,0,0,1500,50,5000};

}
