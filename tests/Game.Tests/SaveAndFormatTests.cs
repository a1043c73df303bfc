/*
 * Checks the save layer and the display formatting. Wallet, car states and mission counters are
 * written to files in a fresh folder and then read back. Loading with nothing saved must leave
 * values alone and give null or false for optional state. The TestSaveLoad script must log what it
 * loads, and numbers and times must format to the expected strings.
 */
using System.IO;
using Xunit;

public class SaveAndFormatTests
{
	[Fact]
	public void SavedWalletCarsAndMissionsComeBackFromTheirFiles()
	{
		string dir = TestHost.Fresh();
		CarInfo.cpAvailable = 1234;
		CarInfo.diamondAvailable = 7;
		CarInfo.BaseStates[1].isUnlocked = true;
		CarInfo.BaseStates[1].engine = 9;
		SaveDataManager.saveCP();
		SaveDataManager.saveAllCarStats();
		// Missions are loaded first so the list exists at index 5 before it is written and saved.
		SaveDataManager.loadMissions();
		MissionGrid.list_missionVar[5] = 42;
		SaveDataManager.saveMissions();
		Assert.NotEmpty(Directory.GetFiles(dir));

		// Every saved value is cleared, so the asserts below can only pass if loadAll reads them
		// back from the files.
		CarInfo.cpAvailable = 0;
		CarInfo.diamondAvailable = 0;
		CarInfo.BaseStates[1].isUnlocked = false;
		CarInfo.BaseStates[1].engine = 0;
		MissionGrid.list_missionVar = null;
		SaveDataManager.loadAll();

		Assert.Equal(1234, CarInfo.cpAvailable);
		Assert.Equal(7, CarInfo.diamondAvailable);
		Assert.True(CarInfo.BaseStates[1].isUnlocked);
		Assert.Equal(9, CarInfo.BaseStates[1].engine);
		Assert.Equal(42, MissionGrid.list_missionVar[5]);
		Assert.Equal(45, MissionGrid.hasRewardTaken.Count);
	}

	// The TestSaveLoad script loads the key it found saved.
	[Fact]
	public void TheSaveLoadScriptLoadsTheKeyItChecked()
	{
		TestHost.StartGame();
		ES2.Save(new System.Collections.Generic.List<int> { 4, 5 }, "myInt");
		TestHost.Run("add TestSaveLoad", "wait 0.1");
		Assert.DoesNotContain("nothing is saved", TestHost.Log());
		Assert.Contains("System.Collections.Generic.List`1[System.Int32]", TestHost.Log());
	}

	[Fact]
	public void NothingSavedLeavesTheDefaultsAndNullForOptionalState()
	{
		TestHost.Fresh();
		// Set by hand so the test can see that loadAll on an empty folder leaves it untouched.
		CarInfo.cpAvailable = 60000;
		SaveDataManager.loadAll();
		Assert.Equal(60000, CarInfo.cpAvailable);
		Assert.Null(SaveDataManager.loadMappedKey());
		Assert.Null(SaveDataManager.getInboxConents());
		Assert.False(SaveDataManager.getItemRadar());
	}

	[Theory]
	[InlineData(0, "0")]
	[InlineData(999, "999")]
	[InlineData(1000, "1,000")]
	[InlineData(6000000, "6,000,000")]
	[InlineData(-1234, "-1,234")]
	public void NumbersAreGroupedByThousands(int value, string text)
	{
		Assert.Equal(text, CpDisplay.getNumberWithCommas(value));
	}

	[Theory]
	[InlineData(0f, "00:00:00")]
	[InlineData(65.5f, "01:05:50")]
	public void TimeIsMinutesSecondsHundredths(float seconds, string text)
	{
		// 65.5 s traces to 1 minute, 5 seconds and 50 hundredths, shown as "01:05:50".
		Assert.Equal(text, CountdownTimer.getFormatedTimeInString(seconds));
	}
}
