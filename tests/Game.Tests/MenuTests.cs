// The title's menus: missions, leaderboards, inbox and messages, key mapping, tips.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests
{
	const string OpenMissions = "call PlayTweenPlayer[MissionPanel].onEnter", OpenInbox = "call PlayTweenPlayer[InboxPanel].onEnter";

	static int Count(string text) { return Regex.Matches(TestHost.Screen(), Regex.Escape(text)).Count; }

	// A second account on the server, with scores posted as a race would.
	static void Post(string user, string scores)
	{
		TestHost.Web.Answer("/rushhour/index.php?username=" + user, "password=pw");
		TestHost.Web.Answer("/rushhour/postScore.php?username=" + user + "&" + scores, "password=pw");
	}

	[Fact]
	public void AFinishedMissionsRewardIsClaimedOnceAndStaysClaimedAfterARestart()
	{
		TestHost.StartGame("claimer");
		MissionGrid.list_missionVar[MissionGrid.RaceCompleted] = 1;
		int cp = CarInfo.cpAvailable;
		TestHost.Run(OpenMissions, "wait 1");
		Assert.Contains("[MissionDescr] COMPLETE A RACE", TestHost.Screen());
		Assert.Equal(1, Count("[ClaimBtnText] CLAIM"));
		TestHost.Run("call MissionContainer.onClaimBtn", "call MissionContainer.onClaimBtn");
		Assert.Equal(cp + 10000, CarInfo.cpAvailable);
		Assert.Equal(0, Count("CLAIM"));

		TestHost.Restart();
		TestHost.Run(OpenMissions, "wait 1", "call MissionContainer.onClaimBtn");
		Assert.Equal(cp + 10000, CarInfo.cpAvailable);
		Assert.Equal(0, Count("CLAIM"));
	}

	// A counter at its target finishes the tier: the list opens on its tab, the claim pays its currency (under
	// 1,000 is diamonds), the chain's next tier is listed, and a rebuilt list has no reward left (daily tab).
	[Theory]
	[InlineData(false, MissionGrid.HeliDestroyCount, 2500, "DESTROY 10,000 HELICOPTERS", 0, 50)]
	[InlineData(true, MissionGrid.DailyOpponentDestroyed, 1, "DESTROY 5 OPPONENT PLAYER CAR", 5000, 0)]
	public void ACompletedTierPaysItsRewardAndLeadsToTheNext(bool daily, int counter, int value, string next, int cpGain, int diamondGain)
	{
		TestHost.StartGame("tiers");
		(daily ? MissionGrid.list_dailymissionVar : MissionGrid.list_missionVar)[counter] = value;
		SaveDataManager.saveDateOfYear(); // today: no daily reset
		int cp = CarInfo.cpAvailable, diamonds = CarInfo.diamondAvailable;
		TestHost.Run(OpenMissions, "wait 1");
		Assert.Equal(daily, TestHost.Find<MissionGrid>().dailyTag.gameObject.activeSelf);
		Assert.Contains("[MissionDescr] " + next, TestHost.Screen());
		TestHost.Run("call MissionContainer.onClaimBtn");
		Assert.Equal((cp + cpGain, diamonds + diamondGain), (CarInfo.cpAvailable, CarInfo.diamondAvailable));
		TestHost.Run("call MissionGrid.toggleMissionTag");
		Assert.DoesNotContain(next, TestHost.Screen());
		TestHost.Run("call MissionGrid.loadGrid");
		Assert.Equal(0, TestHost.Find<MissionGrid>().mission_rewardReady.size);
		Assert.True(TestHost.Find<MissionGrid>().dailyTag.gameObject.activeSelf);
	}

	// The saved date (year and day of the year) decides: the same day keeps the daily counters and claims, another day
	// clears and saves them.
	[Theory]
	[InlineData(0, "60/200")]
	[InlineData(1, "0/50")]
	public void DailyMissionsResetOnANewDay(int daysAgo, string progress)
	{
		TestHost.StartGame("daily");
		MissionGrid.list_dailymissionVar[MissionGrid.DailyNpcDestroyed] = 60;
		MissionGrid.hasDailyRewardTaken[0] = true;
		SaveDataManager.saveMissions();
		DateTime saved = DateTime.Today.AddDays(-daysAgo);
		SaveDataManager.saveInt("KEY_DATEOFYEAR", saved.Year * 1000 + saved.DayOfYear);
		TestHost.Run(OpenMissions, "wait 1");
		Assert.Contains("[MissionProgress] " + progress, TestHost.Screen());
		SaveDataManager.loadMissions();
		Assert.Equal(daysAgo == 0 ? 60 : 0, MissionGrid.list_dailymissionVar[MissionGrid.DailyNpcDestroyed]);
		Assert.Equal(daysAgo == 0, MissionGrid.hasDailyRewardTaken[0]);
		Assert.Equal(DateTime.Today.Year * 1000 + DateTime.Today.DayOfYear, SaveDataManager.getSavedDateOfYear());
	}

	[Theory]
	[InlineData("onCarwreckTag", "carwreck")]
	[InlineData("onDistanceTag", "meter")]
	[InlineData("onOnlineDailyTag", "dailypoint")]
	[InlineData("onOnlineCareerTag", "point")]
	public void EachTabListsItsBoardFromTheServerInRankOrder(string tab, string column)
	{
		string low = "low" + column, high = "high" + column;
		TestHost.StartGame(low);
		Post(low, column + "=5001");
		Post(high, column + "=5002");
		TestHost.Run("call LeaderBoardPan.OnEnterFromTitle", "call LeaderGrid." + tab);
		List<LeaderNode> rows = new List<LeaderNode>();
		foreach (Transform t in TestHost.Find<LeaderGrid>().grid.GetChildList())
			rows.Add(t.GetComponent<LeaderNode>());
		Assert.Equal(Enumerable.Range(1, rows.Count).Select(i => i.ToString()), rows.Select(r => r.label_rank.text));
		List<int> scores = rows.Select(r => int.Parse(r.label_score.text)).ToList();
		Assert.Equal(scores.OrderByDescending(s => s), scores);
		List<string> names = rows.Select(r => r.label_name.text).ToList();
		Assert.InRange(names.IndexOf(high), 0, names.IndexOf(low) - 1);
		Assert.True(rows[0].crowns[0].gameObject.activeSelf);
	}

	// Outside the top 100, "my rank" asks for the board around the player; rows past 20 show their rank in the box.
	[Fact]
	public void MyRankFindsAPlayerOutsideTheTop100()
	{
		TestHost.StartGame("rankme");
		Post("rankme", "carwreck=1");
		for (int i = 0; i < 101; i++)
			Post("filler" + i, "carwreck=" + (1000 + i));
		TestHost.Run("call LeaderBoardPan.OnEnterFromTitle");
		Assert.Equal(100, TestHost.Find<LeaderGrid>().grid.GetChildList().size);
		Assert.DoesNotContain("[LeaderName] rankme", TestHost.Screen());
		TestHost.Run("call LeaderGrid.onMyRankingBtn");
		Assert.Contains("[LeaderName] rankme", TestHost.Screen());
		Assert.Contains("[ShowTop100] SHOW TOP 100", TestHost.Screen());
		Assert.Matches(@"\[LeaderRank2\] 1\d\d", TestHost.Screen());
		TestHost.Run("load TitleScreen", "wait 1", "call LeaderBoardPan.OnEnterFromTitle");
		Assert.Contains("[LeaderName] rankme", TestHost.Screen());
	}

	// A board belongs to the tab that asked for it: one arriving after the player went back to a kept tab is kept for
	// its own, and "my rank" pressed before the first board arrives asks for its own.
	[Fact]
	public void ABoardArrivingAfterTheTabChangedIsKeptForItsOwnTab()
	{
		TestHost.StartGame("switcher");
		Post("switcher", "carwreck=7&meter=900");
		TestHost.Run("call LeaderBoardPan.OnEnterFromTitle");
		LeaderGrid board = TestHost.Find<LeaderGrid>();
		board.onDistanceTag();
		board.onCarwreckTag();
		TestHost.Run("wait 1");
		Assert.Contains("[LeaderScore] 7", TestHost.Screen());
		TestHost.Run("call LeaderGrid.onDistanceTag");
		Assert.Contains("[LeaderScore] 900", TestHost.Screen());
		board.onOnlineCareerTag();
		board.onMyRankingBtn();
		TestHost.Run("wait 1");
		Assert.Contains("[ShowTop100] SHOW TOP 100", TestHost.Screen());
		Assert.Contains("[LeaderName] switcher", TestHost.Screen());
	}

	// A board that could not be fetched (the server down) is asked for again when its tab is pressed again.
	[Fact]
	public void ABoardThatFailedIsAskedForAgain()
	{
		TestHost.StartGame("offline");
		Post("offline", "carwreck=5&meter=5");
		TestHost.Web.Stop();
		try {
			TestHost.Run("call LeaderBoardPan.OnEnterFromTitle");
		} finally {
			TestHost.Web.Start();
		}
		Assert.Equal(0, TestHost.Find<LeaderGrid>().grid.GetChildList().size);
		TestHost.Run("call LeaderGrid.onDistanceTag", "call LeaderGrid.onCarwreckTag");
		Assert.Contains("[LeaderName] offline", TestHost.Screen());
	}

	// A reply that holds no "rank,score,name" entries (the server refuses the account) lists nothing.
	[Fact]
	public void ARefusedBoardQueryListsNothing()
	{
		TestHost.StartGame("refused");
		UserInfo.password = "changed";
		TestHost.Run("call LeaderBoardPan.OnEnterFromTitle");
		Assert.Equal(0, TestHost.Find<LeaderGrid>().grid.GetChildList().size);
	}

	// PlayerMetGrid's SEND opens the form; the messages reach the recipient's next title once, are announced, and stay read.
	[Fact]
	public void ASentMessageArrivesInTheRecipientsInboxOnceAndStaysRead()
	{
		TestHost.StartGame("msgfrom");
		TestHost.Web.Answer("/rushhour/index.php?username=msgto", "password=pw");
		StageMaster.playerMet = new List<string> { "msgto" };
		TestHost.Run("call PlayerMetGrid.loadGrid", "call PlayerNode.onMsgBtnClick", "input InputMessage see you on the road", "call ReplyPan.onSendBtn");
		Assert.Contains("[ReplyReceiver] TO: MSGTO\n[ReplyButton] SEND\n[ReplyResult] MESSAGE SENT.", TestHost.Screen());
		TestHost.Web.Answer("/rushhour/sendMsg.php?sender=other&receiver=msgto&content=hello");

		TestHost.StartGame("msgto", sameServer: true);
		TestHost.Run("wait 1");
		Assert.Contains("YOU HAVE RECEIVED 2 NEW MESSAGES", TestHost.Screen());
		TestHost.Run(OpenInbox, "call InboxGrid.loadGrid", "call InboxGrid.saveReadMsgState");
		Assert.Contains("[InboxSender] MSGFROM\n[InboxContent] SEE YOU ON THE ROAD\n[InboxDate] " + DateTime.Today.ToString("yyyy-MM-dd"), TestHost.Screen());
		Assert.Equal(3, Count("[InboxNewText] NEW")); // with the welcome message

		TestHost.Restart();
		TestHost.Run("wait 1", OpenInbox, "call InboxGrid.loadGrid");
		Assert.DoesNotContain("[InboxNewText]", TestHost.Screen());
		Assert.DoesNotContain("NEW MESSAGE", TestHost.Screen());
		Assert.Equal(1, Count("SEE YOU ON THE ROAD"));
		Assert.Equal(1, Count("[InboxSender] OTHER"));
	}

	// The title adds the ranked-match message after 20 races and the feedback one after 30, each once.
	[Theory]
	[InlineData(20, 1)]
	[InlineData(30, 2)]
	public void TheTitleAddsTheSystemMessagesAfter20And30Races(int races, int added)
	{
		TestHost.StartGame("veteran" + races);
		MissionGrid.list_missionVar[MissionGrid.RaceCompleted] = races;
		SaveDataManager.saveMissions();
		for (int start = 0; start < 2; start++) {
			TestHost.Restart();
			TestHost.Run(OpenInbox, "call InboxGrid.loadGrid");
			Assert.Equal(1 + added, Count("[InboxSender] SYSTEM"));
		}
	}

	[Fact]
	public void ARemappedLeftKeySteersTheNextRace()
	{
		TestHost.StartGame("mapper");
		TestHost.Run("call KeyMapper.onEnter", "call KeyMapper.MapKeyArrowLeft", "key J");
		Assert.Contains("[KeyLeft] J", TestHost.Screen());
		TestHost.Restart();
		TestHost.Run("call SinglePlayerPane.onSinglePlayerEnter", "call CourseSelectHelper.onEnter", "call CourseSelectHelper.onInfiniteRunBtn", "wait 5", "key A", "wait 0.5");
		Assert.Equal(0f, PlayerCar.instance.transform.position.x, 1);
		TestHost.Run("key J", "wait 0.5");
		Assert.True(PlayerCar.instance.transform.position.x < -1f);
	}

	// The single-player menu shows its tips one per entry (start, then missions); the garage and tune menu theirs once.
	[Fact]
	public void EachMenuTipShowsOnce()
	{
		string[] menus = { "call SinglePlayerPane.onSinglePlayerEnter", "call GarageManager.onEnter", "call TuneMenu.onEnter", "call ShopMenu.onEnterShop" };
		string[] tips = { "[StartTip]", "[MissionTip]", "[GarageTip0]", "[TuneTip0]", "[ShopTip]" };
		TestHost.StartGame("newbie");
		TestHost.Run(menus[0], "wait 1");
		Assert.Contains(tips[0], TestHost.Screen());
		TestHost.Run("call TutorialManager.onCloseBtn", menus[0], "wait 1");
		Assert.Equal(new[] { false, true }, tips.Take(2).Select(t => TestHost.Screen().Contains(t)));
		TestHost.Run(menus[1], menus[2], menus[3], "wait 1");
		Assert.Contains(tips[2], TestHost.Screen());
		Assert.Contains(tips[3], TestHost.Screen());
		Assert.Contains(tips[4], TestHost.Screen());

		TestHost.Restart();
		foreach (string menu in menus)
			TestHost.Run(menu, "wait 1");
		Assert.DoesNotContain(tips, t => TestHost.Screen().Contains(t));
	}
}
