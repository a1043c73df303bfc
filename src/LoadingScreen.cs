/*
 * Shows the loading overlay, prepares the chosen car's stats and carried items for a race, then
 * loads the InfiniteRun scene asynchronously. Single player starts loading right away. Multiplayer
 * and free PvP first join a Photon room, and FixedUpdate polls that room until it closes, fills
 * up, or has waited long enough with at least two players. FixedUpdate also spins the rotator and
 * animates the label on a 0.1 second tick. Setting isLoadingLevel stops the polling, and onBackBtn
 * clears the multiplayer flag and returns to course or car selection.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LoadingScreen : MonoBehaviour 
{
    private const int StateJoiningRoom = 0;
    private const int StateLoadingScene = 1;
    /// <summary>
    /// -1 matches neither state, so FixedUpdate only spins the rotator until a Load method sets a
    /// state.
    /// </summary>
    private int loadingState = -1;

    public CourseSelectHelper courseSelector;
    public MultiplayerPan multiplayer;
    public RushChat rushChat;
	public Transform rotator;
    public UILabel label;
	private bool isLoadingSinglePlayer = true;
	/// <summary>
	/// FixedUpdate cycles these in order; any label text that matches none of the first three
	/// entries restarts the cycle at the first.
	/// </summary>
	private string[] loadingText = { "LOADING", "LOADING.", "LOADING..", "LOADING..." };
    private float dTime;
	/// <summary>
	/// Seconds spent waiting for a multiplayer match, compared against the 20 and 80 second
	/// thresholds in FixedUpdate.
	/// </summary>
	private float waitTime;
	private int dTimeLoopCount;
	private bool isLoadingMultiPlayer;
    public GameObject backBtn;
    private bool isLoadingLevel = false;

    public LoadingTip loadingTip;

    private int localPlayerCount = 1; // use this to do take action if a player join or left the room
    private AsyncOperation sceneLoadingOperation;

	void FixedUpdate () 
	{
		dTime += Time.deltaTime;
        // dTime resets to 0 on each tick, so the rotator turns 30 degrees per tick and makes a
        // full turn in about 1.2 seconds (12 ticks).
        if (dTime >= 0.1f)
		{
			dTime = 0; 
			rotator.Rotate(new Vector3(0, 0, 30));

            // update loading label
            if (loadingState == StateJoiningRoom)
            {
                // waiting for other player to join
                if (PhotonNetwork.room != null)
                {
                    // Shows the Photon player count against a fixed 5, for example JOINING ROOM:
                    // 3/5; the label keeps its old text while no room exists yet.
                    label.text = "JOINING ROOM: " + PhotonNetwork.playerList.Length +"/5";
                }
            }
            else if (loadingState == StateLoadingScene)
            {
                dTimeLoopCount++;
                // Advances the dots on every sixth tick, about 0.6 seconds per step.
                if (dTimeLoopCount >= 6)
                {
                    dTimeLoopCount = 0;
                    if (label.text.Equals(loadingText[0]))
                    {
                        label.text = loadingText[1];
                    }
                    else if (label.text.Equals(loadingText[1]))
                    {
                        label.text = loadingText[2];
                    }
                    else if (label.text.Equals(loadingText[2]))
                    {
                        label.text = loadingText[3];
                    }
                    else
                    {
                        label.text = loadingText[0];
                    }
                }
            }
        }

        // Once a scene load has started, the matchmaking checks below are skipped.
        if (isLoadingLevel)
        {
            return;
        }
        
		if (isLoadingMultiPlayer)
		{
            waitTime += Time.deltaTime;
            Room room = PhotonNetwork.room;


            if (room != null)
            {

                if (!room.open)
                {
                    // host and client can load the level, since the room no longer open
                    isLoadingLevel = true;
                    loadingState = StateLoadingScene;
                    StartCoroutine(LoadLevelAsync("InfiniteRun"));
                }
                else if (room.playerCount >= room.maxPlayers)
                {
                    // no more player can enter
                    room.open = false;
                    isLoadingLevel = true;
                    loadingState = StateLoadingScene;
                    StartCoroutine(LoadLevelAsync("InfiniteRun"));
                }
                else if (waitTime >=  20.0f)
                {
                    // Only reached after 20 seconds of waiting. A change in the player count sets
                    // waitTime to 10, so the next check comes about 10 seconds later. An unchanged
                    // count of two or more closes the room and starts loading.
                    if (localPlayerCount != room.playerCount)
                    {
                        // reset wait time if a player enters or left the room
                        localPlayerCount = room.playerCount;
                        waitTime = 10.0f;
                    }
                    else if (room.playerCount >= 2)
                    {
                        // no more player can enter
                        room.open = false;
                        isLoadingLevel = true;
                        loadingState = StateLoadingScene;
                        StartCoroutine(LoadLevelAsync("InfiniteRun"));
                    }

                    // Any change in the count drops waitTime back to 10, so 80 seconds is reached
                    // only if the count stays unchanged across checks.
                    if (waitTime >= 80.0f)
                    {
                        // waitTime exits, exits the room
                        TutorialManager.instance.onErrorMessage("NO MATCH FOUND, PLEASE TRY AGAIN LATER.");
                        multiplayer.leaveRoomNoKick();
                        onBackBtn();
                    }
                }
            }
		}
	}

	public void LoadSinglePlayer()
    {
        // Starts on the last dot frame, which FixedUpdate then wraps to LOADING.
        label.text = "LOADING...";
		gameObject.SetActive(true);
        GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Forward;
        GetComponent<UIPlayTween>().Play(true);
        loadingTip.displayTip();
        backBtn.SetActive(false);
		
		setupIngameCarStats ();
		// Uses the single-player carry limits unless RaceInfo.isSinglePlayer is false, which
		// LoaMultiPlayer sets.
		takeItemFromInventory(RaceInfo.isSinglePlayer?RaceInfo.techCarriable:RaceInfo.techCarriable_Multiplayer);

        // When connected with course 0 selected, joins lobby index 3 if it is not already current;
        // the scene load below starts without waiting for that join.
        if (PhotonNetwork.connected && RaceInfo.CourseSelected == 0)
        {
			isLoadingSinglePlayer = true;
			UnityEngine.Debug.Log("is connected to photon");

			if (!PhotonNetwork.lobby.Name.Equals(MultiplayerPan.lobbies [3].Name))
            {
				UnityEngine.Debug.Log("try to join lobby" + MultiplayerPan.lobbies [3].Name);
				PhotonNetwork.JoinLobby(MultiplayerPan.lobbies [3]);
			}
		}

        StartCoroutine(LoadLevelAsync("InfiniteRun"));
        loadingState = StateLoadingScene;
    }

	public void LoadFreePvp(){
		gameObject.SetActive(true);
		StartCoroutine(prepareFreePvp());
	}

	/// <summary>
	/// Connects if needed and joins lobby index 4. Only when the current lobby name matches that
	/// lobby does it clear the bets and hand off to LoaMultiPlayer; otherwise it reports an error
	/// and the screen stays active.
	/// </summary>
	IEnumerator prepareFreePvp(){ // to make sure, its on free pvp lobby

		UnityEngine.Debug.Log("try to join lobby" + MultiplayerPan.lobbies [4].Name);

        if (!PhotonNetwork.connected)
        {
            yield return PhotonNetwork.ConnectUsingSettings("0.1v");
            if (!PhotonNetwork.connected)
            {
                TutorialManager.instance.onErrorMessage("unable to connect to server, please try again later.");
                yield break;
            }
        }

		yield return PhotonNetwork.JoinLobby(MultiplayerPan.lobbies[4]);

		if (PhotonNetwork.lobby.Name.Equals(MultiplayerPan.lobbies[4].Name))
        {
                UnityEngine.Debug.Log("join success, " + PhotonNetwork.lobby.Name);
                RaceInfo.betAmount = 0;
                RaceInfo.betDiamond = 0;
                LoaMultiPlayer();
		}
        else
            {
                UnityEngine.Debug.Log("unable to join lobby");
                TutorialManager.instance.onErrorMessage("unable to join lobby, please try again later.");
            }
	}

    /// <summary>
    /// Resets the timers and isLoadingLevel so FixedUpdate resumes polling, applies the multiplayer
    /// carry limits, and joins a random room unless already in one. Matchmaking then runs in
    /// FixedUpdate under StateJoiningRoom.
    /// </summary>
    public void LoaMultiPlayer()
    {
		// open loading screen
		gameObject.SetActive(true);
        GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Forward;
        GetComponent<UIPlayTween>().Play(true);

        // settings for loading screen
        loadingTip.displayTip();
        dTime = 0;
		waitTime = 0;
		isLoadingLevel = false;
		backBtn.SetActive(true);
		
		// everything related to game is here
		isLoadingSinglePlayer = false;
		isLoadingMultiPlayer = true;
		setupIngameCarStats();
		takeItemFromInventory(RaceInfo.techCarriable_Multiplayer);

        RaceInfo.isSinglePlayer = false;

        if (!PhotonNetwork.inRoom)
        {
            PhotonNetwork.JoinRandomRoom();
        }

        loadingState = StateJoiningRoom;
    }

    /// <summary>
    /// Saves the selected car and clears shared instances before loading. In multiplayer it records
    /// the player count and deducts the bets from CP and diamonds, then saves, all before the 0.4
    /// second delay, so the stake is taken as soon as loading begins.
    /// </summary>
    private IEnumerator LoadLevelAsync(string name)
    {
        SaveDataManager.saveInt("KEY_LASTCARSELECTED", CarInfo.selectedCar);
        cleanUp();

        if (isLoadingMultiPlayer)
        {
            RaceInfo.totalPlayer = PhotonNetwork.playerList.Length;
            CarInfo.cpAvailable -= RaceInfo.betAmount;
            CarInfo.diamondAvailable -= RaceInfo.betDiamond;
            SaveDataManager.saveCP();
        }

        yield return new WaitForSeconds(0.4f);

        sceneLoadingOperation = Application.LoadLevelAsync(name);
        sceneLoadingOperation.allowSceneActivation = true;
    }

	/// <summary>
	/// Derives race stats from the selected car's base stats; for example, health 10 gives
	/// 5.5*10+80 = 135 max HP. The engine factor scales the third value of every gear, and engine
	/// 20 gives 0.0166675*20+0.3333 ≈ 0.6667.
	/// </summary>
	public void setupIngameCarStats(){
		
		CarInfo.tailgateAccel = CarInfo.BaseStates[CarInfo.selectedCar].tailgateAccel * 2.5f;
		CarInfo.maxHP = 5.5f * CarInfo.BaseStates[CarInfo.selectedCar].health + 80;
		CarInfo.maxNitro = 4.25f * CarInfo.BaseStates[CarInfo.selectedCar].nitro + 30;
		float engine = (0.0166675f * CarInfo.BaseStates[CarInfo.selectedCar].engine+0.3333f);

		// The list is rebuilt on each call, so repeated calls still leave exactly seven gears.
		CarInfo.gearList = new BetterList<PlayerCar.Gear>();
		CarInfo.gearList.Add (new PlayerCar.Gear(0, 16.09f, 11.7756f * engine, 0, 4.375f));
		CarInfo.gearList.Add (new PlayerCar.Gear(0, 30.846f, 10.7943f * engine, 0, 8.25f));
		CarInfo.gearList.Add (new PlayerCar.Gear(0, 43.363f, 7.663f * engine, 0, 11.625f));
		CarInfo.gearList.Add (new PlayerCar.Gear(0, 53.645f, 5.608f * engine, 0, 14.875f));
		CarInfo.gearList.Add (new PlayerCar.Gear(0, 68.844f, 3.562f * engine, 0, 18.625f));
		CarInfo.gearList.Add (new PlayerCar.Gear(0, 83.596f, 2.293f * engine, 0, 22.857f));
		CarInfo.gearList.Add (new PlayerCar.Gear(0, 500, 0.745f * engine, 0, 27.143f));
	}

	/// <summary>
	/// Each tech slot carries the smaller of the owned count and the carry limit. Car 9 raises the
	/// limit by 2 for slots 0 and 1 and index 6, and only car 12 fills a third slot, without that
	/// bonus. Example: 5 owned with limit 3 gives 3, or 5 with car 9.
	/// </summary>
	public void takeItemFromInventory(int[] carryLimit){
		int inventoryCount;
		int techLimit;
		
		inventoryCount = RaceInfo.techInventory [RaceInfo.tech [0]];
		techLimit = carryLimit [RaceInfo.tech [0]];

        if (CarInfo.selectedCar == 9)
        {
            techLimit = techLimit + 2;
        }

		if (inventoryCount >= techLimit) {
			RaceInfo.techCountInRace [RaceInfo.tech [0]] = techLimit;
		} else {
			RaceInfo.techCountInRace [RaceInfo.tech [0]] = inventoryCount;
		}
		
		Debug.Log ("carry0"+ RaceInfo.techCountInRace [RaceInfo.tech [0]]);
		
		inventoryCount = RaceInfo.techInventory [RaceInfo.tech [1]];
		techLimit = carryLimit [RaceInfo.tech [1]];

        if (CarInfo.selectedCar == 9)
        {
            techLimit = techLimit + 2;
        }

		if (inventoryCount >= techLimit) {
			RaceInfo.techCountInRace [RaceInfo.tech [1]] = techLimit;
		} else {
			RaceInfo.techCountInRace [RaceInfo.tech [1]] = inventoryCount;
		}

        if (CarInfo.selectedCar == 12)
        {
            inventoryCount = RaceInfo.techInventory[RaceInfo.tech[2]];
            techLimit = carryLimit[RaceInfo.tech[2]];

            if (inventoryCount >= techLimit)
            {
                RaceInfo.techCountInRace[RaceInfo.tech[2]] = techLimit;
            } else
            {
                RaceInfo.techCountInRace[RaceInfo.tech[2]] = inventoryCount;
            }
        }
		
		Debug.Log ("carry1"+ RaceInfo.techCountInRace [RaceInfo.tech [1]]);
		
		// Index 6 is filled on every call, whichever techs occupy the chosen slots.
		inventoryCount = RaceInfo.techInventory [6];
		techLimit = carryLimit [6];

        if (CarInfo.selectedCar == 9)
        {
            techLimit = techLimit + 2;
        }

		if (inventoryCount >= techLimit) {
			RaceInfo.techCountInRace [6] = techLimit;
		} else {
			RaceInfo.techCountInRace [6] = inventoryCount;
		}
		
		Debug.Log ("carryheath"+ RaceInfo.techCountInRace [6]);
	}

	/// <summary>
	/// Clears isLoadingMultiPlayer so FixedUpdate stops polling, and hides the screen and back
	/// button. Course 1 returns to course selection and anything else to car selection; FixedUpdate
	/// also calls this on the 80 second timeout.
	/// </summary>
	public void onBackBtn(){
        isLoadingMultiPlayer = false;
        gameObject.SetActive(false);
        backBtn.gameObject.SetActive(false);
        if (RaceInfo.CourseSelected == 1) {
			courseSelector.onEnter();
		} else {
			multiplayer.onEnterCarSelect();
		}
    }

    /// <summary>
    /// Clears these static instances before the scene changes; rushChat is released only when
    /// assigned.
    /// </summary>
    public void cleanUp()
    {
        UICarModel.instance = null;
        TutorialManager.instance = null;

		if (rushChat != null) {
			rushChat.removeReferences();
        }
    }
}
