/*
 * Tracks which tutorial tips the player has seen, saves those flags as an ordered list of eleven
 * booleans through SaveDataManager, and shows menu and in-race tips as screens are entered. Awake
 * sets the static instance and restores the flags. In a race, onCheckPoint picks the first unseen
 * tip sequence, FixedUpdate counts down its cooldown, and showNextTip plays each slide in turn,
 * pausing time and muting audio until a finish callback restores them. Menu tips share tipCursor
 * to step through pages, and each one marks and saves its flag the first time it shows. Popups
 * (release, error, invitation, user not found) fade in by playing their tween forward and close by
 * playing it in reverse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour {

	/// <summary>
	/// Pages that showEquipTip indexes by tipCursor; these are separate from equipTip0..2, which
	/// onCloseBtn hides.
	/// </summary>
	public GameObject[]equipTip;
	/// <summary>
	/// Tune pages shown one at a time, in array order, by showNextTuneTip.
	/// </summary>
	public GameObject[]tuneTip;

	public UISprite bg_sprite;




	public GameObject equipTip0;
	public GameObject equipTip1;
	public GameObject equipTip2;
	public GameObject missionTip;
	public GameObject modeTip;
	public GameObject startTip;
	public GameObject startTip2;
	public GameObject startTip3;
	public GameObject multiPlayerTip;
	public GameObject shopTip;


	public GameObject garageTipInit;
	/// <summary>
	/// showGarageTip uses indices 0 to 3; any cursor value above 2 shows index 3.
	/// </summary>
	public GameObject[]garageTip;
	/// <summary>
	/// Pages 0 to 6 are shown by showIngameTip and hidden again by the onIngameNComplete callbacks.
	/// </summary>
	public GameObject[]ingameTip;
	/// <summary>
	/// Entry 0 is the popup shown by showMultiplayerNoConnect; onCloseBtn hides every entry.
	/// </summary>
	public GameObject[]MISC;
	public GameObject lobbyDisplay;
	public GameObject invitePopup;
	public GameObject userNotFoundPopup;
	public GameObject errorMessagePopup;

	/// <summary>
	/// These flags are written by saveTutorialData in a fixed order, and reloadStateFromSave reads
	/// them back by position, so the two methods must change together.
	/// </summary>
	bool isGarageTipShown;
	bool isEquipTipShown;
	bool isMissionTipShown;
	bool isStartShown;
	bool isInRaceShown0;
	bool isInRaceShown1;
	bool isInRaceShown2;
	bool isInRaceShown3;
	bool isInRaceShown4;
	bool isShopShown;
	bool isTuneTipShown;

	/// <summary>
	/// The slide sequence that showNextTip plays; onCheckPoint points it at one of the five
	/// ingameTipList arrays.
	/// </summary>
	public TweenAlpha[] listOfCurrentMission;
	public TweenAlpha[] ingameTipList0;
	public TweenAlpha[] ingameTipList1;
	public TweenAlpha[] ingameTipList2;
	public TweenAlpha[] ingameTipList3;
	public TweenAlpha[] ingameTipList4;

	public MapItemManager itemManager;

	public static TutorialManager instance;
	/// <summary>
	/// Shared page counter for the menu tips: each screen-entry method sets it to 0 and each show
	/// call moves it forward.
	/// </summary>
	int tipCursor;
	/// <summary>
	/// Awake saves before it loads, so the in-memory flags, still all false at that point,
	/// overwrite the save and every tip is treated as unseen.
	/// </summary>
	public bool alwaysShowTutorial;

	public bool isInRace;

	bool displayingIngameTutorial;
	bool showingTip;
	int tuneTipCursor;
	int tune0ClickCount;
	/// <summary>
	/// Seconds left before FixedUpdate calls showNextTip; it only counts down while isOnCooldown is
	/// set.
	/// </summary>
	float tipCooldown;
	bool isOnCooldown;
	/// <summary>
	/// Index of the next slide in listOfCurrentMission; onCheckPoint sets it back to 0 for each new
	/// sequence.
	/// </summary>
	int ingameTipCursor;
	TweenAlpha currentIngameSlide;

	void Awake()
	{
		instance = this;

		if(alwaysShowTutorial)
			saveTutorialData();

		//load in the tutorial shown state that we have saved before.

		reloadStateFromSave();

	}

	/// <summary>
	/// When the save returns null, the method returns early and the current flags stay unchanged.
	/// Otherwise positions 0 to 10 map to the flags in the same order saveTutorialData writes them;
	/// shop (9) and tune (10) are only read out of sequence.
	/// </summary>
	public void reloadStateFromSave()
	{
		//load in the type data
		List<bool> loadedData = SaveDataManager.loadTipData();

		if(loadedData == null)
			return;
		//load in the state the tutorials are in
		isGarageTipShown = loadedData[0];
		isEquipTipShown = loadedData[1];
		isMissionTipShown = loadedData[2];
		isStartShown = loadedData[3];
		isShopShown = loadedData[9];
		isTuneTipShown = loadedData[10];
		isInRaceShown0 = loadedData[4];
		isInRaceShown1 = loadedData[5];
		isInRaceShown2 = loadedData[6];
		isInRaceShown3 = loadedData[7];
		isInRaceShown4 = loadedData[8];
	}


	/// <summary>
	/// Checks only the garage, equip, mission and start flags; the shop and tune flags do not
	/// count.
	/// </summary>
	public bool isAllUITipShown()
	{
		if(!isGarageTipShown)
			return false;
		if(!isEquipTipShown)
			return false;
		if(!isMissionTipShown)
			return false;
		if(!isStartShown)
			return false;
		return true;
	}


	public bool isAllIngameShown()
	{
		if(!isInRaceShown0)
			return false;
		if(!isInRaceShown1)
			return false;
		if(!isInRaceShown2)
			return false;
		if(!isInRaceShown3)
			return false;
		if(!isInRaceShown4)
			return false;

		return true;
	}
	void Start()
	{
		onCheckPoint();
	}

	/// <summary>
	/// Acts only in a single-player race. Each call starts the first sequence not yet seen, so the
	/// first checkpoint plays list 0 after 4 s, the next plays list 1 after 7 s, and so on. The
	/// flag is set only in memory here; it is saved once showNextTip runs past the end of the list.
	/// After all five sequences nothing happens.
	/// </summary>
	public void onCheckPoint()
	{
		if(isInRace && !StageMaster.current.isMultiplayer)
		{
			if(!isInRaceShown0)
			{
				ingameTipCursor = 0;
				isInRaceShown0 = true;
				listOfCurrentMission = ingameTipList0;

				displayingIngameTutorial = true;

				tipCooldown = 4f;
				isOnCooldown = true;
			}
			else if (!isInRaceShown1)
			{
				ingameTipCursor = 0;
				isInRaceShown1 = true;
				listOfCurrentMission = ingameTipList1;

				displayingIngameTutorial = true;

				tipCooldown = 7f;
				isOnCooldown = true;

			}
			else if(!isInRaceShown2)
			{
				
				ingameTipCursor = 0;
				isInRaceShown2 = true;
				listOfCurrentMission = ingameTipList2;

				displayingIngameTutorial = true;
				// Schedules the helicopter 12 s after this sequence starts.
				StartCoroutine(callHeliInSec(12));
				tipCooldown = 7f;
				isOnCooldown = true;

			}
			else if(!isInRaceShown3)
			{
				ingameTipCursor = 0;
				isInRaceShown3 = true;
				listOfCurrentMission = ingameTipList3;
				tipCooldown = 7f;
				isOnCooldown = true;
				displayingIngameTutorial = true;

			}
			else if(!isInRaceShown4)
			{
				ingameTipCursor = 0;
				isInRaceShown4 = true;
				listOfCurrentMission = ingameTipList4;
				tipCooldown = 7f;
				isOnCooldown = true;
				displayingIngameTutorial = true;

			}

			


		}
		
	}


	/// <summary>
	/// Tune page 0 advances on the third click, and every click after that advances it again.
	/// </summary>
	public void onTuneTip0Click()
	{
		tune0ClickCount++;
		if(tune0ClickCount >= 3)
			showNextTuneTip();
	}

	/// <summary>
	/// Hides every page and then shows the one at the cursor. Once the cursor passes the end, all
	/// pages stay hidden.
	/// </summary>
	public void showNextTuneTip()
	{

		foreach(GameObject tip in tuneTip)
			tip.SetActive(false);
		if(tuneTipCursor < tuneTip.Length)
		{
			tuneTip[tuneTipCursor].SetActive(true);
			tuneTipCursor++;
		}
	}

	public void spawnBomb()
	{
		// Spawns 30 units ahead of the player on the x = 0 line; the last argument selects item 0,
		// and the next three methods pass 1, 2 and 3.
		itemManager.spawnItemAtPos(new Vector3(0, 0, PlayerCar.instance.transform.position.z + 30f), 0);
	}

	public void spawnBoost()
	{
		itemManager.spawnItemAtPos(new Vector3(0, 0, PlayerCar.instance.transform.position.z + 30f), 1);
	}

	public void spawnRepairkit()
	{
		itemManager.spawnItemAtPos(new Vector3(0, 0, PlayerCar.instance.transform.position.z + 30f), 2);
	}

	public void spawnDiamond()
	{
		itemManager.spawnItemAtPos(new Vector3(0, 0, PlayerCar.instance.transform.position.z + 30f), 3);
	}

	/// <summary>
	/// WaitForSeconds runs on scaled time, so this delay, like the other coroutines here, stalls
	/// while Time.timeScale is 0.
	/// </summary>
	IEnumerator callHeliInSec(int sec)
	{
		yield return new WaitForSeconds(sec);
		StageMaster.current.turnOnHeli(false);
	}

	public void callInPolice()
	{
		StartCoroutine(callPoliceInSec(10));
	}
	IEnumerator callPoliceInSec(int sec)
	{
		yield return new WaitForSeconds(sec);
		CarGenerator.instance.generatePolice();
	}


	public bool isDisplayingIngameTutorial()
	{
		return displayingIngameTutorial;
	}

	public bool isShowingTipSlide()
	{
		return showingTip;
	}
	public void resetAllVariables()
	{
		//reset variables false
		isGarageTipShown = false;
		isEquipTipShown = false;
		isMissionTipShown = false;
		isStartShown = false;
		isShopShown = false;
		isInRaceShown0 = false;
		isInRaceShown1 = false;
		isInRaceShown2 = false;
		isInRaceShown3 = false;
		isInRaceShown4 = false;
		isTuneTipShown = false;

		saveTutorialData();
	}

	/// <summary>
	/// Time.deltaTime inside FixedUpdate gives the fixed step. FixedUpdate does not run while
	/// timeScale is 0, so the cooldown pauses during frozen slides. Nothing counts down while there
	/// is no player car.
	/// </summary>
	void FixedUpdate()
	{
		if(PlayerCar.instance != null)
		{
			if(isOnCooldown)
			{
				tipCooldown -= Time.deltaTime;
				if(tipCooldown <= 0)
				{
					isOnCooldown = false;
					showNextTip();
				}
			}
		}
	}

	public void onEndTutorial()
	{
		displayingIngameTutorial = false;
	}

	IEnumerator showTipInSec(float sec)
	{
		yield return new WaitForSeconds(sec);
		showNextTip();
	}
	/// <summary>
	/// Resumes time and restarts the countdown, using the cooldown that showNextTip took from the
	/// slide. It hides that slide and resets the music volume.
	/// </summary>
	public void onIngameTipFinished()
	{
		Time.timeScale = 1f;
		isOnCooldown = true;
		showingTip = false;
		if(currentIngameSlide != null)
			currentIngameSlide.gameObject.SetActive(false);
		PlayerCar.instance.sfxManager.transform.parent.GetComponent<BGMPlayer>().resetVolume();
	}

	/// <summary>
	/// With three slides, calls 1 to 3 show indices 0, 1 and 2, and the fourth call saves the flags
	/// and returns. Each shown slide restarts its tween, sets the next cooldown from its
	/// IngameTipNode, and may freeze time. The countdown only resumes through onIngameTipFinished.
	/// </summary>
	public void showNextTip()
	{
		if(ingameTipCursor >= listOfCurrentMission.Length)
		{
			saveTutorialData();
			return;
		}
		listOfCurrentMission[ingameTipCursor].gameObject.SetActive(true);
		listOfCurrentMission[ingameTipCursor].ResetToBeginning();
		listOfCurrentMission[ingameTipCursor].PlayForward();
		tipCooldown = listOfCurrentMission[ingameTipCursor].GetComponent<IngameTipNode>().cooldownTime;
		if(listOfCurrentMission[ingameTipCursor].GetComponent<IngameTipNode>().doFreezeScreen)
			Time.timeScale = 0;
		currentIngameSlide = listOfCurrentMission[ingameTipCursor];
		ingameTipCursor++;
		showingTip = true;
		PlayerCar.instance.sfxManager.muteVolume();
		PlayerCar.instance.sfxManager.transform.parent.GetComponent<BGMPlayer>().muteVolume();
	}

	public void onLeftRgihtScreenTap()
	{
		// Only the first tap schedules a tip; nothing in this class clears screenTapped.
		if(!screenTapped)
		{
			screenTapped = true;
			StartCoroutine(showTipInSec(5f));
		}
	}
	bool screenTapped;

	/// <summary>
	/// Unfreezes time and queues the next sequence slide 5 s later, once scaled time runs again.
	/// </summary>
	public void onIngame1Complete()
	{
		Time.timeScale = 1;
		StartCoroutine(showTipInSec(5f));
		showingTip = false;
		PlayerCar.instance.sfxManager.transform.parent.GetComponent<BGMPlayer>().resetVolume();
	}
	
	public void onIngame2Complete()
	{
		ingameTip[2].SetActive(false);
		Time.timeScale = 1;
		StartCoroutine(showTipInSec(5f));
		showingTip = false;
		PlayerCar.instance.sfxManager.transform.parent.GetComponent<BGMPlayer>().resetVolume();
	}
	
	/// <summary>
	/// timeScale is set after showIngameTip, so the next page stays frozen whatever showIngameTip
	/// chose.
	/// </summary>
	public void onIngame3Complete()
	{
		ingameTip[3].SetActive(false);
		showIngameTip();
		Time.timeScale = 0;
	}

	public void onIngame4Complete()
	{
		ingameTip[4].SetActive(false);
		Time.timeScale = 1;
		StartCoroutine(showTipInSec(2f));
		showingTip = false;
		PlayerCar.instance.sfxManager.transform.parent.GetComponent<BGMPlayer>().resetVolume();
	}

	public void onIngame5Complete()
	{
		ingameTip[5].SetActive(false);
		Time.timeScale = 0;
		showIngameTip();
		showingTip = false;
	}

	public void onIngame6Complete()
	{
		ingameTip[6].SetActive(false);
		Time.timeScale = 1;
		showingTip = false;
		PlayerCar.instance.sfxManager.transform.parent.GetComponent<BGMPlayer>().resetVolume();
	}

	/// <summary>
	/// The shop tip shows once; the flag is saved before the popup appears.
	/// </summary>
	public void onEnterShop()
	{
		tipCursor = 0;
		if(!isShopShown)
		{
			isShopShown = true;
			saveTutorialData();
			shopTip.SetActive(true);
		}
	}

	public UILabel labelReleaseMSG;
	public GameObject releasePopup;

	public void onReleasePopup(string message)
	{
		labelReleaseMSG.text = message;
		// Alpha starts at 0 so the forward tween fades the popup in from invisible.
		releasePopup.GetComponent<UIWidget>().alpha = 0;
		releasePopup.SetActive(true);
		releasePopup.GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Forward;
		releasePopup.GetComponent<UIPlayTween>().Play(true);
	}

	public void onReleasepopExit()
	{
		// The popup is activated before the reverse tween so the tween can run even if the popup
		// was inactive.
		releasePopup.SetActive(true);
		releasePopup.GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Reverse;
		releasePopup.GetComponent<UIPlayTween>().Play(true);

		Debug.Log(LoginMenu.playstoreAddress);

		// Opens the store address held by LoginMenu.
		Application.OpenURL(LoginMenu.playstoreAddress);
	}


	public UILabel errorMsg;
	public void onErrorMessage(string message)
	{
		errorMsg.text = message;

		errorMessagePopup.GetComponent<UIWidget>().alpha = 0;
		errorMessagePopup.SetActive(true);
		errorMessagePopup.GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Forward;
		errorMessagePopup.GetComponent<UIPlayTween>().Play(true);
	}
	public void onErrorMessageExit()
	{
		errorMessagePopup.SetActive(true);
		errorMessagePopup.GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Reverse;
		errorMessagePopup.GetComponent<UIPlayTween>().Play(true);
	}

	public UILabel invitationMsg;
	public void onInvitation(string name)
	{
		invitationMsg.text = "RECEIVED MULTIPLAYER INVITATION\nFROM: "+name;
		
		invitePopup.GetComponent<UIWidget>().alpha = 0;
		invitePopup.SetActive(true);
		invitePopup.GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Forward;
		invitePopup.GetComponent<UIPlayTween>().Play(true);

	}

	public void onInvitationClose()
	{
		invitePopup.SetActive(true);
		invitePopup.GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Reverse;
		invitePopup.GetComponent<UIPlayTween>().Play(true);
	}

	public UILabel userNotfoundLabel;
	public void showUserNotFound(List<string> names)
	{


		// The message starts with fixed indentation, and each name is followed by a space. With an
		// empty list, only the indentation and the sentence remain.
		string msg = "       ";
		foreach(string name in names)
		{
			msg += name +" ";
		}

		msg += "IS NOT ONLINE TO RECEIVE THE INVITE. THESE PLAYERS ARE EITHER OFFLINE OR USER NAME ENTERED WAS INCORRECT";
		userNotfoundLabel.text = msg;

		userNotFoundPopup.GetComponent<UIWidget>().alpha = 0;
		
		userNotFoundPopup.SetActive(true);
		userNotFoundPopup.GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Forward;
		userNotFoundPopup.GetComponent<UIPlayTween>().Play(true);
	}

	public void exitUserNotFound()
	{
		userNotFoundPopup.SetActive(true);
		userNotFoundPopup.GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Reverse;
		userNotFoundPopup.GetComponent<UIPlayTween>().Play(true);
	}

	
	public void onEnterGarage()
	{
		tipCursor = 0;
		if(!isGarageTipShown)
			showGarageTip();
	}

	/// <summary>
	/// Shows at most one tip per entry, in priority order: start, mission, equip, then the garage
	/// intro.
	/// </summary>
	public void onEnterSinglePlayer()
	{
		tipCursor = 0;
		if(!isStartShown)
		{
		showStartTip();
			return;
		}
		if(!isMissionTipShown)
		{
		showMissionTip();
			return;
		}
		if(!isEquipTipShown )
		{
			showEquipTip();
			return;
		}
		// The null check guards the race-count lookup below.
		if(!isGarageTipShown && MissionGrid.list_missionVar != null)
		{
			// The garage intro waits until more than 3 races are completed.
			if(MissionGrid.list_missionVar[MissionGrid.RaceCompleted] > 3)
				showGarageInit();
		}
	}

	public void showSinglePlayerModeTip()
	{
		modeTip.GetComponent<UIWidget>().alpha = 0;
		modeTip.SetActive(true);
		modeTip.GetComponent<TweenAlpha>().PlayForward();
	}

	public void exitSinglePlayerModeTip()
	{
		modeTip.gameObject.SetActive(false);
	}

	

	public void onEnterTechMenu()
	{
	}

	/// <summary>
	/// Hides every page, then shows page tipCursor. Page 0 keeps time running and pages 1 to 6
	/// freeze it. A cursor above 6 leaves all pages hidden but still mutes audio and advances.
	/// </summary>
	public void showIngameTip()
	{
		showingTip = true;
		PlayerCar.instance.sfxManager.muteVolume();
		PlayerCar.instance.sfxManager.transform.parent.GetComponent<BGMPlayer>().muteVolume();
		foreach(GameObject tip in ingameTip)
		{
			tip.SetActive(false);
		}
		if(tipCursor == 0)
		{
			Time.timeScale = 1;
			ingameTip[0].GetComponent<UIWidget>().alpha = 0;
			ingameTip[0].SetActive(true);
			ingameTip[0].GetComponent<TweenAlpha>().PlayForward();
		}
		else if(tipCursor == 1)
		{
			Time.timeScale = 0;

			ingameTip[1].GetComponent<UIWidget>().alpha = 0;
			ingameTip[1].SetActive(true);
			ingameTip[1].GetComponent<TweenAlpha>().PlayForward();
		}
		else if(tipCursor == 2)
		{
			Time.timeScale = 0;
			
			ingameTip[2].GetComponent<UIWidget>().alpha = 0;
			ingameTip[2].SetActive(true);
			ingameTip[2].GetComponent<TweenAlpha>().PlayForward();
		}
		else if(tipCursor == 3)
		{
			Time.timeScale = 0;
			
			ingameTip[3].GetComponent<UIWidget>().alpha = 0;
			ingameTip[3].SetActive(true);
			ingameTip[3].GetComponent<TweenAlpha>().PlayForward();
		}
		else if(tipCursor == 4)
		{
			Time.timeScale = 0;
			
			ingameTip[4].GetComponent<UIWidget>().alpha = 0;
			ingameTip[4].SetActive(true);
			ingameTip[4].GetComponent<TweenAlpha>().PlayForward();
		}
		else if(tipCursor == 5)
		{
			Time.timeScale =0 ;
			
			ingameTip[5].GetComponent<UIWidget>().alpha = 0;
			ingameTip[5].SetActive(true);
			ingameTip[5].GetComponent<TweenAlpha>().PlayForward();
		}
		else if(tipCursor == 6)
		{
			Time.timeScale =0 ;
			
			ingameTip[6].GetComponent<UIWidget>().alpha = 0;
			ingameTip[6].SetActive(true);
			ingameTip[6].GetComponent<TweenAlpha>().PlayForward();
		}

		tipCursor++;
	}

	public void showMultiplayerTip()
	{
		tipCursor = 0;
		
		multiPlayerTip.GetComponent<UIWidget>().alpha = 0;
		multiPlayerTip.SetActive(true);
		multiPlayerTip.GetComponent<TweenAlpha>().PlayForward();
	}

	public void showMultiplayerNoConnect()
	{
		tipCursor = 0;
		
		MISC[0].GetComponent<UIWidget>().alpha = 0;
		MISC[0].SetActive(true);
		MISC[0].GetComponent<TweenAlpha>().PlayForward();
	}
	
	/// <summary>
	/// Step 0 fades the label in with a greeting, step 1 swaps its text, and any later step hides
	/// it and opens startTip2. The flag is saved on the first call.
	/// </summary>
	public void showStartTip()
	{
		if(tipCursor == 0)
		{
			startTip.GetComponent<UILabel>().alpha = 0;
			startTip.SetActive(true);
			startTip.GetComponent<TweenAlpha>().PlayForward();
			startTip.GetComponent<UILabel>().text = "       HI THERE, THIS IS A TUTORIAL DESIGNED\nTO GET YOU STARTED WITH THE GAME.";
			
		}
		else if(tipCursor == 1)
		{
			startTip.SetActive(true);
			startTip.GetComponent<UILabel>().text = "       THIS IS THE SINGLE PLAYER MENU, WE WILL COME BACK AND INTRODUCE\nTHIS MENU LATER, FOR NOW LET'S JUMP IN AND START A RACE.";
		}
		else
		{
			startTip.SetActive(false);
			showStartTip2();
		}
		tipCursor++;
		//save tutorial info since showen, have actually seen it
		if(!isStartShown)
		{
			isStartShown = true;
			saveTutorialData();
		}
	}

	public void showStartTip2()
	{
		startTip2.SetActive(true);

	}

	public void showStartTip3()
	{
		startTip3.SetActive(true);
	}

	/// <summary>
	/// Runs only on the first entry. The cursor is reset so page 0 shows; the click count is not
	/// reset.
	/// </summary>
	public void onEnterTuneMenu()
	{
		if(!isTuneTipShown)
		{
			isTuneTipShown = true;
			saveTutorialData();
			tuneTipCursor = 0;
			showNextTuneTip();
		}
	}

	/// <summary>
	/// Page 0 fades in, pages 1 and 2 appear at once, and any later step shows page 3. The flag is
	/// saved on the first call.
	/// </summary>
	public void showGarageTip()
	{
		foreach(GameObject tip in garageTip)
		{
			tip.SetActive(false);
		}
		if(tipCursor == 0)
		{
			garageTip[0].GetComponent<UILabel>().alpha = 0;
			garageTip[0].SetActive(true);
			garageTip[0].GetComponent<TweenAlpha>().PlayForward();
		}
		else if(tipCursor == 1)
		{
			garageTip[1].SetActive(true);
		}
		else if(tipCursor == 2)
		{
			garageTip[2].SetActive(true);
		}
		else
		{
			garageTip[3].SetActive(true);
		}
		tipCursor++;
		if(!isGarageTipShown)
		{
			isGarageTipShown = true;
			saveTutorialData();
		}
	}

	/// <summary>
	/// tipCursor must stay below equipTip.Length, because it indexes the array directly.
	/// </summary>
	public void showEquipTip()
	{
		foreach(GameObject tip in equipTip)
		{
			tip.SetActive(false);
		}
		equipTip[tipCursor].SetActive(true);
		tipCursor++;
		if(!isEquipTipShown)
		{
			isEquipTipShown = true;
			saveTutorialData();
		}
	}

	public void showMissionTip()
	{
		missionTip.GetComponent<UILabel>().alpha = 0;
		missionTip.SetActive(true);
		missionTip.GetComponent<TweenAlpha>().PlayForward();
		if(!isMissionTipShown)
		{
			isMissionTipShown = true;
			saveTutorialData();
		}
	}

	/// <summary>
	/// Hides the menu tips and every garage and MISC entry; in-race pages and tune pages are left
	/// as they are.
	/// </summary>
	public void onCloseBtn()
	{
		foreach(GameObject tip in garageTip)
		{
			tip.SetActive(false);
		}
		foreach(GameObject tip in MISC)
		{
			tip.SetActive(false);
		}
		
		modeTip.SetActive(false);
		equipTip0.SetActive(false);
		equipTip1.SetActive(false);
		equipTip2.SetActive(false);
		startTip.SetActive(false);
		startTip2.SetActive(false);
		startTip3.SetActive(false);
		missionTip.SetActive(false);
		shopTip.SetActive(false);
		multiPlayerTip.SetActive(false);
	}


	/// <summary>
	/// The order of the Add calls is the save format that reloadStateFromSave reads back by index.
	/// </summary>
	void saveTutorialData()
	{
		List<bool> saveData = new List<bool>();

		saveData.Add(isGarageTipShown);
		saveData.Add(isEquipTipShown);
		saveData.Add(isMissionTipShown);
		saveData.Add(isStartShown);
		saveData.Add(isInRaceShown0);
		saveData.Add(isInRaceShown1);
		saveData.Add(isInRaceShown2);
		saveData.Add(isInRaceShown3);
		saveData.Add(isInRaceShown4);
		saveData.Add(isShopShown);
		saveData.Add(isTuneTipShown);

		SaveDataManager.saveTipData(saveData);
	}


	//to make sure user has seen the tutorial before admitting to cooperative mode
	public bool isReadyForMultiplayer()
	{
		return isStartShown;
	}


	public void showGarageInit()
	{
		garageTipInit.SetActive(true);
	}

	public void ExitGarageInit()
	{
		garageTipInit.SetActive(false);
	}
}
