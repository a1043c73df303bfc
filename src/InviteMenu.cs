using UnityEngine;

public class InviteMenu : MonoBehaviour {
    public UIButton inviteFacebookBtn;
    public UIInput userNameField;

	private int roomNumber = 123;

	public InviteMenu(){

	}

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Closes this menu, opens the invite car selection and joins or creates a private room.
	/// </summary>
	public void createRoomForInvite()
	{
		this.GetComponent<PlayTweenPlayer>().onExit();
		MultiplayerPan.instance.onEnterCarSelectInvite();
        // The room is open to four players but hidden from lobby listings, so it can only be
        // joined by name.
        RoomOptions ro = new RoomOptions() { maxPlayers = 4, isOpen = true, isVisible = false };
		// The room name is the player name plus roomNumber; for example, "PLAYER" becomes
		// "PLAYER123".
		PhotonNetwork.JoinOrCreateRoom(PhotonNetwork.playerName + roomNumber, ro, PhotonNetwork.lobby);
	}

    private System.Collections.Generic.List<string> playerNotFound;
}
