/*
 * Connects to Photon, resets the local player's ready and loading flags, and moves between the
 * menu panels in response to buttons and Photon callbacks. Awake connects if needed and fills the
 * shared static lobby list, whose indices the lobby-join and invite methods use. Button handlers
 * that need a connection first connect and set a flag, isMultiplayerBtnClicked or flgInvited,
 * which OnJoinedLobby reads to finish the action. Leaving a room always ends in OnLeftRoom, which
 * treats the leave as a disconnect unless flg_kicked was cleared just before.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MultiplayerPan : Photon.MonoBehaviour {

    public SinglePlayerPane singleplayer;
    public SinglePlayerPane playCarSelect, playCarSelect_invite;
    public PlayTweenPlayer playBetSelect, playModeselect , playUserLogin, playInviteFriend;

    public PanelEnter titleScreen;

    /// <summary>
    /// True means the next OnLeftRoom closes every panel and shows the disconnect error. Deliberate
    /// leaves clear it first, and OnLeftRoom sets it back to true, so clearing it affects only one
    /// leave.
    /// </summary>
    public static bool flg_kicked = true;
   
    private bool isMultiplayerBtnClicked;

    public UILabel chatLog;
    public UILabel listRoomLabel;

    /// <summary>
    /// Set when an invite must wait for a connection; OnJoinedLobby consumes it and retries
    /// createRoomInvite.
    /// </summary>
    public static bool flgInvited;


    //UI UPDATE
    public PanelEnter uiPlayTitle;
    public UIPlayTween uiPlayLoadingScreen;
    public GameObject uiPlaySinglePlayerFinish, uiPlayMultiplayerFinish;

    public SinglePlayerPane uiPlaySinglePlayer, uiPlayMultiplayerPlayer; 
    public GarageManager uiPlayGarage;

    public PlayTweenPlayer missionGridPlayer;

    public GameObject coursePanGo;
    public GameObject inboxGo;
    public GameObject settingsPageGo;
    public BetManager betScreen;

    Action<bool> mAuthCallback;
    private bool mAuthOnStart = true;

    public FriendGrid friendGrid;

    /// <summary>
    /// Static so the list is built once and shared by every instance. Indices 0–5 are the lobbies
    /// in the order added in Awake.
    /// </summary>
    public static List<TypedLobby> lobbies;
    public static MultiplayerPan instance;

    #region PHOTON
    /// <summary>
    /// Clears the three custom properties locally, then pushes the whole table to the network, so
    /// other clients see a player who is not ready and has not loaded.
    /// </summary>
    void Awake()
    {
        if (!PhotonNetwork.connected)
            PhotonNetwork.ConnectUsingSettings("0.1v");
            
        PhotonNetwork.player.customProperties["isReady"] = false;
        PhotonNetwork.player.customProperties[PhotonMain.KeyIsCarSpawned] = false;
        PhotonNetwork.player.customProperties[PhotonMain.KeyIsSceneLoaded] = false;

        PhotonNetwork.player.SetCustomProperties(PhotonNetwork.player.customProperties);

        instance = this;
        // Filled only when null, so enabling a second instance does not add duplicate lobbies.
        if (lobbies == null)
        {
            lobbies = new List<TypedLobby>();
            lobbies.Add(new TypedLobby("betSma",  LobbyType.Default));
        lobbies.Add(new TypedLobby("betNrm", LobbyType.Default));
        lobbies.Add(new TypedLobby("betLg", LobbyType.Default));
        lobbies.Add(new TypedLobby("infinite", LobbyType.Default));
        lobbies.Add(new TypedLobby("freePvp", LobbyType.Default));

        lobbies.Add(new TypedLobby("infiniteVersus", LobbyType.Default)); 
        }
        
    }

    /// <summary>
    /// Two checks run in order: all UI tips must have been shown, then multiplayer readiness. If
    /// not connected, it connects and leaves isMultiplayerBtnClicked set so OnJoinedLobby can
    /// finish the switch.
    /// </summary>
    public void onMultiplayerBtn()
    {

        if (TutorialManager.instance.isAllUITipShown()==false)
        {
            TutorialManager.instance.onErrorMessage("PLEASE GO THROUGH ALL INGAME AND UI TUTORIALS BEFORE ATTEMPTING RANKED MATCH.");
            return;
        }
        isMultiplayerBtnClicked = true;
        if (!TutorialManager.instance.isReadyForMultiplayer())
        {
            Debug.Log("not ready for multiplayer");
            TutorialManager.instance.showMultiplayerTip();
        }
        else
        {
                if (!PhotonNetwork.connected)
                    PhotonNetwork.ConnectUsingSettings("0.1v");
                else
                {
                    isMultiplayerBtnClicked = false;
                    SwitchToMain();
                }
        }

    }

    /// <summary>
    /// Opens the bet menu first and then exits the title screen.
    /// </summary>
    public void SwitchToMain()
    {
            onEnterBetMenu();
            titleScreen.onExit();
           
    }

    #region FACEBOOK

    public void SetAuthOnStart(bool authOnStart)
    {
        mAuthOnStart = authOnStart;
    }
    #endregion FACEBOOK



    
     
    int playerCount;

    /// <summary>
    /// Refreshes the room label whenever the room's player count differs from the playerCount
    /// field.
    /// </summary>
    private void FixedUpdate()
    {
        if (PhotonNetwork.room != null && PhotonNetwork.room.playerCount != playerCount)
        {
            getRoomCount();
        }
    }

    /// <summary>
    /// Marks 2 as the previous UI screen after opening car selection.
    /// </summary>
    public void onEnterCarSelect()
    {
         playCarSelect.gameObject.SetActive(true);
        playCarSelect.onSinglePlayerEnter();
        NaviInfo.previousUIScreen = 2;

    }

    //use for invite book
    public void onEnterCarSelectInvite()
    {
        playCarSelect_invite.gameObject.SetActive(true);
        playCarSelect_invite.onSinglePlayerEnter();
        NaviInfo.previousUIScreen = 2;

    }

    public void onExitCarSelect()
    {
        playCarSelect.onSinglePlayerExit();
    }

    /// <summary>
    /// Activates the bet screen before calling onEnter, so its tween plays on an active object.
    /// </summary>
    public void onEnterBetMenu()
    {
        betScreen.gameObject.SetActive(true);
        betScreen.GetComponent<PlayTweenPlayer>().onEnter();
    }

    public void onExitBetMenu()
    {
        betScreen.GetComponent<PlayTweenPlayer>().onExit();
        betScreen.gameObject.SetActive(false);
    }

    public void onEnterModeSelect()
    {
        playModeselect.gameObject.SetActive(true);
        playModeselect.onEnter();
    }

    public void onExitModeSelect()
    {
       playModeselect.gameObject.SetActive(false);
       playModeselect.onExit();
    }

    public void onEnterFriendInvite()
    {
        playInviteFriend.gameObject.SetActive(true);
        playInviteFriend.onEnter();
        friendGrid.unSelectAll();
    }

    public void onExitFriendInvite()
    {
        playInviteFriend.onExit();
    }

    public void onFacebookLoginBtn()
    {
    }

    public void inviteBtn()
    {
    }

    /// <summary>
    /// A null name lets the server pick the room name. The room holds at most five players and is
    /// created in the current lobby.
    /// </summary>
    public void createRoom()
    {

        RoomOptions opt = new RoomOptions() { maxPlayers = 5 };
        PhotonNetwork.CreateRoom(null,opt, PhotonNetwork.lobby);
    }

    /// <summary>
    /// Finishes whichever action was waiting for a connection: the main-menu switch from
    /// onMultiplayerBtn or the room join from an accepted invite.
    /// </summary>
    void OnJoinedLobby()
    {
        Debug.Log("connected to lobby");
        if (isMultiplayerBtnClicked)
        {
            isMultiplayerBtnClicked = false;
          
            SwitchToMain();
            
        }
        if (flgInvited)
        {
            createRoomInvite();
            flgInvited = false;
        }


    }

    /// <summary>
    /// Derives this player's slot from the room count at join time; for example, the third player
    /// in gets slot 2. It then clears the chat and resets and publishes the ready flags for the new
    /// room.
    /// </summary>
    void OnJoinedRoom()
    {
        
        Debug.Log("onjoinedRoom");
        PhotonMain.mPlayerId = PhotonNetwork.room.playerCount - 1;
        Debug.Log("mplayerid " + PhotonMain.mPlayerId);
        listRoomLabel.text = "Room: " + PhotonNetwork.room.name + "\n     Player: " + PhotonNetwork.room.playerCount + "/" + PhotonNetwork.room.maxPlayers;
        chatLog.text = string.Empty;

        PhotonNetwork.player.customProperties["isReady"] = false;
        PhotonNetwork.player.customProperties[PhotonMain.KeyIsCarSpawned] = false;
        PhotonNetwork.player.customProperties[PhotonMain.KeyIsSceneLoaded] = false;

        PhotonNetwork.player.SetCustomProperties(PhotonNetwork.player.customProperties);
    }

    // Start slots go by order of joining: one who joined earlier left, so this player moves up one.
    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        if (otherPlayer.ID < PhotonNetwork.player.ID)
            PhotonMain.mPlayerId--;
    }

    /// <summary>
    /// Course -1 returns to the bet menu, and any other course to the single-player pane.
    /// </summary>
    void OnLeftRoom()
    {
        Debug.Log("onLeftRoom");
        if (flg_kicked)
        {
            closeAllPanel();
            if (RaceInfo.CourseSelected == -1)
            {
                onEnterBetMenu();
            }
            else
            {
                singleplayer.onSinglePlayerEnter();
            }
            TutorialManager.instance.onErrorMessage("YOU GOT DISCONNECTED FROM ROOM");
        }
        flg_kicked = true;
    }


    void OnReceivedRoomListUpdate()
    {
        getRoomCount();
    }

    void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        TutorialManager.instance.showMultiplayerNoConnect();
    }

    /// <summary>
    /// A failed random join falls back to creating a new room, so joinRandomRoom always ends in a
    /// room attempt.
    /// </summary>
    void OnPhotonRandomJoinFailed()
    {
        Debug.Log("Can't join random room!");
        createRoom();

    }

    /// <summary>
    /// Inside a room it shows that room's name and player count. Outside a room it lists every room
    /// in the lobby, one per line.
    /// </summary>
    public void getRoomCount()
    {
       
        if(PhotonNetwork.room!=null)
        {
            listRoomLabel.text = "Room: " + PhotonNetwork.room.name + "\n     Player: " + PhotonNetwork.room.playerCount + "/" + PhotonNetwork.room.maxPlayers;
        }
        else
        {
            int currentRoomCount = PhotonNetwork.GetRoomList().Length;
            Debug.Log("" + currentRoomCount + "rooms in the lobby");

            listRoomLabel.text = PhotonNetwork.lobby.Name + "\n";
            foreach (RoomInfo room in PhotonNetwork.GetRoomList())
            {
                string roomname = room.name;
                // Names longer than 8 characters are cut to their first 8, so "betRoom12345" shows
                // as "betRoom1".
                if (roomname.Length > 8)
                {
                    roomname = roomname.Substring(0, 8);
                }
                    listRoomLabel.text += "Room: " + roomname + "     Player: " + room.playerCount + "/" + room.maxPlayers + "\n";

            }
        }
    }

    /// <summary>
    /// If not connected, it connects and sets flgInvited so OnJoinedLobby calls this method again.
    /// If connected, it joins or creates the shared invite room in the lobby at
    /// RushChat.lobbyNumber.
    /// </summary>
    public void createRoomInvite()
    {
        Debug.Log("crete rroom invite");
        if (!PhotonNetwork.connected)
        {
            PhotonNetwork.ConnectUsingSettings("0.1v");
            flgInvited = true;
        }
        else
        {
            Debug.Log("joinRoom "+RushChat.roomName+" lobby "+RushChat.lobbyNumber);
            // Invisible rooms do not appear in lobby listings, so other players reach the room
            // only by its name.
            RoomOptions opt = new RoomOptions() { maxPlayers = 5, isOpen = true, isVisible = false };
            PhotonNetwork.JoinOrCreateRoom(RushChat.roomName,opt,lobbies[RushChat.lobbyNumber]);
        }
    }

    /// <summary>
    /// These join the first three lobbies in the static list.
    /// </summary>
    public void joinLobby0()
    {
        PhotonNetwork.JoinLobby(lobbies[0]);
    }

    public void joinLobby1()
    {
        PhotonNetwork.JoinLobby(lobbies[1]);
    }

    public void joinLobby2()
    {
        PhotonNetwork.JoinLobby(lobbies[2]);
    }

    public void leaveLobby()
    {
        PhotonNetwork.LeaveLobby();
    }

    public void leaveRoom()
    {
        PhotonNetwork.LeaveRoom();
    }

    /// <summary>
    /// Clears flg_kicked first so the coming OnLeftRoom skips the disconnect handling.
    /// </summary>
    public void leaveRoomNoKick()
    {
        flg_kicked = false;
        PhotonNetwork.LeaveRoom();
    }

    public void joinRandomRoom()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    /// <summary>
    /// Closing the room keeps new players from joining; players already in it stay.
    /// </summary>
    public void closeRoom()
    {
        if (PhotonNetwork.room != null)
            PhotonNetwork.room.open = false;
    }
    #endregion

    #region UI UPDATE
    /// <summary>
    /// Hides or exits every menu panel so that only the panel opened next is shown.
    /// </summary>
    private void closeAllPanel()
    {
        coursePanGo.SetActive(false);
        inboxGo.SetActive(false);
        settingsPageGo.SetActive(false);
        missionGridPlayer.onExit();
        uiPlayTitle.onExit();
        uiPlayLoadingScreen.gameObject.SetActive(false);
        uiPlaySinglePlayer.onSinglePlayerExit();
        uiPlayMultiplayerPlayer.onSinglePlayerExit();
        uiPlayMultiplayerFinish.SetActive(false);
        uiPlaySinglePlayerFinish.SetActive(false);
        uiPlayGarage.onExit_NoFollowup();
        playUserLogin.gameObject.SetActive(false);
        playBetSelect.gameObject.SetActive(false);
        playModeselect.gameObject.SetActive(false);
        playInviteFriend.gameObject.SetActive(false);
        playCarSelect.gameObject.SetActive(false);
        playCarSelect_invite.gameObject.SetActive(false);
    }
    #endregion UI UPDATE

    #region FV ACCEPT REQUEST

    /// <summary>
    /// Both checks must pass before the pending bets are copied into the live bet fields. A failed
    /// check shows an error and changes nothing.
    /// </summary>
    public void onAcceptRequest()
    {
        if(RaceInfo.tempBetAmount > CarInfo.cpAvailable)
        {
            TutorialManager.instance.onErrorMessage("NOT ENOUGH CP TO ACCEPT INVITE");
            return;
        }
        if (RaceInfo.tempBetDiamond > CarInfo.diamondAvailable)
        {
            TutorialManager.instance.onErrorMessage("NOT ENOUGH DIAMOND TO ACCEPT INVITE");
            return;
        }

        RaceInfo.betAmount = RaceInfo.tempBetAmount;
        RaceInfo.betDiamond = RaceInfo.tempBetDiamond;
        closeAllPanel();
        onEnterCarSelectInvite();
        createRoomInvite();
       
    }

    /// <summary>
    /// Clears flg_kicked only when actually in a room, so the flag is not left false with no
    /// OnLeftRoom to reset it.
    /// </summary>
    public void disconnectFromRoom()
    {
        if (PhotonNetwork.inRoom)
        {
            flg_kicked = false;
            PhotonNetwork.LeaveRoom();
        }
    }

    #endregion FV ACCEPT REQUEST


    
}
