/*
 * Keeps the player's progress in the static fields of CarInfo, RaceInfo, MissionGrid and UserInfo,
 * and writes each piece under its own ES2 key or keys. loadAll reads everything back, while the
 * save methods are called one piece at a time by the screens that change a value; UnlockCarPrompt,
 * for example, saves CP, player points, the car and missions after an unlock. Every load goes
 * through load, which checks ES2.Exists first, so an unsaved key keeps whatever the static already
 * holds. List loads go through loadList, which pads to a minimum count, and array loads go through
 * copyInto, which fills the existing arrays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Saves and loads the player's progress through Easy Save 2, one key per piece of state. Loads
/// leave the current value when nothing is saved under the key.
/// </summary>
public static class SaveDataManager
{
	private const string KEY_CP = "KEY_CP";
	private const string KEY_DIAMOND = "KEY_DIAMOND";
	private const string KEY_CAR = "car"; // + car index, as HeatDisplay passes it
	private const string KEY_INVENTORY = "KEY_INVENTORY";
	private const string KEY_TECH = "KEY_TECH";
	private const string KEY_ITEMRADAR = "KEY_ITEMRADAR";
	private const string KEY_MISSIONVAR = "KEY_MISSIONVAR";
	private const string KEY_MISSIONREWARD = "KEY_MISSIONREWARD";
	private const string KEY_DAILYMISSIONVAR = "KEY_DAILYMISSIONVAR";
	private const string KEY_DAILYMISSIONREWARD = "KEY_DAILYMISSIONREWARD";
	private const string KEY_DATEOFYEAR = "KEY_DATEOFYEAR";
	private const string KEY_MAPPEDKEY = "KEY_MAPPEDKEY";
	private const string KEY_LOADINGTIP = "KEY_LOADINGTIP";
	private const string KEY_INBOX_SENDER = "KEY_INBOX_SENDER";
	private const string KEY_INBOX_CONTENT = "KEY_INBOX_CONTENT";
	private const string KEY_INBOX_DATE = "KEY_INBOX_DATE";
	private const string KEY_INBOX_ISREAD = "KEY_INBOX_ISREAD";
	private const string KEY_TIPDATA = "KEY_TIPDATA";
	private const string KEY_RANKEDWIN = "KEY_RANKEDWIN";
	private const string KEY_RANKEDLOSS = "KEY_RANKEDLOSS";
	private const string KEY_PLAYERPOINT = "KEY_PLAYERPOINT";
	private const string KEY_USERNAME = "KEY_USERNAME";
	private const string KEY_PASSWORD = "KEY_PASSWORD";
	private const string KEY_LASTCARSELECTED = "KEY_LASTCARSELECTED"; // written by LoadingScreen

	// List sizes MissionGrid and StageMaster index: career counters 0-38 (StageMaster keeps 40),
	// one reward flag per career node (45), daily counters 0-12 (StageMaster keeps 15) and one
	// reward flag per daily node (28).
	private const int MISSION_VAR_COUNT = 40;
	private const int MISSION_REWARD_COUNT = 45;
	private const int DAILY_VAR_COUNT = 15;
	private const int DAILY_REWARD_COUNT = 28;

	/// <summary>
	/// Everything the menus read back after a restart; called once at start, before the title
	/// screen.
	/// </summary>
	public static void loadAll()
	{
		loadCP();
		loadAllCarStats();
		loadInventory();
		loadMissions();
		loadWinLossRatio();
		loadPlayerPoint();
		loadUser();
		// The current selection is the fallback. The saved index is used only when it is in range
		// and that car is unlocked, so an out-of-range or locked car leaves selectedCar unchanged.
		int car = load(KEY_LASTCARSELECTED, CarInfo.selectedCar);
		if (car >= 0 && car < CarInfo.BaseStates.Length && CarInfo.BaseStates[car].isUnlocked) {
			CarInfo.selectedCar = car;
		}
	}

	// wallet
	public static void saveCP()
	{
		// CP and diamonds are always written together, one key each, and loadCP reads both back.
		ES2.Save(CarInfo.cpAvailable, KEY_CP);
		ES2.Save(CarInfo.diamondAvailable, KEY_DIAMOND);
	}

	private static void loadCP()
	{
		CarInfo.cpAvailable = load(KEY_CP, CarInfo.cpAvailable);
		CarInfo.diamondAvailable = load(KEY_DIAMOND, CarInfo.diamondAvailable);
	}

	// cars
	public static void saveCarStats(CarInfo.States state, string key)
	{
		ES2.Save(state, key);
	}

	public static void saveAllCarStats()
	{
		for (int i = 0; i < CarInfo.BaseStates.Length; i++) {
			// The keys are "car0", "car1" and so on. UnlockCarPrompt and UpgradePropt build the
			// same "car" + index key themselves, so they must stay in step with KEY_CAR.
			saveCarStats(CarInfo.BaseStates[i], KEY_CAR + i);
		}
	}

	private static void loadAllCarStats()
	{
		for (int i = 0; i < CarInfo.BaseStates.Length; i++) {
			// A car with nothing saved keeps its default entry in BaseStates.
			CarInfo.BaseStates[i] = load(KEY_CAR + i, CarInfo.BaseStates[i]);
		}
	}

	// techs: the owned counts and the equipped ids
	public static void saveInventory()
	{
		ES2.Save(RaceInfo.techInventory, KEY_INVENTORY);
		ES2.Save(RaceInfo.tech, KEY_TECH);
	}

	private static void loadInventory()
	{
		// The saved values are copied into the existing RaceInfo arrays, so their lengths never
		// change. For example, 5 saved entries copied into a 7-entry array leave entries 5 and 6
		// as they were, and extra saved entries are dropped.
		copyInto(load<int[]>(KEY_INVENTORY, null), RaceInfo.techInventory);
		copyInto(load<int[]>(KEY_TECH, null), RaceInfo.tech);
	}

	public static void saveItemRadar()
	{
		// Only true is ever written here, so getItemRadar gives false until this has run once.
		ES2.Save(true, KEY_ITEMRADAR);
	}

	public static bool getItemRadar()
	{
		return load(KEY_ITEMRADAR, false);
	}

	// missions: MissionGrid's four lists, padded with zeros / false to the sizes its code indexes
	public static void saveMissions()
	{
		// The lists are null until loadMissions has filled them, and nothing is written in that
		// case.
		if (MissionGrid.list_missionVar == null) {
			return;
		}
		ES2.Save(MissionGrid.list_missionVar, KEY_MISSIONVAR);
		ES2.Save(MissionGrid.hasRewardTaken, KEY_MISSIONREWARD);
		ES2.Save(MissionGrid.list_dailymissionVar, KEY_DAILYMISSIONVAR);
		ES2.Save(MissionGrid.hasDailyRewardTaken, KEY_DAILYMISSIONREWARD);
	}

	public static void loadMissions()
	{
		// A save with fewer entries than the count is padded with 0 or false, so every index
		// MissionGrid uses exists. A missing key gives a list of zeros of that length.
		MissionGrid.list_missionVar = loadList<int>(KEY_MISSIONVAR, MISSION_VAR_COUNT);
		MissionGrid.hasRewardTaken = loadList<bool>(KEY_MISSIONREWARD, MISSION_REWARD_COUNT);
		MissionGrid.list_dailymissionVar = loadList<int>(KEY_DAILYMISSIONVAR, DAILY_VAR_COUNT);
		MissionGrid.hasDailyRewardTaken = loadList<bool>(KEY_DAILYMISSIONREWARD, DAILY_REWARD_COUNT);
	}

	public static void saveDateOfYear()
	{
		// Day 65 of a year becomes year * 1000 + 65, so a later day always gives a larger number,
		// also across a new year.
		ES2.Save(DateTime.Today.Year * 1000 + DateTime.Today.DayOfYear, KEY_DATEOFYEAR);
	}

	// year * 1000 + day of year; 0 when never saved.
	public static int getSavedDateOfYear()
	{
		return load(KEY_DATEOFYEAR, 0);
	}

	// settings and screens
	public static void saveMappedKey(List<KeyCode> keys)
	{
		ES2.Save(keys, KEY_MAPPEDKEY);
	}

	public static List<KeyCode> loadMappedKey()
	{
		// Gives null when nothing is saved, and callers must handle that.
		return load<List<KeyCode>>(KEY_MAPPEDKEY, null);
	}

	public static void saveLoadingTipCursor(int cursor)
	{
		ES2.Save(cursor, KEY_LOADINGTIP);
	}

	public static int getLoadingTipCursor()
	{
		return load(KEY_LOADINGTIP, 0);
	}

	public static void saveInbox(InboxGrid.InboxContents inbox)
	{
		ES2.Save(inbox.sender, KEY_INBOX_SENDER);
		ES2.Save(inbox.content, KEY_INBOX_CONTENT);
		ES2.Save(inbox.date, KEY_INBOX_DATE);
		ES2.Save(inbox.isread, KEY_INBOX_ISREAD);
	}

	public static InboxGrid.InboxContents getInboxConents()
	{
		// Only the sender key decides whether an inbox exists. The other three keys load as empty
		// lists when missing, so the four lists can differ in length.
		if (!ES2.Exists(KEY_INBOX_SENDER)) {
			return null;
		}
		// A minimum count of 0 means these lists are never padded.
		return new InboxGrid.InboxContents(loadList<string>(KEY_INBOX_SENDER, 0), loadList<string>(KEY_INBOX_CONTENT, 0),
		                                   loadList<string>(KEY_INBOX_DATE, 0), loadList<bool>(KEY_INBOX_ISREAD, 0));
	}

	public static void saveTipData(List<bool> tips)
	{
		ES2.Save(tips, KEY_TIPDATA);
	}

	public static List<bool> loadTipData()
	{
		return load<List<bool>>(KEY_TIPDATA, null);
	}

	/// <summary>
	/// The caller picks the key, so it must not match one of the KEY_ constants or a "car" + index
	/// key.
	/// </summary>
	public static void saveInt(string key, int value)
	{
		ES2.Save(value, key);
	}

	public static void saveBool(string key, bool value)
	{
		ES2.Save(value, key);
	}

	public static bool loadBool(string key)
	{
		return load(key, false);
	}

	// ranked results and player points
	public static void saveWinLossRatio()
	{
		ES2.Save(RaceInfo.rankedWin, KEY_RANKEDWIN);
		ES2.Save(RaceInfo.rankedLoss, KEY_RANKEDLOSS);
	}

	private static void loadWinLossRatio()
	{
		RaceInfo.rankedWin = load(KEY_RANKEDWIN, RaceInfo.rankedWin);
		RaceInfo.rankedLoss = load(KEY_RANKEDLOSS, RaceInfo.rankedLoss);
	}

	public static void savePlayerPoint()
	{
		ES2.Save(RaceInfo.playerPoint, KEY_PLAYERPOINT);
	}

	public static void loadPlayerPoint()
	{
		RaceInfo.playerPoint = load(KEY_PLAYERPOINT, RaceInfo.playerPoint);
	}

	// the logged-in account, for the auto-login at the next start
	public static void saveUser()
	{
		ES2.Save(UserInfo.username, KEY_USERNAME);
		ES2.Save(UserInfo.password, KEY_PASSWORD);
	}

	private static void loadUser()
	{
		// A saved null comes back as null and becomes "", the value UserInfo holds while nobody is
		// logged in.
		UserInfo.username = load(KEY_USERNAME, UserInfo.username) ?? string.Empty;
		UserInfo.password = load(KEY_PASSWORD, UserInfo.password) ?? string.Empty;
	}

	private static T load<T>(string key, T fallback)
	{
		// The key is checked before loading, so an absent key returns the fallback instead of
		// reaching ES2.Load.
		return ES2.Exists(key) ? ES2.Load<T>(key) : fallback;
	}

	private static List<T> loadList<T>(string key, int minCount)
	{
		// An absent key or a saved null both start from an empty list, which is then padded up to
		// minCount.
		List<T> list = load<List<T>>(key, null) ?? new List<T>();
		while (list.Count < minCount) {
			list.Add(default(T));
		}
		return list;
	}

	private static void copyInto(int[] saved, int[] target)
	{
		if (saved != null) {
			// Copies only the shorter of the two lengths, so neither array is read or written past
			// its end.
			Array.Copy(saved, target, Math.Min(saved.Length, target.Length));
		}
	}
}
