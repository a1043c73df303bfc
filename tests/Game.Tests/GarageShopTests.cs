// The garage and shop as a player works them on the title scene: unlock, tune, TP, shop, item radar, equip, store.
using System.Linq;
using UnityEngine;
using Xunit;

public class GarageShopTests
{
	// A logged-in player in the garage with that car on show.
	static void Garage(string user, int car = 0)
	{
		TestHost.StartGame(user);
		TestHost.Run("wait 1");
		CarInfo.currentCar = car;
		TestHost.Run("call GarageManager.onEnter");
	}

	[Fact]
	public void UnlockingWithEnoughCpPaysAndTheCarJoinsTheCarSelect()
	{
		Garage("ua");
		TestHost.Run("call StatsPanel.onRightButtonClick", "call StatsPanel.onUnlockButtonClick");
		Assert.Contains("UNLOCK THIS CAR FOR 60,000CP?", TestHost.Screen());
		TestHost.Run("call UnlockCarPrompt.onConfirm", "call GarageManager.onExit",
			"call SinglePlayerPane.onSinglePlayerEnter", "call SinglePlayerPane.onRightArrow");
		Assert.Equal(1, CarInfo.selectedCar);
		Assert.Equal(1, MissionGrid.list_missionVar[MissionGrid.CarPurchased]);
		TestHost.Restart();
		Assert.True(CarInfo.BaseStates[1].isUnlocked);
		Assert.Equal(0, CarInfo.cpAvailable);
	}

	// PP first, then CP, then diamonds; short of one, the dialogue says which and even the prompt's confirm pays nothing.
	// Car 12 asks all three and its prompt names only the PP; all three are paid.
	[Theory]
	[InlineData(3, 60000, 25, 0, "NOT ENOUGH PLAYER POINT")]
	[InlineData(12, 0, 0, 0, "NOT ENOUGH PLAYER POINT")]
	[InlineData(12, 0, 0, 50, "NOT ENOUGH CP, GET MORE?")]
	[InlineData(8, 2000000, 24, 0, "NOT ENOUGH DIAMOND, GET MORE?")]
	[InlineData(12, 6000000, 50, 50, "UNLOCK THIS CAR FOR 50PP?")]
	public void UnlockChecksPpThenCpThenDiamonds(int car, int cp, int diamonds, int pp, string shown)
	{
		Garage("ub", car);
		CarInfo.cpAvailable = cp;
		CarInfo.diamondAvailable = diamonds;
		RaceInfo.playerPoint = pp;
		TestHost.Run("call StatsPanel.onUnlockButtonClick");
		Assert.Contains(shown, TestHost.Screen());
		TestHost.Run("call UnlockCarPrompt.onConfirm");
		bool paid = !shown.StartsWith("NOT");
		Assert.Equal(paid, CarInfo.BaseStates[car].isUnlocked);
		Assert.Equal(paid ? new[] { 0, 0, 0 } : new[] { cp, diamonds, pp },
			new[] { CarInfo.cpAvailable, CarInfo.diamondAvailable, RaceInfo.playerPoint });
	}

	// A point left in a tune menu that was closed is not paid on the next visit; a confirmed tune is.
	[Fact]
	public void ATuneIsPaidInCpAndKeptAfterARestart()
	{
		Garage("uc");
		TestHost.Run("call TuneMenu.onEnter", "call StateGauge[GaugeSpeed].onPlusBtnPress", "call TuneMenu.onExit",
			"call TuneMenu.onEnter", "call TuneMenu.onUpgradeButtonClick", "call UpgradePropt.onConfirm");
		Assert.Equal(60000, CarInfo.cpAvailable);
		TestHost.Run("call StateGauge[GaugeSpeed].onPlusBtnPress",
			"call StateGauge[GaugeSpeed].onPlusBtnPress", "call StateGauge[GaugeEngine].onPlusBtnPress");
		Assert.Contains("COST:15,000CP", TestHost.Screen());
		TestHost.Run("call TuneMenu.onUpgradeButtonClick", "call UpgradePropt.onConfirm");
		TestHost.Restart();
		TestHost.Run("wait 1", "call GarageManager.onEnter", "call TuneMenu.onEnter");
		Assert.Equal(45000, CarInfo.cpAvailable);
		string screen = TestHost.Screen();
		Assert.Contains("[TuneSpeed] 13", screen);
		Assert.Contains("[TuneEngine] 10", screen);
		Assert.Contains("[TuneTp] TP:17", screen);
	}

	// Each point costs the car's upgradeCost; a stat stops at 40 (45 car 12, 60 car 13) or when the TP run out; minus
	// gives one back. Short of CP the upgrade is refused and nothing changes.
	[Theory]
	[InlineData(0, 31)]
	[InlineData(6, 40)]
	[InlineData(12, 45)]
	[InlineData(13, 60)]
	public void TuneCostFollowsThePointsAndStatsStopAtTheCap(int car, int top)
	{
		Garage("ud", car);
		int from = CarInfo.BaseStates[car].tailgateAccel, price = CarInfo.BaseStates[car].upgradeCost;
		TestHost.Run("call TuneMenu.onEnter");
		for (int i = 0; i < 30; i++)
			TestHost.Run("call StateGauge[GaugeSpeed].onPlusBtnPress");
		Assert.Equal(top, CarInfo.carStateTemp.tailgateAccel);
		TestHost.Run("call StateGauge[GaugeSpeed].onMinusBtnPress");
		Assert.Equal(price * (top - 1 - from), CarInfo.upgradeCost);
		int cp = CarInfo.cpAvailable = CarInfo.upgradeCost - 1;
		TestHost.Run("call TuneMenu.onUpgradeButtonClick");
		Assert.Contains("NOT ENOUGH CP, GET MORE?", TestHost.Screen());
		TestHost.Run("call UpgradePropt.onConfirm");
		Assert.Equal(from, CarInfo.BaseStates[car].tailgateAccel);
		Assert.Equal(cp, CarInfo.cpAvailable);
	}

	[Fact]
	public void TpCostTenDiamondsEachAndAreRefusedWithoutThem()
	{
		Garage("ue");
		TestHost.Run("call TpExpansionPan.onEnter", "call TpExpansionPan.onTpUpBtn", "call TpExpansionPan.onTpUpBtn");
		Assert.Contains("DIAMOND COST:   20", TestHost.Screen());
		TestHost.Run("call TpExpansionPan.onTpConfirmedBtn");
		Assert.Contains("TP PURCHASED.", TestHost.Screen());
		TestHost.Run("call TpExpansionPan.onEnter", "call TpExpansionPan.onTpUpBtn", "call TpExpansionPan.onTpConfirmedBtn");
		Assert.Contains("NOT ENOUGH DIAMOND.", TestHost.Screen());
		TestHost.Restart();
		Assert.Equal(5, CarInfo.diamondAvailable);
		Assert.Equal(22, CarInfo.BaseStates[0].tpAvailable);
	}

	[Fact]
	public void AShopPurchaseRaisesTheInventoryLowersCpAndIsKept()
	{
		TestHost.StartGame("uf");
		TestHost.Run("wait 1", "call ShopMenu.onEnterShop", "call ShopBtn[ShopTurbo].onPlus", "call ShopBtn[ShopTurbo].onPlus",
			"call ShopBtn[ShopRocket].onPlus", "call ShopMenu.onBuyBtnClick");
		Assert.Contains("CONFIRM PURCHASE: \n3,400CP", TestHost.Screen());
		TestHost.Run("call ConfirmDialogue[ShopConfirmDialogue].onYes");
		Assert.Contains("[ShopTurboOwned] OWNED: 2", TestHost.Screen());
		TestHost.Restart();
		Assert.Equal(56600, CarInfo.cpAvailable);
		Assert.Equal(new[] { 2, 0, 1, 0, 0, 0, 0 }, RaceInfo.techInventory);
	}

	// Each tech's price in the total; a cart over the wallet is refused and "GET MORE?" opens the store, which lists
	// the packs, says it is disabled and sells nothing.
	[Fact]
	public void TheShopPricesEachTechRefusesACartOverTheWalletAndTheStoreStaysDisabled()
	{
		TestHost.StartGame("ug");
		TestHost.Run("wait 1", "call ShopMenu.onEnterShop");
		string[] techs = { "Turbo", "Shockwave", "Rocket", "Shield", "MainGun", "BackGun", "Repair" };
		int[] prices = { 1200, 600, 1000, 1000, 400, 500, 400 };
		for (int i = 0; i < techs.Length; i++) {
			TestHost.Run("call ShopBtn[Shop" + techs[i] + "].onPlus");
			Assert.Equal(prices[i], TestHost.Find<ShopMenu>().getTotalPrice());
			TestHost.Run("call ShopBtn[Shop" + techs[i] + "].onMinus");
		}
		CarInfo.cpAvailable = 1199;
		TestHost.Run("call ShopBtn[ShopTurbo].onPlus", "call ShopMenu.onBuyBtnClick");
		Assert.Contains("NOT ENOUGH CP, GET MORE?", TestHost.Screen());
		TestHost.Run("call ConfirmDialogue[ShopNoCpDialogue].onYes", "wait 1", "call ItemNode.onClick");
		string screen = TestHost.Screen();
		Assert.Contains("INAPP STORE IS DISABLED FOR BETA.", screen);
		Assert.Equal(12, screen.Split('\n').Count(l => l.StartsWith("[ItemName]")));
		Assert.DoesNotContain("CONFIRM THIS PURCHASE?", screen);
		Assert.Equal(1199, CarInfo.cpAvailable);
		Assert.Equal(new int[7], RaceInfo.techInventory);
	}

	[Fact]
	public void TheItemRadarCosts35DiamondsAndARaceThenShowsWhereTheNextItemIs()
	{
		TestHost.StartGame("uh");
		TestHost.Run("wait 1", "call ShopMenu.onEnterShop", "call ShopMenu.onAttemptRadarPurchage", "call ConfirmDialogue[RadarDialogue].onYes");
		Assert.Contains("Not enough diamond", TestHost.Screen());
		Assert.False(SaveDataManager.getItemRadar());
		CarInfo.diamondAvailable = 40;
		TestHost.Run("call ShopMenu.onAttemptRadarPurchage", "call ConfirmDialogue[RadarDialogue].onYes", "call ShopMenu.onExit",
			"call SinglePlayerPane.onSinglePlayerEnter", "call SinglePlayerPane.onStartButton", "wait 2");
		Assert.Equal(5, CarInfo.diamondAvailable);
		TrackMeter meter = TestHost.Find<TrackMeter>();
		Assert.True(meter.itemIcon_known.gameObject.activeSelf);
		Assert.False(meter.itemIcon_unknown.gameObject.activeSelf);
	}

	// Slot 1 skips the turbo of slot 0 and takes the rocket from the third slot (hidden for car 0), which gets the
	// shockwave; the race carries slots 0 and 1 and the repair kits, and the choice is kept.
	[Fact]
	public void TheChosenTechsAreTheOnesARaceCarries()
	{
		Garage("ui");
		for (int i = 0; i < 7; i++)
			RaceInfo.techInventory[i] = 9;
		TestHost.Run("call AssultTechButton[GarageTechSlot1].onClick");
		Assert.Contains("[GarageTechSlot1Name] ROCKET", TestHost.Screen());
		Assert.Contains("[GarageTechSlot1Count] x9", TestHost.Screen());
		TestHost.Run("call GarageManager.onExit", "call SinglePlayerPane.onSinglePlayerEnter", "call SinglePlayerPane.onStartButton", "wait 2");
		Assert.Contains("[TechButton2Icon] ROCKET", TestHost.Screen());
		Assert.Equal(new[] { 3, 0, 3, 0, 0, 0, 4 }, RaceInfo.techCountInRace);
		TestHost.Restart();
		Assert.Equal(new[] { 0, 2, 1 }, RaceInfo.tech);
	}
}
