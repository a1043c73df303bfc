// The single-player race: car select → course → loading → the endless run → results on the title.
using UnityEngine;
using Xunit;

public class RaceTests
{
	// A saved player with 3 of each tech owned (tech0 and tech1 equipped) picks the infinite run and waits out the
	// loading: the countdown is on.
	internal static void StartRun(string user, int tech0 = 0, int tech1 = 1)
	{
		TestHost.StartGame(user);
		Random.seed = 5;
		RaceInfo.tech = new[] { tech0, tech1, 2 };
		RaceInfo.techInventory = new[] { 3, 3, 3, 3, 3, 3, 3 };
		TestHost.Run("wait 1", "call SinglePlayerPane.onSinglePlayerEnter", "call CourseSelectHelper.onEnter",
			"call CourseSelectHelper.onInfiniteRunBtn", "wait 1");
	}

	internal static void DriveTo(float z)
	{
		Transform car = PlayerCar.instance.transform;
		car.position = new Vector3(car.position.x, 0, z);
	}

	internal static float TimeLeft()
	{
		string[] t = CountdownTimer.instance.labelTime.text.Split(':');
		return int.Parse(t[0]) * 60 + int.Parse(t[1]) + int.Parse(t[2]) / 100f;
	}

	// The car select's arrows move on from the car shown, the one last raced.
	[Fact]
	public void TheArrowsMoveOnFromTheCarShown()
	{
		TestHost.StartGame("iris");
		CarInfo.BaseStates[1].isUnlocked = CarInfo.BaseStates[2].isUnlocked = true;
		CarInfo.selectedCar = 2;
		TestHost.Run("call SinglePlayerPane.onSinglePlayerEnter", "call SinglePlayerPane.onRightArrow");
		Assert.Equal(0, CarInfo.selectedCar);
		TestHost.Run("call SinglePlayerPane.onLeftArrow", "call SinglePlayerPane.onLeftArrow");
		Assert.Equal(1, CarInfo.selectedCar);
	}

	[Fact]
	public void ARunGoesFromTheCountdownThroughACheckpointToTimeUpAndTheResultsCreditTheRankBonus()
	{
		TestHost.StartGame("rita");
		// A player who has seen the in-race tips: the first checkpoint calls in no police.
		SaveDataManager.saveTipData(new System.Collections.Generic.List<bool>(System.Linq.Enumerable.Repeat(true, 11)));
		TestHost.Restart();
		CarInfo.BaseStates[2].isUnlocked = true;
		TestHost.Run("wait 1", "call SinglePlayerPane.onSinglePlayerEnter", "call SinglePlayerPane.onRightArrow",
			"call CourseSelectHelper.onEnter", "call CourseSelectHelper.onInfiniteRunBtn");
		Assert.Equal(2, CarInfo.selectedCar);
		Assert.Contains("[LoadingTip] KEEP AN EYE ON THE MINI-MAP", TestHost.Screen());

		TestHost.Run("wait 1");
		Assert.Contains("[Countdown] 3", TestHost.Screen());
		Assert.False(PlayerCar.instance.isReadyToPlay);
		TestHost.Run("wait 3.2", "key D", "wait 1");
		Assert.True(PlayerCar.instance.isReadyToPlay);
		Assert.Equal(3f, PlayerCar.instance.transform.position.x, 1);

		DriveTo(RaceInfo.currentCourseLength + 1);
		TestHost.Run("wait 0.2");
		Assert.Contains("CLEAR BONUS +25", TestHost.Screen());
		Assert.Equal(4000f, RaceInfo.currentCourseLength);

		for (int i = 0; i < 300 && TimeLeft() > 0; i++)
			TestHost.Run("wait 1");
		Assert.Contains("[WreckTagText] TIME UP!", TestHost.Screen());
		TestHost.Run("wait 6", "wait 2");
		string results = TestHost.Screen();
		Assert.Contains("LAPSE RESULT  " + (int)RaceInfo.totalDistanceRan + "M", results);
		string rank = TestHost.Web.Answer("/rushhour/getRank.php?username=rita&column=meter&querytype=-1&meter=" + (int)RaceInfo.totalDistanceRan, "password=pw");
		Assert.Contains("ONLINE DISTANCE RANK: " + rank.Split(',')[0], results);
		int bonus = new[] { 16000, 12000, 9000, 6000, 4000 }[Mayham.rank];
		Assert.Contains("RANK " + "SABCD"[Mayham.rank], results);
		Assert.Contains("CP EARNED: " + CpDisplay.getNumberWithCommas(bonus), results);
		Assert.Equal(60000 + bonus, CarInfo.cpAvailable);
		TestHost.Restart();
		Assert.Equal(60000 + bonus, CarInfo.cpAvailable);
	}

	// A run starts at the car's saved heat level and EXP.
	[Fact]
	public void ARunStartsAtTheCarsSavedHeat()
	{
		TestHost.StartGame("hank");
		CarInfo.BaseStates[0].currentHeat = 3;
		CarInfo.BaseStates[0].heatEXP = 15;
		TestHost.Run("call SinglePlayerPane.onSinglePlayerEnter", "call CourseSelectHelper.onEnter", "call CourseSelectHelper.onInfiniteRunBtn", "wait 1");
		Assert.Contains("[HeatLevel] 3", TestHost.Screen());
		Assert.Equal(15f / 75, HeatDisplay.current.fill.fillAmount, 3);
	}

	// The prototype car (the TempPlayer test script): every press of A or D, whichever frame it falls on, moves one
	// lane, presses in quick succession stop at the outer lane, and a slowdown (C) never drives it backwards.
	[Fact]
	public void ThePrototypeCarKeepsToTheLanesAndNeverBacksUp()
	{
		TestHost.StartGame();
		TestHost.Run("add TempPlayer");
		Transform car = TestHost.Find<TempPlayer>().transform;
		for (int i = 0; i < 6; i++) {
			TestHost.Run("key D", "wait 1");
			Assert.Equal(3f, car.position.x, 2);
			TestHost.Run("key A", "wait 1.01");
			Assert.Equal(0f, car.position.x, 2);
		}
		TestHost.Run("key A", "key A", "key A", "wait 2");
		Assert.Equal(-6f, car.position.x, 2);
		for (int i = 0; i < 8; i++)
			TestHost.Run("key C");
		float z = car.position.z;
		TestHost.Run("wait 0.5");
		Assert.True(car.position.z >= z);
	}

	// HP 5.5 x health + 80, nitro 4.25 x nitro + 30, tailgate 2.5 x; each gear's acceleration scales by engine/60 + 1/3.
	[Theory]
	[InlineData(10, 10, 4, 40, 135f, 72.5f, 10f, 11.78f)]
	[InlineData(20, 0, 0, 20, 190f, 30f, 0f, 7.85f)]
	public void TheCarsStatsSetItsRaceHpNitroAndGears(int health, int nitro, int tailgate, int engine, float hp, float maxNitro, float tail, float firstGear)
	{
		TestHost.Fresh();
		CarInfo.selectedCar = 4;
		CarInfo.BaseStates[4].health = health;
		CarInfo.BaseStates[4].nitro = nitro;
		CarInfo.BaseStates[4].tailgateAccel = tailgate;
		CarInfo.BaseStates[4].engine = engine;
		new GameObject("loading").AddComponent<LoadingScreen>().setupIngameCarStats();
		Assert.Equal(hp, CarInfo.maxHP, 2);
		Assert.Equal(maxNitro, CarInfo.maxNitro, 2);
		Assert.Equal(tail, CarInfo.tailgateAccel, 2);
		Assert.Equal(7, CarInfo.gearList.size);
		Assert.Equal(firstGear, CarInfo.gearList[0].acceKM, 2);
	}

	// Each equipped tech and the repair kits are carried up to their limit (single 3 turbo, 4 shockwave, 3 rocket,
	// 4 repair; online 2, 3, 2, 3); car 9 carries 2 more of each but a third tech, which only car 12 has.
	[Theory]
	[InlineData(0, true, 9, 3, 4, 0, 4)]
	[InlineData(0, true, 2, 2, 2, 0, 2)]
	[InlineData(0, false, 9, 2, 3, 0, 3)]
	[InlineData(9, true, 9, 5, 6, 0, 6)]
	[InlineData(12, true, 9, 3, 4, 3, 4)]
	public void TheRaceTakesTheInventoryUpToTheCarryLimits(int car, bool single, int owned, int turbo, int shock, int rocket, int repair)
	{
		TestHost.Fresh();
		CarInfo.selectedCar = car;
		RaceInfo.techInventory = new[] { owned, owned, owned, owned, owned, owned, owned };
		new GameObject("loading").AddComponent<LoadingScreen>().takeItemFromInventory(single ? RaceInfo.techCarriable : RaceInfo.techCarriable_Multiplayer);
		Assert.Equal(new[] { turbo, shock, rocket, 0, 0, 0, repair }, RaceInfo.techCountInRace);
	}

	// Distance ranks: D under 3,000 m, C from 3,000, B 6,000, A 10,000, S 15,000; the bonus is 4,000 to 16,000 CP.
	[Theory]
	[InlineData(2900, "D", 4000)]
	[InlineData(3100, "C", 6000)]
	[InlineData(6100, "B", 9000)]
	[InlineData(10100, "A", 12000)]
	[InlineData(15100, "S", 16000)]
	public void TheDistanceRunGivesTheRankAndItsBonus(float distance, string rank, int bonus)
	{
		StartRun("dora");
		TestHost.Run("wait 4");
		DriveTo(distance);
		TestHost.Run("wait 0.1", "call StageMaster.onInfinteRunTimeOut", "wait 6", "wait 2");
		Assert.Contains("[SingleRank" + rank + "Text] RANK " + rank, TestHost.Screen());
		Assert.Equal(60000 + bonus, CarInfo.cpAvailable);
	}

	// A checkpoint adds 25 s (50 s with no damage since the last one) and a fifth of the HP.
	[Theory]
	[InlineData(false, "+50:00")]
	[InlineData(true, "+25:00")]
	public void ACheckpointAddsTimeAndHpAndMoreTimeWithoutDamage(bool damaged, string shown)
	{
		StartRun("cora");
		TestHost.Run("wait 4");
		if (damaged)
			TestHost.Run("key B");
		float hp = CarHP.currentHp, left = TimeLeft();
		DriveTo(RaceInfo.currentCourseLength + 1);
		TestHost.Run("wait 0.1");
		Assert.Contains("[CheckpointTagBonus] " + shown, TestHost.Screen());
		Assert.Equal(!damaged, TestHost.Screen().Contains("NO DAMAGE BONUS +25"));
		Assert.Equal(left + (damaged ? 25 : 50) - 0.1f, TimeLeft(), 0);
		Assert.Equal(Mathf.Min(CarHP.maxHP, hp + CarHP.maxHP * 0.2f), CarHP.currentHp, 0);
		Assert.True(RaceInfo.hasnoDamageBonus);
	}

	// CarHP offers the revive while fewer than two were taken; a revive repairs the car and the run goes on.
	[Fact]
	public void AWreckOffersAReviveTwiceAndTheThirdWreckEndsTheRun()
	{
		StartRun("vic");
		TestHost.Run("wait 4");
		for (int i = 0; i < 2; i++) {
			TestHost.Run("key B", "key B", "key B", "key B", "wait 1.5");
			Assert.Contains("REVIVE?", TestHost.Screen());
			Assert.True(PlayerCar.instance.isWrecked);
			TestHost.Run("call RevivePanel.onReviveBtn", "wait 0.1");
			Assert.Equal(CarHP.maxHP, CarHP.currentHp);
			Assert.False(PlayerCar.instance.isWrecked);
			TestHost.Run("wait 4");
		}
		TestHost.Run("key B", "key B", "key B", "key B", "wait 1.5");
		Assert.DoesNotContain("REVIVE?", TestHost.Screen());
		Assert.Contains("[WreckTagText] WRECKED!", TestHost.Screen());
	}

	[Theory]
	[InlineData("call RevivePanel.onDeclineBtn")]
	[InlineData("wait 5.1")]
	public void ARefusedOrLapsedReviveEndsTheRunWrecked(string answer)
	{
		StartRun("walt");
		TestHost.Run("wait 4", "key B", "key B", "key B", "key B", "wait 1.5", answer, "wait 0.1");
		Assert.Contains("[WreckTagText] WRECKED!", TestHost.Screen());
		TestHost.Run("wait 6");
		Assert.Equal(4, NaviInfo.nextScreen);
		Assert.Contains("RACE RESULT", TestHost.Screen());
	}
}
