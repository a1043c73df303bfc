using UnityEngine;

/// <summary>
/// The bet menu of ranked multiplayer (MultiplayerPan.onEnterBetMenu): each bet joins its lobby
/// (MultiplayerPan.lobbies 0-2) and goes on to the car select. LoadingScreen charges the bet when
/// the race loads; PhotonMain pays CP prizes, or diamond prizes when betDiamond > 0.
/// </summary>
public class BetManager : MonoBehaviour {

	// Lobby 0 "betSma", 1 "betNrm", 2 "betLg". The prize tables pay about 25,000 CP or 3
	// diamonds per player in the race.
	private static readonly int[] betCp = { 10000, 25000, 0 };
	private static readonly int[] betDiamond = { 0, 0, 3 };

	public MultiplayerPan multiplayerPan;

	public void onBetSmall() {
		placeBet(0);
	}

	public void onBetNormal() {
		placeBet(1);
	}

	public void onBetLarge() {
		placeBet(2);
	}

	/// <summary>
	/// Back to the title panel.
	/// </summary>
	public void onBackBtn() {
		multiplayerPan.onExitBetMenu();
		multiplayerPan.titleScreen.onEnter();
	}

	private void placeBet(int lobby) {
		// Same rule as SinglePlayerPane.onMultiplayerStart: the CP must exceed the bet.
		if (CarInfo.cpAvailable <= betCp[lobby]) {
			TutorialManager.instance.onErrorMessage("NOT ENOUGH CP TO PLACE BET.");
			return;
		}
		if (CarInfo.diamondAvailable < betDiamond[lobby]) {
			TutorialManager.instance.onErrorMessage("NOT ENOUGH DIAMOND TO PLACE BET.");
			return;
		}
		RaceInfo.betAmount = betCp[lobby];
		RaceInfo.betDiamond = betDiamond[lobby];

		switch (lobby) {
		case 0:
			multiplayerPan.joinLobby0();
			break;
		case 1:
			multiplayerPan.joinLobby1();
			break;
		default:
			multiplayerPan.joinLobby2();
			break;
		}
		multiplayerPan.onExitBetMenu();
		multiplayerPan.onEnterCarSelect();
	}
}
