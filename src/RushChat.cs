using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Invitations between players, as private messages through Photon. The player named in the invite
/// menu's userNameField gets one when this client has joined the room InviteMenu.createRoomForInvite
/// made: { room name, bet lobby (MultiplayerPan.lobbies index), betAmount, betDiamond }. A received
/// invitation keeps the room and lobby here and the bet in RaceInfo.tempBet*, and shows the popup;
/// accepting it is MultiplayerPan.onAcceptRequest, which joins roomName in lobbies[lobbyNumber].
/// </summary>
public class RushChat : MonoBehaviour {

	public static string roomName = string.Empty;
	public static int lobbyNumber;

	public static RushChat instance;

	public InviteMenu inviteMenu;

	void Awake() {
		instance = this;
	}

	// The invite menu's room is joined: the named player is invited to it (the name is used once).
	void OnJoinedRoom() {
		string friend = inviteMenu.userNameField.value.Trim();
		if (friend == string.Empty) {
			return;
		}
		inviteMenu.userNameField.value = string.Empty;
		int lobby = MultiplayerPan.lobbies.FindIndex(l => l.Name == PhotonNetwork.lobby.Name);
		PhotonNetwork.SendPrivateMessage(friend, new object[] { PhotonNetwork.room.name, lobby, RaceInfo.betAmount, RaceInfo.betDiamond });
	}

	void OnPrivateMessage(string sender, object message) {
		object[] invite = message as object[];
		if (invite != null && invite.Length == 4) {
			onInvitationReceived(sender, (string)invite[0], (int)invite[1], (int)invite[2], (int)invite[3]);
		}
	}

	void OnPrivateMessageNotFound(string userName) {
		if (TutorialManager.instance != null) {
			TutorialManager.instance.showUserNotFound(new List<string> { userName });
		}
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
