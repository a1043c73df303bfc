/*
 * Runs one race scene. Awake and Start pick single-player or networked play, apply the mode's
 * rules and place the course end. Update then watches the player car's z against
 * RaceInfo.currentCourseLength. In single-player, each crossing is a checkpoint that pushes the
 * end 2000 further and grants time and health; in multiplayer, a crossing ends the race with a
 * placement. Wrecks, time-ups and a room left with one player go through onRaceFinished and
 * loadScoreBoardInSec, which record missions, save, clear the static instances in cleanUp and load
 * TitleScreen. A disconnect skips the mission and inventory saves and loads the title at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Facebook;

public class StageMaster : MonoBehaviour {
    public PauseMenuButton pauseMenu;
    public PlayerSoundManager sfxManager;
    /// <summary>
    /// These four mode rules are written in this class only by setGameRules, from the course
    /// number.
    /// </summary>
    public bool isRepairShared = false;
    public bool spawnAmmo=false;
    /// <summary>
    /// Holds one of the NUKE_ constants below.
    /// </summary>
    public int nukeEffect=0;

    public const int NUKE_NO_BROADCAST=0;
    public const int NUKE_RED=1;
    public const int NUKE_GREEN=2;
    /// <summary>
    /// Length in z of one single-player segment: resetWorld puts the first course end 2000 past the
    /// start, and every checkpoint moves the end another 2000.
    /// </summary>
    public const float infiniteSegmentLength = 2000f;

    /// <summary>
    /// Replaced by an empty list in every Awake, so names met do not carry over from an earlier
    /// race scene.
    /// </summary>
    public static List<string> playerMet;
    public InfinityOnlineManager infinityManager;
    public TrackSwaper trackManager;

    public Transform MainCam;
    /// <summary>
    /// Replaced by seven zeroes in every Awake.
    /// </summary>
    public static int[] TechUsedIngame;
    public GameObject playerCarSingle;
    public GameObject photonMain;
    /// <summary>
    /// When set, Awake replaces the inspector value of isMultiplayer with the inverse of
    /// RaceInfo.isSinglePlayer.
    /// </summary>
    public bool autoDetermineMultiplayerMode;

    //POST GAME VARIABLE

    public List<int> DailyMissionVar;
    /// <summary>
    /// Awake fills this with 40 zeroes and DailyMissionVar with 15; the end-of-race totals are
    /// written to the MissionGrid lists instead.
    /// </summary>
    public List<int> MissionVar;

    public MapItemManager ItemManager;
    public CheckPointText CheckpointTag;
    public CheckPointText FinishTag;
    public CheckPointText WreckTag;
    public CheckPointText PlayerWreck;
    public CheckPointText KillPlayer;

    public bool isTestingMultiplayer = false;
    public GoalCounter gCounter;
    public GoalCounter cCounter;
    /// <summary>
    /// Set in Awake and cleared to null by cleanUp before the title scene is loaded.
    /// </summary>
    public static StageMaster current;
    public Transform checkerMark;
    public Transform mPlayerTransform;
    public FinishPan mFinishPan;
    public Helicopter heli;
    public bool isMultiplayer;
    /// <summary>
    /// Set when the scoreboard load begins. From then on Update returns before any finish or room
    /// check, so a race cannot end a second time during the delay.
    /// </summary>
    private bool isLoadingTitle = false;
    public GameObject policeMark;
    public GameObject heliMark;

    //ingame stats
    public int nukeDodged = 0;
    /// <summary>
    /// Race counters that updateMissionVar adds into the saved mission totals when the race ends;
    /// this class raises opponentDestroyCount itself in PlayPlayerKill.
    /// </summary>
    public int comboAchieved = 0;
    public int opponentDestroyCount = 0;
    public int carDestroyCount = 0;
    public int policeDestroyCount = 0;
	public int heliDestroyCount = 0;
	
	/// <summary>
	/// updateMissionVar raises mode2Rank from the distance run; in this class mode0Rank and
	/// mode1Rank are only read.
	/// </summary>
	public int mode0Rank = 0;
    public int mode1Rank = 0;
    public int mode2Rank = 0;
    public static int winningStreak = 0;

    //PVP Survival
    public float npcDamageMultiplier = 1;
    /// <summary>
    /// Case 4 of setGameRules sets this to 2, but Start in multiplayer sets it back to 1 right
    /// after that call.
    /// </summary>
    public float damageMultiplier = 1;
    public bool isShootingPlayer = true;

    /// <summary>
    /// Clears the static multiplayer results from any earlier race, settles the mode, registers
    /// this instance as current and allocates fresh mission lists.
    /// </summary>
    void Awake() {
        //reset multiplayer stats
        MultiplayerFinish.DamageDealt = 0;
        MultiplayerFinish.PlayerKilled = 0;
        MultiplayerFinish.PlayerRank = 5;

   
        playerMet = new List<string>();
        //determing multiplayer check
        TechUsedIngame =new int[7];
        if(autoDetermineMultiplayerMode){
            isMultiplayer=(!RaceInfo.isSinglePlayer);
        }
        if(isMultiplayer){photonMain.SetActive(true);}
        // Outside multiplayer this marks the scene as testing, which turns off the per-frame room
        // check in Update.
        if(!isMultiplayer){isTestingMultiplayer=true;}
        //set current instance
        current=this;
        //initialize mission var
          //initialize dailymission
        DailyMissionVar=new List<int>();
        for(int i=0;i<15;i++){
            DailyMissionVar.Add(0);
        }
        //initialize long term mission
        MissionVar=new List<int>();
        for(int i=0;i<40;i++){
            MissionVar.Add(0);
        }

    }
    //called by buomber e type and other player
    public void PlayPlayerWreck(string playername){
        // Both an opponent wrecked by someone else and a kill made here grant 20 seconds when a
        // countdown exists; only the kill raises opponentDestroyCount.
        if(CountdownTimer.instance!=null){
            CountdownTimer.instance.addBonusTime("PLAYERKILL BONUS",20);
        }
        PlayerWreck.onEnter (playername +" WRECKED");
    }
    //called locally when player destroy opponent
    public void PlayPlayerKill(string who){
        opponentDestroyCount++;
        if(CountdownTimer.instance!=null){
            CountdownTimer.instance.addBonusTime("PLAYERKILL BONUS",20);
        }
        KillPlayer.onEnter ("YOU WRECKED "+who);
    }
    /// <summary>
    /// Places the world for a single-player run that starts at z = pos. For example, pos 6000 puts
    /// the camera at z 5986.83 and 8 up, and puts the checker and the course end at 8000. The track
    /// position is truncated to an int. The car goes to InfinityOnlineManager.currentRoomPos rather
    /// than pos; Start passes that same value, so the two match.
    /// </summary>
    public void resetWorld(float pos){
        trackManager.resetTrackPos((int)pos);
        //move world ahead
        this.transform.position=new Vector3(0,0,pos);
        MainCam.position=new Vector3(0,8,pos-13.16871f);
        //move checker
        checkerMark.position = new Vector3(0, checkerMark.position.y, pos + infiniteSegmentLength);
        RaceInfo.currentCourseLength = pos + infiniteSegmentLength;
        //move player
        playerCarSingle.transform.position=new Vector3(0,0,InfinityOnlineManager.currentRoomPos);
    }

    /// <summary>
    /// Multiplayer uses rule set 4 and a fixed course end at z 8000. Single-player uses the
    /// selected course's rules and lets resetWorld place the course end.
    /// </summary>
    void Start() {
        if (isMultiplayer) {
            setGameRules(4);
            damageMultiplier = 1;
            int finishLineZ = 8000;
            ItemManager.placeSingleItemInRange();
            checkerMark.position = new Vector3(0, checkerMark.position.y, finishLineZ);
            RaceInfo.currentCourseLength = finishLineZ;
            RaceInfo.flg_raceFinished = false;
        } else {
            setGameRules(RaceInfo.CourseSelected);
            
            ItemManager.placeSingleItemInRange();
            resetWorld(InfinityOnlineManager.currentRoomPos);
            // If a Photon connection is still open, the networked objects and the infinity manager
            // are switched on in place of the offline car.
            if(PhotonNetwork.connected){
                Debug.Log("photonMain connected"+PhotonNetwork.connected);
                photonMain.SetActive(true);
                infinityManager.gameObject.SetActive(true);
            }else{
                playerCarSingle.gameObject.SetActive(true);
            }
            // Clearing the flag arms the finish logic in Update, onWrecked and onRaceFinished for
            // this race.
            RaceInfo.flg_raceFinished = false;
        }
        
    }
    /// <summary>
    /// Cases 0 and 2 set the same rules. Case 3 shares repairs, turns off shooting at players and
    /// raises NPC damage to 1.5. Case 1 and any number not listed change nothing, so the fields
    /// keep their current values.
    /// </summary>
    public void setGameRules(int course){
        switch(course){
            case 0:
                //story mode
                nukeEffect=NUKE_NO_BROADCAST;
                isRepairShared = false;
                isShootingPlayer = true;
                spawnAmmo = true;

                break;
            case 1:
                //ranking pvp
                break;
            case 2://infity online standby
                nukeEffect=NUKE_NO_BROADCAST;
                isRepairShared = false;
                isShootingPlayer = true;
                spawnAmmo = true;
                break;
            case 3://kill and divide
                nukeEffect=NUKE_GREEN;
                isRepairShared = true;
                isShootingPlayer = false;
                spawnAmmo = true;
                npcDamageMultiplier = 1.5f;
                break;
            case 4:// common multiplayer
                  //destruction and domination rule
                nukeEffect=NUKE_RED;
                isRepairShared = false;
                isShootingPlayer = true;
                spawnAmmo = true;
                damageMultiplier = 2;
                break;
        }
    }

    void Update() {

        //press back key and other keys 
        //check key is pressed
        if (Input.GetKeyDown(KeyCode.Escape) && pauseMenu!=null) {
            // Escape mutes sound and opens the pause menu, but time is frozen only in
            // single-player; in multiplayer the race keeps running while the menu is open.
            sfxManager.muteVolume();
            if(!isMultiplayer){
                Time.timeScale = 0;
            }
            pauseMenu.gameObject.SetActive(true);
            pauseMenu.enterPauseMenu();  

        }
        //if loading title, hasn't been spawned ,or if gameobject doesn't exist
        if (isLoadingTitle|| PlayerCar.instance==null) { return; }
        //detect both race broadcast and did other player won
            if (!isTestingMultiplayer) {
                // Runs every frame unless isTestingMultiplayer is true; Awake sets it true outside
                // multiplayer.
                checkRoomState();
            }
        // Crossing the course end finishes a multiplayer race, while in single-player it counts as
        // a checkpoint.
        if (PlayerCar.instance.transform.position.z > RaceInfo.currentCourseLength) {
            if (isMultiplayer) {
                if (!RaceInfo.flg_raceFinished) {
                    // Reports this player as reaching the end to every client, then reads back the
                    // rank that decides the placement text.
                    PhotonMain.instance.photonView.RPC("inputeRankTop", PhotonTargets.All,PhotonNetwork.player.name);
                    //broadcast the ran count
                    int rank=PhotonMain.instance.getMyRankingAndPrize();
                    // Ranks 0 to 4 call onRaceFinished, which sets flg_raceFinished, so this block
                    // does not run on the next frame. Any other rank shows no text.
                    switch(rank){
                        case 0:
                            onRaceFinished("1ST PLACE!");break;
                        case 1:
                            onRaceFinished("2ND PLACE!");break;
                        case 2:
                            onRaceFinished("3RD PLACE");break;
                        case 3:
                            onRaceFinished("4TH PLACE");break;
                        case 4:
                            onRaceFinished("5TH PLACE");break;
                        default:
                            break;
                    }
                    
                    StartCoroutine(loadScoreBoardInSec(5.0f,(int)EnumScreen.MULTIPLAYER_RESULT));
                }

                
            } else {
                // While the revive panel is showing, no checkpoint is scored. Because the car
                // stays past the course end, the checkpoint is scored on a later frame once the
                // panel is gone.
                if (!RaceInfo.flg_raceFinished&&CountdownTimer.instance.revivePan.isDisplaying==false) {
                    Debug.Log("on check point");
                    //check countdown and onCheckpoint
                    TutorialManager.instance.onCheckPoint();
                    // Moving the course end ahead by 2000 stops this block from firing again on
                    // the next frame; FixedUpdate then moves the checker to the new end.
                    RaceInfo.currentCourseLength += infiniteSegmentLength;
                    int addedTime = 25;
                    // The clear bonus of 25 seconds is added every time. A segment with no damage
                    // adds 25 more, and the tag shows 50. The flag is set back to true below, so
                    // each new segment starts out eligible.
                    if (RaceInfo.hasnoDamageBonus) {
                        CheckpointTag.onEnter(addedTime * 2);
                        CountdownTimer.instance.addBonusTime("NO DAMAGE BONUS", addedTime);
                    } else {
                        CheckpointTag.onEnter(addedTime);
                    }
                    CountdownTimer.instance.addBonusTime("CLEAR BONUS", addedTime);
                    RaceInfo.hasnoDamageBonus = true;
                    // Heals a fifth of maximum HP; with a maximum of 500 that restores 100.
                    CarHP.instance.restoreHp(CarHP.maxHP*0.2f);

                    //return helicopter on check point
                    if(policeMark.transform.position.z+8000<PlayerCar.zPos){
                        // When the police marker has fallen more than 8000 units behind the car,
                        // the police and helicopter markers both jump to the car's z.
                        policeMark.transform.position=new Vector3(0,0,PlayerCar.zPos);
                        heliMark.transform.position=new Vector3(0,0,PlayerCar.zPos);
                    }
                }
                
            }
          
            
        }
    }

    //refreash check distance 
    void FixedUpdate() {

        // Only single-player moves the checker, because the multiplayer end stays fixed at 8000.
        if (!isMultiplayer) {
            //if .z position is behind - make continuing course
            //recalculate checker distance
            if (checkerMark.position.z < PlayerCar.zPos - 30) {
                // Once the checker is more than 30 units behind the car, it jumps to the course
                // end, which the checkpoint in Update has already moved ahead.
                checkerMark.position = new Vector3(0, checkerMark.position.y, RaceInfo.currentCourseLength);
            }
        }
    }

    private void ShowError(string error) {
        print(error);
    }
    /// <summary>
    /// In multiplayer the damage exchange runs on every call; the tag is shown only on the first
    /// call of a race.
    /// </summary>
    private void onRaceFinished( string text ) {
        if (isMultiplayer) {
            //braodcast missile record
            Debug.Log("send and receive damage to other players");
            // Asks the other clients for their damage records. It then sends each of its own
            // totals only to the other player whose name matches; names with no match are skipped.
            PhotonMain.instance.photonView.RPC("requestDamageRecord", PhotonTargets.Others);
            Dictionary<string, int> record = PlayerCar.instance.damageRecord.getRecord();
            //request each player if they hit me
            foreach (KeyValuePair<string, int> pair in record) {
                Debug.Log("on pair "+pair.Key);
                //get a player specific photonPlayer by that name
                foreach (PhotonPlayer op in PhotonNetwork.otherPlayers) {
                    
                    if (op.name.Equals(pair.Key)) {
                        Debug.Log("sending record to "+ op.name+" damage:"+pair.Value);
                        PhotonMain.instance.photonView.RPC("recorDamageRecord", op, pair.Value);
                    }
                }
            }
        }
        if (!RaceInfo.flg_raceFinished) {
            RaceInfo.flg_raceFinished = true;
            // These two texts use the wreck tag; placements and FINISHED! use the finish tag.
            if (text.Equals("WRECKED!")||text.Equals("TIME UP!")) {
                WreckTag.onEnter(text);
            } else {
                FinishTag.onEnter(text);
            }
        }
    }
    private IEnumerator loadScoreBoardInSec(float time,int toScreen) {
        // Set before the wait, so Update returns early for the whole delay.
        isLoadingTitle = true;
        // Mission counters are recorded before the delay, once for each call of this coroutine.
        updateMissionVar();
        yield return new WaitForSeconds(time);
        HeatDisplay.current.saveHeatLv();
        NaviInfo.nextScreen = toScreen;
		saveInventory();
		// cleanUp runs after the heat and inventory saves and just before the scene load, because
		// it nulls the static instances.
		cleanUp ();
        Application.LoadLevel("TitleScreen");

    }
    //called by pUN when dissconect is called, it's meaningful only when it's on multiplayer scene
    public void onMultiplayerDisconnected() {
        // Also applies in a single-player run whose network objects are active. Unlike the
        // scoreboard path, it records no missions and saves no inventory, and it loads the title
        // at once.
        if (isMultiplayer||photonMain.gameObject.activeSelf) {
            RaceInfo.flg_raceFinished = true;
            HeatDisplay.current.saveHeatLv();
            NaviInfo.nextScreen = (int)EnumScreen.DISCONNECTED;
            cleanUp();
            Application.LoadLevel("TitleScreen");
        }
    }

    //turn on helicoper
    public void turnOnHeli(bool isGunOn) {
        // Acts only when the helicopter is inactive, so calls made while it is flying neither
        // restart it nor change its gun setting.
        if (!heli.gameObject.activeSelf) {
            heli.gameObject.SetActive(true);
            heli.enterHeli();
            heli.ShootBullet = isGunOn;
        }
    }

    /// <summary>
    /// Guarded by flg_raceFinished, which onRaceFinished sets, so a second wreck in the same race
    /// is ignored.
    /// </summary>
    public void onWrecked() {
        if (!RaceInfo.flg_raceFinished) {
            PlayerCar.instance.setWrecked();
            onRaceFinished("WRECKED!");
            if (isMultiplayer) {
                Debug.Log("broadcast my killer "+PlayerCar.instance.damageRecord.Killer);
                // Tells the others who caused the wreck, places this player at the bottom of the
                // ranking and waits 10 seconds, not 5, before the result screen.
                PhotonMain.instance.photonView.RPC("broadcastWreck", PhotonTargets.Others, PlayerCar.instance.damageRecord.Killer);
                PhotonMain.instance.photonView.RPC("inputeRankBottom", PhotonTargets.All, PhotonNetwork.player.name);
                int rank=PhotonMain.instance.getMyRankingAndPrize();
                StartCoroutine(loadScoreBoardInSec(10.0f,(int)EnumScreen.MULTIPLAYER_RESULT));
            } else {
                // A single-player run with network objects active still reports the wreck to
                // others, naming this player.
                if (photonMain.activeSelf) {
                    PhotonMain.instance.photonView.RPC("broadcastWreck", PhotonTargets.Others, PhotonNetwork.player.name);
                }
                StartCoroutine(loadScoreBoardInSec(5.0f,(int)EnumScreen.SINGLE));
            }
        }
    }

    /// <summary>
    /// The tag appears only if the race has not already finished, but the scoreboard load starts on
    /// every call.
    /// </summary>
    public void onInfinteRunTimeOut() {
        onRaceFinished("TIME UP!");
        StartCoroutine(loadScoreBoardInSec(5.0f,(int)EnumScreen.SINGLE));
    }

    /// <summary>
    /// A missing room does nothing. A room that holds only this player counts as a win. Update
    /// calls this every frame, but loadScoreBoardInSec sets isLoadingTitle, which stops those
    /// calls.
    /// </summary>
    public void checkRoomState() {
        Room r = PhotonNetwork.room;
        if (r == null) {
            return;
        }
        if (r.playerCount==1) {
            //send rank info
            PhotonMain.instance.photonView.RPC("inputeRankTop", PhotonTargets.All,PhotonNetwork.player.name);
            //win the game
            int rank=PhotonMain.instance.getMyRankingAndPrize();
            onRaceFinished("FINISHED!");
            StartCoroutine(loadScoreBoardInSec(5.0f,(int)EnumScreen.MULTIPLAYER_RESULT));
        }

    }
    //called when player exit a scene
    public void cleanUp() {
        //if photonmain is active
        /*on my PC photonmain.activeSelf returns false
        on Android it returns true.
        this fucks everything up.
        */
        if(photonMain.gameObject.activeSelf){
            // Other clients are told through the car's PhotonView only when photonMain is active
            // and the car still exists.
            Debug.Log("call clean up on photonview");
        	if(PlayerCar.instance!=null)
        		PlayerCar.instance.GetComponent<PhotonView>().RPC("onCleanUp", PhotonTargets.Others);
        }
        // Nulling these static instances makes checks such as Update's PlayerCar.instance test
        // treat them as gone, rather than keep holding objects from this scene.
        CarGenerator.instance = null;
        CountdownTimer.instance = null;
        PlayerCar.instance = null;
        current = null;
    }

    private void saveInventory(){
        // Negative counts are raised to zero before the inventory is saved.
        for (int i = 0; i < RaceInfo.techInventory.Length; i++) {
            if (RaceInfo.techInventory[i] < 0) {
                RaceInfo.techInventory[i] = 0;
            }
        }
        SaveDataManager.saveInventory();
    }

    /// <summary>
    /// Adds this race's counters into the daily and long-term mission lists. It applies rules for
    /// the mode first, then rules shared by all modes, and saves missions and CP.
    /// </summary>
    private void updateMissionVar(){
        Debug.Log("update mission var called");
        if(isMultiplayer){
            MissionGrid.list_dailymissionVar[MissionGrid.DailyOpponentDestroyed]+=opponentDestroyCount;
            MissionGrid.list_dailymissionVar[MissionGrid.DailyMultiplayerPlayed]++;
            MissionGrid.list_missionVar[MissionGrid.MulPlayerOpponentCarDestroyed]+=opponentDestroyCount;
            // The nuke-dodge and winning-streak slots keep the best value seen. The other slots
            // add up across races.
            if(MissionGrid.list_dailymissionVar[MissionGrid.DailyNukeDodge]<nukeDodged){MissionGrid.list_dailymissionVar[MissionGrid.DailyNukeDodge]=nukeDodged;}
            if(MissionGrid.list_dailymissionVar[MissionGrid.DailyNukeDodge_InOneRace]<nukeDodged){MissionGrid.list_dailymissionVar[MissionGrid.DailyNukeDodge_InOneRace]=nukeDodged;}
            //winning streak checkk
            if(PhotonMain.ranking[0].Equals(PhotonNetwork.player.name)){
                // The streak grows when this player's name is first in PhotonMain.ranking and goes
                // back to zero otherwise.
                CarInfo.mulWinningStreak++;
            }else{
                CarInfo.mulWinningStreak=0;
            }
            //check daily variable
            if(MissionGrid.list_dailymissionVar[MissionGrid.DailyWinningStreak]<CarInfo.mulWinningStreak){MissionGrid.list_dailymissionVar[MissionGrid.DailyWinningStreak]=CarInfo.mulWinningStreak;}
            //update normal mission 2
            MissionGrid.list_missionVar[MissionGrid.MulPlayerRaceCompleted]++;
            // Like the daily slot above, the long-term streak slot keeps the best streak reached.
            if(MissionGrid.list_missionVar[MissionGrid.MulPlayerWinningStreakAchieved]<CarInfo.mulWinningStreak){MissionGrid.list_missionVar[MissionGrid.MulPlayerWinningStreakAchieved]=CarInfo.mulWinningStreak;}
        }else{
            int rank=5;
            float rt=RaceInfo.raceTime;
            // Distance is compared against row 2 of rankedFinishedTime, from the highest column
            // down. For example, a distance that meets [2,2] but not [2,3] gives rank 1 and
            // mode2Rank 1, and one below [2,0] gives rank 4. mode2Rank is set only for ranks 0 and
            // 1; otherwise it keeps its earlier value.
            if(RaceInfo.totalDistanceRan>=RaceInfo.rankedFinishedTime[2,3]){
                mode2Rank=2;
                rank=0;
            }else if(RaceInfo.totalDistanceRan>=RaceInfo.rankedFinishedTime[2,2]){
                mode2Rank=1;
                rank=1;
            }else if(RaceInfo.totalDistanceRan>=RaceInfo.rankedFinishedTime[2,1]){
                rank=2;
            }else if(RaceInfo.totalDistanceRan>=RaceInfo.rankedFinishedTime[2,0]){
                rank=3;
            }else{
                rank=4;
            }
            //set current mayham to the same number
            Mayham.rank=rank;
            //check daily ranking
            if(MissionGrid.list_dailymissionVar[MissionGrid.Daily4kRank]<mode0Rank){MissionGrid.list_dailymissionVar[MissionGrid.Daily4kRank]=mode0Rank;}
            // The daily rank slots keep the best rank value seen for each mode.
            if(MissionGrid.list_dailymissionVar[MissionGrid.Daily6kRank]<mode1Rank){MissionGrid.list_dailymissionVar[MissionGrid.Daily6kRank]=mode1Rank;}
            if(MissionGrid.list_dailymissionVar[MissionGrid.DailyNkRank]<mode2Rank){MissionGrid.list_dailymissionVar[MissionGrid.DailyNkRank]=mode2Rank;}
        }
        MissionGrid.list_missionVar[MissionGrid.RaceCompleted]++;
        MissionGrid.list_dailymissionVar[MissionGrid.DailyNpcDestroyed]+=carDestroyCount;
        MissionGrid.list_missionVar[MissionGrid.CarDestroyed]+=carDestroyCount;
        MissionGrid.list_missionVar[MissionGrid.CopCarDestroyed]+=policeDestroyCount;
        MissionGrid.list_missionVar[MissionGrid.HeliDestroyCount]+=heliDestroyCount;
        // The daily combo slots are overwritten every race, not kept as the best value.
        MissionGrid.list_dailymissionVar[MissionGrid.DailyComboA]=(comboAchieved>=1?1:0);
        MissionGrid.list_dailymissionVar[MissionGrid.DailyComboS]=(comboAchieved>=2?1:0);
        // Speed is stored times 100 and truncated, so 1.237 becomes 123; the slot keeps the best
        // value.
        if(MissionGrid.list_dailymissionVar[MissionGrid.DailySpeedReached]< CarInfo.maxSpeedAchieved*100){MissionGrid.list_dailymissionVar[MissionGrid.DailySpeedReached]=(int)(CarInfo.maxSpeedAchieved*100);}
        if(MissionGrid.list_missionVar[MissionGrid.ReachSpeed] < CarInfo.maxSpeedAchieved*100){MissionGrid.list_missionVar[MissionGrid.ReachSpeed] =(int)(CarInfo.maxSpeedAchieved*100);}
        if(MissionGrid.list_dailymissionVar[MissionGrid.DailyRocketKilled]< CarInfo.maxCarwreckWithOneRocket){MissionGrid.list_dailymissionVar[MissionGrid.DailyRocketKilled]= CarInfo.maxCarwreckWithOneRocket;}
        // Saved after every counter above is updated. The Mayham copies below are set afterwards.
        SaveDataManager.saveMissions();
        SaveDataManager.saveCP();
        //save it to save data manager after change the value
        Mayham.carDestroyCount=carDestroyCount;
        Mayham.heliDestroyCount=heliDestroyCount;
        Mayham.policeDestroyCount=policeDestroyCount;


        //race complete count
        Debug.Log("race complete "+ MissionGrid.list_missionVar[MissionGrid.RaceCompleted]);
        Debug.Log("car destroy count " + MissionGrid.list_missionVar[MissionGrid.CarDestroyed]);
        Debug.Log("car destroy count daily " + MissionGrid.list_dailymissionVar[MissionGrid.DailyNpcDestroyed]);
        Debug.Log("police destroy count "+MissionGrid.list_missionVar[MissionGrid.CopCarDestroyed]);
        Debug.Log("rheli destroy count "+MissionGrid.list_missionVar[MissionGrid.HeliDestroyCount]);
        Debug.Log("rocket kill "+MissionGrid.list_dailymissionVar[MissionGrid.DailyRocketKilled]);
    }
	void OnApplicationFocus(bool isFocused) {
            // Acts only when focus is lost inside a room on Android or iOS. Multiplayer records
            // and saves a ranked loss before disconnecting; other modes only disconnect.
            if(!isFocused && PhotonNetwork.room != null) {
                if(Application.platform==RuntimePlatform.Android||Application.platform==RuntimePlatform.IPhonePlayer){
                    if(isMultiplayer){
                        RaceInfo.rankedLoss++;
                        SaveDataManager.saveWinLossRatio();
                    }
                    PhotonNetwork.Disconnect();
                    //cause loss

                }
            }
    }
}
