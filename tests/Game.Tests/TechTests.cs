// In-race techs: each from its key (KeyMapper defaults: U slot 1, I slot 2, L repair, K charge) or its
// button, in the InfiniteRun scene: one taken from the race count and the inventory, the mission counter, the effect.
using UnityEngine;
using Xunit;

public class TechTests
{
	static PlayerCar Car { get { return PlayerCar.instance; } }

	// Techs in slots 1 and 2, 3 of each owned (3 carried), the countdown over.
	static void Race(int tech0, int tech1)
	{
		RaceTests.StartRun("tess", tech0, tech1);
		TestHost.Run("wait 4");
	}

	static int Mission(int slot) { return MissionGrid.list_missionVar[slot]; }

	static void AssertTaken(int tech, int left)
	{
		Assert.Equal(left, RaceInfo.techCountInRace[tech]);
		Assert.Equal(left, RaceInfo.techInventory[tech]);
	}

	static Vector3 Ahead(float dz, float y = 0) { return Car.transform.position + new Vector3(0, y, dz); }

	[Fact]
	public void TurboLastsSevenSeconds()
	{
		Race(0, 1);
		int used = Mission(MissionGrid.TurboUsed);
		TestHost.Run("key U");
		Assert.True(Car.getTurbo());
		AssertTaken(0, 2);
		Assert.Equal(used + 1, Mission(MissionGrid.TurboUsed));
		TestHost.Run("wait 6.8");
		Assert.True(Car.getTurbo());
		TestHost.Run("wait 0.3");
		Assert.False(Car.getTurbo());
	}

	[Fact]
	public void AShockwaveWrecksTheTrafficAndPoliceAroundAndHitsTheHelicopter()
	{
		Race(0, 1);
		TestHost.Run("key N", "call StageMaster.turnOnHeli False", "wait 4");
		Car traffic = CarGenerator.instance.listNpcCar[0];
		traffic.setSpeed(20);
		traffic.resetCarParameters(Ahead(10) + new Vector3(3, 0, 0));
		int used = Mission(MissionGrid.ShockwaveUsed);
		TestHost.Run("key I");
		Assert.True(traffic.isWrecked());
		Assert.Equal(1, StageMaster.current.policeDestroyCount);
		Assert.True(StageMaster.current.carDestroyCount >= 1);
		Assert.Contains("hit heli", TestHost.Log());
		AssertTaken(1, 2);
		Assert.Equal(used + 1, Mission(MissionGrid.ShockwaveUsed));
	}

	// Target order: the helicopter more than 5 ahead, the nearest player ahead (online), the police, the traffic.
	[Theory]
	[InlineData(true, true, true, "Enemy")]
	[InlineData(false, true, true, "Player")]
	[InlineData(false, false, true, "police")]
	[InlineData(false, false, false, "car")]
	public void ARocketGoesForTheFirstTargetInOrderAndItsHitCounts(bool heli, bool rival, bool police, string target)
	{
		Race(2, 1);
		if (heli)
			TestHost.Run("call StageMaster.turnOnHeli False");
		if (police)
			TestHost.Run("key N");
		TestHost.Run("wait 4");
		if (rival) {
			// Connected (an online room): the other players' cars are PhotonMain's.
			Car.gameObject.AddComponent<PhotonView>();
			StageMaster.current.photonMain.SetActive(true);
			GameObject other = new GameObject("rival");
			other.transform.position = Ahead(20);
			PhotonMain.instance.list_PTransform.Add(other.transform);
		}
		int used = Mission(MissionGrid.RocketUsed), damage = Mission(MissionGrid.RocketDamageCount);
		TestHost.Run("key U");
		Assert.Equal(target, RocketLauncher.targetTag);
		Assert.Same(Car.gameObject, RocketLauncher.ownerOfLastRocket);
		AssertTaken(2, 2);
		Assert.Equal(used + 1, Mission(MissionGrid.RocketUsed));
		TestHost.Run("wait 1");
		Assert.True(Mission(MissionGrid.RocketDamageCount) > damage);
		if (target == "police")
			Assert.Equal(1, StageMaster.current.policeDestroyCount);
		if (target == "car") {
			Assert.True(StageMaster.current.carDestroyCount >= 1);
			Assert.True(CarInfo.maxCarwreckWithOneRocket >= 1);
		}
	}

	[Fact]
	public void AShieldTakesThePoliceFireAndIsNotSpentAgainWhileItHolds()
	{
		Race(3, 1);
		TestHost.Run("key N", "wait 4", "key U");
		Assert.True(Car.getShield());
		float hp = CarHP.currentHp;
		TestHost.Run("call CarGenerator.firePoliceMaingun", "wait 1", "key U");
		Assert.Equal(hp, CarHP.currentHp);
		Assert.True(Car.getShield());
		AssertTaken(3, 2);
		Assert.Equal(1, Mission(MissionGrid.ShieldUsed));
	}

	// A 100-point shield: a rocket (100) breaks it at once, a landmine (50) in two, a solo-gun shot (15) in seven.
	[Theory]
	[InlineData("takeDamageByRocket rival", 1)]
	[InlineData("onLandmine", 2)]
	[InlineData("takeDamageBySologun rival", 7)]
	public void TheShieldAbsorbsHitsUntilItsPointsAreSpent(string hit, int hitsToBreak)
	{
		Race(3, 1);
		TestHost.Run("key U");
		float hp = CarHP.currentHp;
		for (int i = 1; i <= hitsToBreak; i++) {
			TestHost.Run("call PlayerCar." + hit);
			Assert.Equal(i < hitsToBreak, Car.getShield());
		}
		Assert.Equal(hp, CarHP.currentHp);
	}

	// A shot hits through the DamageManager of what its ray meets: the helicopter, in line ahead or behind, falls at
	// its third hit. The fourth press finds the count empty and fires nothing.
	[Theory]
	[InlineData(4, 30f, MissionGrid.MaingunUsed)]
	[InlineData(5, -30f, MissionGrid.BackgunUsed)]
	public void GunShotsHitTheHelicopterInLine(int gun, float dz, int mission)
	{
		Race(gun, 1);
		TestHost.Run("call StageMaster.turnOnHeli False");
		for (int i = 0; i < 4; i++) {
			Helicopter.instance.transform.position = Ahead(dz, 1.2f);
			TestHost.Run("call TechButton[TechButton1].onBtnClick");
		}
		Assert.Contains("apply damage", TestHost.Log());
		Assert.Equal(1, StageMaster.current.heliDestroyCount);
		Assert.False(Helicopter.instance.gameObject.activeSelf);
		AssertTaken(gun, 0);
		Assert.Equal(3, Mission(mission));
	}

	[Fact]
	public void RepairRestoresTheFullHpAndTheTyre()
	{
		Race(0, 1);
		TestHost.Run("key B", "call PlayerCar.onSpikes");
		Assert.True(Car.getTireState());
		TestHost.Run("key L");
		Assert.Equal(CarHP.maxHP, CarHP.currentHp);
		Assert.False(Car.getTireState());
		AssertTaken(6, 2);
		Assert.Equal(1, Mission(MissionGrid.RepairUsed));
	}

	[Fact]
	public void TheChargeBoostsHalfASecondAndThenCoolsDownFiveSeconds()
	{
		Race(0, 1);
		TestHost.Run("key K");
		Assert.True(Car.isChargeBoosted());
		TestHost.Run("wait 0.6", "key K");
		Assert.False(Car.isChargeBoosted());
		TestHost.Run("wait 4.5", "key K");
		Assert.True(Car.isChargeBoosted());
	}
}
