using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartShowsTheLoginFormAndAWrongPasswordIsRefused()
	{
		TestHost.StartGame();
		Assert.Contains("PLEASE LOG IN OR REGISTER", TestHost.Screen());
		// The server knows bob only with the password "right", so logging in with "wrong" must
		// fail and leave the username empty.
		TestHost.Web.Answer("/rushhour/index.php?username=bob", "password=right");
		TestHost.Run("input InputUsername bob", "input InputPassword wrong", "call LoginMenu.onLoginBtn", "wait 1");
		Assert.Contains("LOGIN FAILED", TestHost.Screen());
		Assert.Equal("", UserInfo.username);
	}

	[Fact]
	public void RegisterThenLoginReachesTheTitleAndASecondStartLogsInWithTheSavedAccount()
	{
		TestHost.StartGame();
		TestHost.Run("input InputUsername carol", "input InputPassword pw1", "call LoginMenu.onRegisterBtn", "wait 1");
		Assert.Contains("SINGLE PLAYER", TestHost.Screen());
		Assert.DoesNotContain("PLEASE LOG IN", TestHost.Screen());

		// Statics are reset but the save folder is kept, so carol can only come back through what
		// the first start saved.
		TestHost.Restart();
		TestHost.Run("wait 1");
		Assert.Equal("carol", UserInfo.username);
		Assert.Contains("SINGLE PLAYER", TestHost.Screen());
		Assert.Contains("successfully login carol", TestHost.Log());
	}

	[Fact]
	public void EscapeOpensTheQuitDialogueAndItsYesEndsTheProgram()
	{
		TestHost.StartGame("dave");
		TestHost.Run("wait 1", "key Escape");
		Assert.Contains("DO YOU WANT TO QUIT", TestHost.Screen());
		TestHost.Run("call ConfirmDialogue[QuitDialogue].onYes");
		Assert.True(UnityEngine.EngineHost.QuitRequested);
	}

	[Theory]
	[InlineData(1, "SELECT YOUR CAR")]
	[InlineData(8, "DISCONNECTED FROM SERVER")]
	public void TheTitleRoutesByTheNextScreen(int nextScreen, string shown)
	{
		TestHost.StartGame("erin");
		NaviInfo.nextScreen = nextScreen;
		// Reloading the title after setting nextScreen makes it choose the screen from that value.
		TestHost.Run("load TitleScreen", "wait 1");
		Assert.Contains(shown, TestHost.Screen());
	}
}
