/*
 * Runs when the title scene starts and chooses which menu panel to open. It resets the popup count
 * and may queue inbox messages. It leaves any Photon room still joined, then routes on
 * NaviInfo.nextScreen, which is set before the scene loads. The static isFirstLaunch flag lasts
 * across scene reloads, so the inbox check and the normal login routine each depend on whether
 * this is the first entry since launch.
 */
using UnityEngine;

public class TitleScreenManager : MonoBehaviour {
    public MultiplayerPan multiplayerPan;
    public LoginMenu loginMenu;
    public InboxGrid inboxGrid;

    public PanelEnter mTitlePan;
    public SinglePlayerFinish playerFinish;
    public MultiplayerFinish multiPlayerFinish;
    public SinglePlayerPane playerSinglePane;
    public GarageManager garageManager;
    public UICarModel uicarModel;

    public static bool isFirstLaunch = true;

    void Start() {
        NaviInfo.popUpCount = 0;


        if (!isFirstLaunch) {
            // On the first launch the inbox is not checked here. In that case the default branch
            // starts the normal login routine instead.
            StartCoroutine(inboxGrid.checkForMessage(UserInfo.username));
        }


        checkForFeebackPrompt();
        

        // Both branches do the same thing: they clear the kicked flag, leave the room and reset
        // currentRoomPos, whatever course was selected.
        if (PhotonNetwork.room != null) {
            if (RaceInfo.CourseSelected == 0) {
                Debug.Log("call leave room");
                MultiplayerPan.flg_kicked = false;
                PhotonNetwork.LeaveRoom();
                InfinityOnlineManager.currentRoomPos = 0;

            } else {
                MultiplayerPan.flg_kicked = false;
                PhotonNetwork.LeaveRoom();
                InfinityOnlineManager.currentRoomPos = 0;
            }
        }

        // The title panel is hidden first. Only the DISCONNECTED branch and the default branch
        // open it again.
        mTitlePan.gameObject.SetActive(false);
        // With no stored username, the login menu opens and nextScreen is ignored.
        if (UserInfo.username.Equals(string.Empty)) {
            loginMenu.onEnter();
        }
        else if (NaviInfo.nextScreen == (int)EnumScreen.SINGLE) {
            playerFinish.gameObject.SetActive(true);
            playerFinish.onEnter();
        }
        else if (NaviInfo.nextScreen == (int)EnumScreen.MULTIPLAYER) {
            playerFinish.gameObject.SetActive(true);
            playerFinish.onEnter();
        }
        else if (NaviInfo.nextScreen == (int)EnumScreen.SINGLE_MENU) {
            playerSinglePane.onSinglePlayerEnter();
        }
        else if (NaviInfo.nextScreen == (int)EnumScreen.GARAGE) {
            garageManager.gameObject.SetActive(true);
            garageManager.onEnter();
        }
        else if (NaviInfo.nextScreen == (int)EnumScreen.MULTIPLAYER_RESULT) {
            multiplayerPan.disconnectFromRoom();
            multiPlayerFinish.gameObject.SetActive(true);
            multiPlayerFinish.onEnter();
        } else if (NaviInfo.nextScreen == (int)EnumScreen.DISCONNECTED) {
            TutorialManager.instance.onErrorMessage("DISCONNECTED FROM SERVER, PLEASE CHECK YOUR INTERNET CONNECTION.");
            mTitlePan.onEnter();
        }
        else {
            mTitlePan.onEnter();

            if (isFirstLaunch) {
                loginMenu.doNormalLoginRutine(this);
            }
        }

        // This is cleared after routing, so the first-launch checks above still saw the value
        // true.
        isFirstLaunch = false;
    }
    /// <summary>
    /// Each message is sent only once, because its saved flag is written before the message is
    /// added. At 30 or more completed races, both messages can be queued in the same call if
    /// neither was shown before.
    /// </summary>
    void checkForFeebackPrompt() {
        Debug.Log("game played " + MissionGrid.list_missionVar[MissionGrid.RaceCompleted]);
        if (MissionGrid.list_missionVar[MissionGrid.RaceCompleted] >= 30 && !SaveDataManager.loadBool("KEY_PROMPT_FEEBACK50")) {
            SaveDataManager.saveBool("KEY_PROMPT_FEEBACK50", true);
            inboxGrid.addNewMessage("SYSTEM", "DEAR " + UserInfo.username + ", THANK YOU FOR PARTICIPATING IN RUSH HOUR ASSAULT BETA, HOW WAS YOUR EXPERIENCE WITH THE GAME SO FAR? PLEASE SEND US YOUR THOUGHTS AND ANY BUGS THROUGH THE FEEDBACK BUTTON ON THE TITLE SCREEN. THANK YOU VERY MUCH FOR YOUR TIME!");
        }

        if (MissionGrid.list_missionVar[MissionGrid.RaceCompleted] >= 20 && !SaveDataManager.loadBool("KEY_PROMPT_RANKEDMATCH")) {
            SaveDataManager.saveBool("KEY_PROMPT_RANKEDMATCH", true);
            inboxGrid.addNewMessage("SYSTEM", "DEAR " + UserInfo.username + ", NOW THAT YOU'RE MORE FARMAILAR WITH THE GAME, YOU CAN START VENTURING INTO RANKED MATCHES. WHILE A SMALL ENTRY FEE IS REQUIRED TO ENTER THE TOURNAMENTS, IT'S A GREAT PLACE TO WIN DIAMONDS/CPS IF YOU'RE SKILLED; NOT TO MENTION IT'S A BLAST TO PLAY AS WELL!  THANK YOU AND HAVE FUN RACING.");
        }
    }
}
