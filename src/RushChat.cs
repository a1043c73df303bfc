using UnityEngine;

/// <summary>
/// Invitations between players. They travel as private messages through the Photon relay, which
/// is not connected yet: for now RushChat keeps the invited room and shows the invitation popup;
/// accepting it is MultiplayerPan.onAcceptRequest, which joins roomName in lobbies[lobbyNumber].
/// </summary>
public class RushChat : MonoBehaviour {

	public static string roomName = string.Empty;
	public static int lobbyNumber;

	public static RushChat instance;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// An invitation from another player: the room, its bet lobby (MultiplayerPan.lobbies index)
	/// and its bet, which onAcceptRequest checks against the wallet.
	/// </summary>
	public void onInvitationReceived(string sender, string room, int lobby, int betAmount, int betDiamond) {
		if (TutorialManager.instance == null) {
			// In a race: the title popups are gone.
			return;
		}
		roomName = room;
		lobbyNumber = lobby;
		RaceInfo.tempBetAmount = betAmount;
		RaceInfo.tempBetDiamond = betDiamond;
		TutorialManager.instance.onInvitation(sender);
	}

	/// <summary>
	/// Before the race scene loads (LoadingScreen.cleanUp): drops the link to this title-scene
	/// object so nothing reaches it past the scene change.
	/// </summary>
	public void removeReferences() {
		if (instance == this) {
			instance = null;
		}
	}
}
