/*
 * Joins a Photon room, spawns the local player's car when the room is ready, and then handles race
 * events sent as RPCs. Start marks this client's scene as loaded and connects or joins a random
 * room; the lobby, join-failure and joined-room callbacks then settle which room is used and where
 * it sits in the world. FixedUpdate polls every player's custom properties until startGame can
 * spawn the car and the countdown can begin. The static ranking list is sized in Awake and filled
 * by the rank RPCs, and getMyRankingAndPrize reads it to set the prize fields in RaceInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhotonMain : Photon.MonoBehaviour
{
    /// <summary>
    /// Custom property key. FixedUpdate counts players whose value under this key is true and
    /// starts the countdown only when every player in the room has it set.
    /// </summary>
    public static string KeyIsCarSpawned = "isCarSpawned";
    /// <summary>
    /// Custom property key that Start sets to true for the local player. FixedUpdate waits until
    /// every player has it before spawning any car.
    /// </summary>
    public static string KeyIsSceneLoaded = "isSceneLoaded";

    /// <summary>
    /// Spawn offsets indexed by mPlayerId in startGame. Five entries match the five-player room
    /// limit set in OnPhotonRandomJoinFailed, so mPlayerId must stay between 0 and 4.
    /// </summary>
    public static Vector3[] list_startPos = {new Vector3(0,0,0),
                                            new Vector3(-3,0,0),
                                            new Vector3(3,0,0),
                                            new Vector3(-6,0,0),
                                            new Vector3(6,0,0)};


    public NucBomb nucBomb;
    public bool isGenerateNPC;

    public bool isObserver;

    public static int mPlayerId;
    public bool isReady;
    public static PhotonMain instance;
    /// <summary>
    /// One slot per player, where an empty string means the place is not yet taken. It is static,
    /// so it outlives this component and is rebuilt in Awake.
    /// </summary>
    public static List<string> ranking;

    public List<Transform> list_PTransform;
    public List<OpponentCar> list_opponentCar;

    bool isSceneReady; 

    private void Awake() {
        list_PTransform = new List<Transform>();
        list_opponentCar = new List<OpponentCar>();

        // Empties the list left over from an earlier scene before a new one replaces it.
        if (ranking != null) {
            ranking.Clear();
        }
        ranking = new List<string>();

        // Outside a room the list stays empty, so later calls to the rank RPCs find no slot and
        // record nothing.
        if (PhotonNetwork.inRoom) {
            for (int i = 0; i < PhotonNetwork.playerList.Length; i++) {
                ranking.Add(string.Empty);
            }
        }

        instance = this;
    }

    void Start()
    {
        // Publishes the scene-loaded flag through the player's custom properties so other clients
        // see it in their FixedUpdate polling.
        PhotonNetwork.player.customProperties[KeyIsSceneLoaded] = true;
        PhotonNetwork.player.SetCustomProperties(PhotonNetwork.player.customProperties);

        // Without a room, connects first, and OnJoinedLobby then joins a room. If already
        // connected, it joins a random room at once.
        if (!PhotonNetwork.inRoom){
            if (!PhotonNetwork.connected)
                PhotonNetwork.ConnectUsingSettings("0.1v");
            else
                PhotonNetwork.JoinRandomRoom();
        }
    }


    void FixedUpdate()
    {
        // In multiplayer this keeps polling until isReady is set, so the countdown starts only
        // once. The two counters are rebuilt from scratch on every call.
        if (!isReady && StageMaster.current.isMultiplayer) {
            int carSpawnCount = 0;
            int sceneLoadedCount = 0;

            foreach(PhotonPlayer p in PhotonNetwork.playerList) {
                if (p.customProperties.ContainsKey(KeyIsCarSpawned) && (bool)p.customProperties[KeyIsCarSpawned]) {
                    carSpawnCount ++;
                }
                if (p.customProperties.ContainsKey(KeyIsSceneLoaded) && (bool)p.customProperties[KeyIsSceneLoaded]) {
                    sceneLoadedCount++;
                }
            }

            // Spawns the local car once, and only after every listed player has loaded the scene
            // and at least two players are present. For example, with 3 players of whom 2 have
            // loaded, it keeps waiting.
            if(!isSceneReady && sceneLoadedCount >= PhotonNetwork.playerList.Length && PhotonNetwork.inRoom && PhotonNetwork.playerList.Length >= 2) {
                isSceneReady = true;
                startGame();
            }

            // Starts the race when every player reports a spawned car. Setting isReady stops all
            // further polling.
            if (carSpawnCount >= PhotonNetwork.playerList.Length) {
                Countdown.instance.startCountdown();
                isReady = true;
                CarGenerator.instance.generate = isGenerateNPC;
            }
        }
        else if(!isSceneReady && !StageMaster.current.isMultiplayer && PhotonNetwork.inRoom) {
            isSceneReady = true;
            startGame();
            Countdown.instance.startCountdown();
            isReady = true;
            CarGenerator.instance.generate = isGenerateNPC;
        }

    }

    void startGame() {
        Vector3 v = list_startPos[mPlayerId];

        // Packs the selected car, the max HP truncated to an int, and the first three tech values.
        // These travel with the spawned object as instantiation data, followed by the spawn
        // position and the player's name.
        int[] carParams = new int[]{CarInfo.selectedCar,
                                    (int)CarInfo.maxHP,
                                    RaceInfo.tech[0],
                                    RaceInfo.tech[1],
                                    RaceInfo.tech[2]
                                   };

        object[] customParams = new object[]{carParams,
                                                v,
                                                PhotonNetwork.player.name
                                            };
        GameObject player;

        // In multiplayer all cars share the start line, so only the offset for this player is
        // used.
        if (StageMaster.current.isMultiplayer) {
            player = PhotonNetwork.Instantiate("_Player", 
                v+ new Vector3(0,0, 0),
                Quaternion.identity,0, customParams);
        }
        else {
            // Outside multiplayer the car is moved along z by the room's world position, so each
            // client drives its own stretch of road. See OnJoinedRoom for how that position is
            // set.
            player = PhotonNetwork.Instantiate("_Player", 
                v + new Vector3(0,0, InfinityOnlineManager.currentRoomPos),
                Quaternion.identity,0, customParams);
        }
    }

    void OnJoinedLobby()
    {
        Debug.Log("onjoin lobby");
        // Runs after ConnectUsingSettings reaches the lobby and continues the join path begun in
        // Start.
        PhotonNetwork.JoinRandomRoom();
    }

    void OnPhotonRandomJoinFailed()
    {
        Debug.Log("Can't join random room!");

        // No open room was found, so this client creates one. It becomes master client and sets
        // its world position to 0, which OnJoinedRoom then stores in the room for later joiners.
        RoomOptions ro = new RoomOptions();
        ro.isOpen = true;
        ro.isVisible = true;
        ro.maxPlayers = 5;
        PhotonNetwork.CreateRoom(string.Empty, ro, null);
        InfinityOnlineManager.currentRoomPos = 0;

        Debug.Log("create room with roompos at 0");
    }

    void OnDisconnectedFromPhoton() {
        Debug.Log("disconnected from photon");
        StageMaster.current.onMultiplayerDisconnected();
    }
    void OnJoinedRoom()
    {
        Debug.Log("onjoin room");

        mPlayerId = 0;

        // Only the master client writes roomPos, so later joiners all read the creator's value.
        if (PhotonNetwork.isMasterClient) { // only want to update when newly created
            PhotonNetwork.room.customProperties["roomPos"] = InfinityOnlineManager.currentRoomPos;
            PhotonNetwork.room.SetCustomProperties(PhotonNetwork.room.customProperties);
        }
        else {
            // Random.Range with int arguments excludes the upper bound, so the offset runs from
            // -100 to 999. For example, roomPos 0 and a draw of 250 give the joiner a position of
            // 250.
            int random = UnityEngine.Random.Range(-100, 1000);
            // A missing roomPos key reads as null and falls back to 0f. The unboxing cast expects
            // the stored value to be a float.
            InfinityOnlineManager.currentRoomPos = (float)(PhotonNetwork.room.customProperties["roomPos"] ?? 0f) + random;

            // Only in single-player mode is the world rebuilt around the new position.
            if (!StageMaster.current.isMultiplayer) {
                StageMaster.current.resetWorld(InfinityOnlineManager.currentRoomPos);
            }
        
            Debug.Log("join a room with rooms pos" + InfinityOnlineManager.currentRoomPos);
        }
    }

    [RPC]
    public void inputeRankTop(string name, PhotonMessageInfo info)
    {
        Debug.Log("input top" + info.sender.name);
        for (int i = 0; i < ranking.Count; i++) {
            if (ranking[i].Equals(string.Empty)) {
                ranking[i] = name;
                break;
            }
        }
    }

    [RPC]
    public void inputeRankBottom(string name, PhotonMessageInfo info) {
        Debug.Log("inpute bottom" + info.sender.name);
        for (int i = ranking.Count -1; i >=0 ; i --) {
            if (ranking[i].Equals(string.Empty)) {
                ranking[i] = name;
                break;
            }
        }
    }

    [RPC]
    public void generateCar(object[] _obj)
    {
        float speed = (float)_obj[0];
        Vector3 spawnPos = (Vector3)_obj[1];

        CarGenerator.instance.generateNpcCar_photon(speed, spawnPos);
    }

    [RPC]
    public void activateNuc() {
        nucBomb.onBombTriggered(false);
    }

    [RPC]
    public void broadcastWreck(string byWho, PhotonMessageInfo info) {
        Debug.Log("calling wreck");
        if (byWho.Equals(PhotonNetwork.player.name)) {
            MultiplayerFinish.PlayerKilled ++;
            StageMaster.current.PlayPlayerKill(info.sender.name);
        }
        else {
            StageMaster.current.PlayPlayerWreck(info.sender.name);
        }
    }

    [RPC]
    public void recorDamageRecord(int damage, PhotonMessageInfo info) {
        Debug.Log("record Damage record by " + info.sender.name);
        MultiplayerFinish.DamageDealt += damage;
    }

    [RPC]
    public void requestDamageRecord(PhotonMessageInfo info) {
        Debug.Log("sending record by request " + info.sender.name);
        int dr = 0;
        if (PlayerCar.instance.damageRecord.getRecord().ContainsKey(info.sender.name)) {
            dr= PlayerCar.instance.damageRecord.getRecord()[info.sender.name];
        }

        foreach (PhotonPlayer p in PhotonNetwork.otherPlayers) {
            if (p.name.Equals(info.sender.name)) {
                Debug.Log("found player in other player");
                photonView.RPC("recorDamageRecord", p, dr);
            }
        }
    }

    public int getMyRankingAndPrize(){

        // Stays -1 when the local name is not in the list. If the name appears more than once, the
        // last index wins because the loop does not break.
        int rank = -1;
        for(int i = 0; i < ranking.Count; i++)
        {
            if(ranking[i].Equals(PhotonNetwork.player.name))
            {
                rank = i;
            }
        }

        getPrizeAmount(rank);

        MultiplayerFinish.PlayerRank = rank;

        return rank;
    }

    /// <summary>
    /// Sets the prize for a zero-based rank. When a diamond bet is active, only DIAMONDWON is set
    /// and CPWON keeps its previous value. For example, with 4 players, rank 1 and no bet, CPWON
    /// becomes 20000.
    /// </summary>
    public static void getPrizeAmount(int rank){

        // This course pays by rank alone. A rank outside 0 to 4, such as -1, leaves CPWON
        // unchanged.
        if (RaceInfo.CourseSelected == 1){
            switch (rank)
            {
                case 0:
                    RaceInfo.CPWON = 24000;
                    break;
                case 1:
                    RaceInfo.CPWON = 18000;
                    break;
                case 2:
                    RaceInfo.CPWON = 16000;
                    break;
                case 3:
                    RaceInfo.CPWON = 14000;
                    break;
                case 4:
                    RaceInfo.CPWON = 14000;
                    break;
            }
        }else{

            bool hasBet = (RaceInfo.betDiamond > 0);

            // Payouts depend on the room size. For a totalPlayer value outside 2 to 5, no field is
            // written.
            switch (RaceInfo.totalPlayer)
            {
                // In a two-player race only the winner is paid, and every other rank, including
                // -1, resets both prizes to 0.
                case 2:
                    if (rank == 0)
                    {
                        if(hasBet)
                        {
                            RaceInfo.DIAMONDWON = 6;
                        }else
                        {
                            RaceInfo.CPWON = 50000;
                        }
                    }
                    else
                    {
                        RaceInfo.CPWON = 0;
                        RaceInfo.DIAMONDWON = 0;
                    }
                    break;

                case 3:
                    switch (rank)
                    {
                        case 0:
                            if(hasBet)
                            {
                                RaceInfo.DIAMONDWON = 7;
                            }else
                            {
                                RaceInfo.CPWON = 60000;
                            }
                            break;
                        case 1:
                            if(hasBet)
                            {
                                RaceInfo.DIAMONDWON = 2;
                            }else
                            {
                                RaceInfo.CPWON = 15000;
                            }
                            break;
                        default:
                            RaceInfo.CPWON = 0;
                            RaceInfo.DIAMONDWON = 0;
                            break;
                    }
                    break;

                case 4:
                    switch (rank)
                    {
                        case 0:
                            if(hasBet)
                            {
                                RaceInfo.DIAMONDWON = 8;
                            }else
                            {
                                RaceInfo.CPWON = 75000;
                            }
                            break;
                        case 1:
                            if(hasBet)
                            {
                                RaceInfo.DIAMONDWON = 3;
                            }else
                            {
                                RaceInfo.CPWON = 20000;
                            }
                            break;
                        case 2:
                            if(hasBet)
                            {
                                RaceInfo.DIAMONDWON = 1;
                            }else
                            {
                                RaceInfo.CPWON = 5000;
                            }
                            break;
                        default:
                            RaceInfo.CPWON = 0;
                            RaceInfo.DIAMONDWON = 0;
                            break;
                    }
                    break;

                case 5:
                    switch (rank)
                    {
                        case 0:
                            if(hasBet)
                            {
                                RaceInfo.DIAMONDWON = 9;
                            }else
                            {
                                RaceInfo.CPWON = 81250;
                            }
                            break;
                        case 1:
                            if(hasBet)
                            {
                                RaceInfo.DIAMONDWON = 4;
                            }else
                            {
                                RaceInfo.CPWON = 25000;
                            }
                            break;
                        case 2:
                            if(hasBet)
                            {
                                RaceInfo.DIAMONDWON = 2;
                            }else
                            {
                                RaceInfo.CPWON = 12500;
                            }
                            break;
                        case 3:
                            if(hasBet)
                            {
                                RaceInfo.DIAMONDWON = 1;
                            }else
                            {
                                RaceInfo.CPWON = 6750;
                            }
                            break;
                        default:
                            RaceInfo.CPWON = 0;
                            RaceInfo.DIAMONDWON = 0;
                            break;
                    }
                    break;
            }
        }

    }

}
