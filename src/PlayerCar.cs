/*
 * Runs the local player's car in a Unity race: each frame it gains speed through a static gear
 * table, moves forward and sideways through the turn and raycast helpers, and then updates the
 * camera. Hit handlers check, in a fixed order, turbo on car 3, invincibility or charge, and then
 * the shield before cutting HP. Some hits also launch the car into physics-driven flight, which
 * FixedUpdate ends by resetting it. Button handlers fire weapons and power-ups and, in a Photon
 * session, repeat them to other clients by RPC.
 */
using UnityEngine;
using System.Collections;
using System;

public class PlayerCar : MonoBehaviour {

	/// <summary>
	/// One row of the gear table: accelerate adds acceKM to speed per second in this gear, shifts
	/// up once speed reaches maxKM, and divides mph by speedPerKRPM to get Rev.
	/// </summary>
	[Serializable]public struct Gear{
		public float minKM;
		public float maxKM;
		public float acceKM;
		public float acceMile;
		public float speedPerKRPM;

		public Gear(float mink,float maxk,float acceK,float AcceMi,float speedPerKPR){
			minKM=mink;
			maxKM=maxk;
			acceKM=acceK;
			acceMile=AcceMi;
			speedPerKRPM=speedPerKPR;
		}
	}

	public Transform shadow;
	public DamageRecord damageRecord;
	/// <summary>
	/// Forward speed in world units per second; Update moves the car 0.9 of it per second, and
	/// accelerate converts it to mph as metres per second.
	/// </summary>
	private float currentSpeed;
	public static float globalSpeed;
	public float tailStartSpeed;
	/// <summary>
	/// Set by ListenToNukeDodge; the next landmine absorbed without damage adds one to nukeDodged,
	/// and any landmine hit clears it.
	/// </summary>
	private bool flg_ListenNukDodge = false;
	public static PlayerCar instance;
	private float horizontalSpeed=0;

	private CarCamera cam;
	public GameObject carEffect;
	public PauseMenuButton pauseMenu;

	//texts
	public UILabel nitroLabel;
	public UILabel followLabel;
	public UILabel turboLabel;

	public NameTag nameTag;

	private const float maxFollowSpeed=2;

	public GameObject BackGun;
	public GameObject MainGun;

	public PlayerSoundManager sfxManager;
	public Transform[] mainGunMuzzle;
	public Transform[] backGunMuzzle;
	private Transform mShellTran;
	public ParticleSystem[] ShellMainGun;
	public ParticleSystem[] ShellBackGun;
	private bool isTurning;
	private float destination;
	private int direction;
	private BetterList<int> turnQue;
	/// <summary>
	/// Index into CarInfo.gearList; set back to 0 on landing and re-derived from speed whenever
	/// speed is set or cut.
	/// </summary>
	private int gear;
	private Vector3 newPos;

	public Animator anim;
	/// <summary>
	/// Hashed once so animator calls can pass an int instead of rehashing the parameter name.
	/// </summary>
	private int ID_CAR_DIRECTION = Animator.StringToHash("direction");


	public AnimationCurve npcSpeedCurve;
	public AnimationCurve turnCurve;

	private PlayerRayCaster raycaster;

	public GameObject hitSpark;

	public bool isWrecked;
	private float carY=0.35f;

	private float[] list_gearTopSpeed = new float[]{33.333f,44.444f,58.333f,72.222f,200};
	private float[] list_gearAcce = new float[]{9.1666f,4.0f,1.5f,0.8f,0.4f};

	public bool isIgnoreCountdown;

	/// <summary>
	/// Set to 100 (200 on car 5) by onShieldButtonClick; damageShield turns the shield off once
	/// this reaches 0 or less.
	/// </summary>
	private int shieldHP = 0;
	public ParticleSystem spikeActiveParticle;
	private DamageManager dmgManager;

	private PlayerTurnV2 scrTurn;


	public bool sendPos = false;

	private bool flg_isGrounded=true;
	public bool startGeenrateNpc=true;

	public bool isFiringVolcan=false;
	public bool isMultiplayer;


	public Transform CenterPoint;
	public Transform FrontPoint;

	public float variZpos=201;


	public float milePerHour;
	public float Rev;


	public bool isReadyToPlay=false;

	/// <summary>
	/// Counts up from 0 after a spike hit; FixedUpdate clears the flat tire once it reaches 5
	/// seconds.
	/// </summary>
	private float tireInflateCooldown=0;

	private int maxbCount = 1;
	private int bCount = 0;

	public bool isLeading;

	public OpponentCar opponentAhead;
	public GameObject opponentBehind;

	public bool isMoving = true;


	/// <summary>
	/// Seconds left before an airborne car is put back on the road; sendFlying sets it to 3.
	/// </summary>
	private float flyingCooldown=0;
	public static float xPos;


	public float speedBoost=1;
	public float turboSpeed=15;
	public float followBoost=1;

	public static float zPos;

	public float lockedSpeed = 0;
	public bool isLockSpeed = false;
	private bool isExecutingD3;

	public Nitrogen_scr mNitro;
	private bool isTurbo = false;
	/// <summary>
	/// Number of pending turbo-off coroutines; turbo ends only when the last one finishes.
	/// </summary>
	private int turboTimers;
	private bool isTailgating = false;


	private RigidbodyConstraints constrain_default;
	private int deltaPosDuringExplosion=0;

	public Transform rayOrigin;

	private bool isFlatTire = false;
	public GameObject repairAffect;
	public GameObject shockAffect;
	public RocketLauncher rocketLauncher;

	private bool isShielded = false;
	private ParticleController fXController;

	private GameObject model;

	/// <summary>
	/// Each grounded solo gun hit takes 5, so from 10 the second hit launches the car; sendFlying
	/// refills it to 10.
	/// </summary>
	private int stunMeter=10;


	/// <summary>
	/// While charging, chargeBoost is added to speed per second until chargeDurationCountDown,
	/// which FixedUpdate lowers, reaches zero.
	/// </summary>
	private float chargeBoost=0;
	private bool isChargingForward = false;
	private float chargeDurationCountDown =0;

	/// <summary>
	/// Indexed by CarInfo.selectedCar in loadPlayerModel, so the selected car must be 0 to 13.
	/// </summary>
	private string[] playerCarAddress = {"_player_cars/car_01_animated",
									    "_player_cars/car_02_animated",
										"_player_cars/car_03_animated",
										"_player_cars/car_04_animated",
										"_player_cars/car_05_animated",
										"_player_cars/car_06_animated",
										"_player_cars/car_07_animated",
										"_player_cars/car_08_animated",
										"_player_cars/car_09_animated",
										"_player_cars/car_10_animated",
										"_player_cars/car_11_animated",
										"_player_cars/car_12_animated",
										"_player_cars/car_13_animated",
										"_player_cars/car_14_animated"
									};

	/// <summary>
	/// Seconds of invincibility left; any positive value counts as invincible, and FixedUpdate
	/// keeps lowering it with no floor.
	/// </summary>
	private float invinceableCoolDown = 0;
	// Use this for initialization
	void Awake () {

		// A car owned by another client disables this script before instance is set, so only the
		// local car drives, takes hits and becomes PlayerCar.instance.
		if(GetComponent<PhotonView>() != null)
			if(!GetComponent<PhotonView>().isMine)
			{
				enabled = false;
				return;
			}

		// Scene objects are found by exact name; if one is missing, the GetComponent call throws
		// here.
		cam = GameObject.Find("_Main Camera").GetComponent<CarCamera>();
		mNitro =  GameObject.Find("NitroBar").GetComponent<Nitrogen_scr>();

		// Hands this car's turn component to the input sensor so that player input steers it.
		GameObject.Find ("_InputSensor").GetComponent<InputV3> ().playerTurn =GetComponent<PlayerTurnV2> ();

		// Loads missions when the static list is still null, because onTurboButtonClick writes
		// into that list.
		if (MissionGrid.list_missionVar==null)
		{
			SaveDataManager.loadMissions ();
		}

		instance = this;
		scrTurn = GetComponent<PlayerTurnV2> ();
		sfxManager = GameObject.Find ("miscSound").GetComponent<PlayerSoundManager> ();
	}

	void Start(){
		damageRecord = new DamageRecord ();
		// Skipping the countdown makes the car ready at once and starts it at speed 20 rather than
		// 0.
		if(isIgnoreCountdown)
		{
			isReadyToPlay =  true;

			if(startGeenrateNpc)
				CarGenerator.instance.generate =  true;

			currentSpeed = 20;
		}

		turnQue = new BetterList<int> ();

		mShellTran = transform.parent;

		raycaster = GetComponent<PlayerRayCaster> ();

		// The gear table is static, so it is built once and shared by every later car.
		if(CarInfo.gearList == null)
			setGearInfo ();

		// The model must exist before damage or shield hits, because it supplies dmgManager and
		// the bones that the guns, launcher and shadow hang from.
		loadPlayerModel (CarInfo.selectedCar);

		if(RaceInfo.tech[0] == 2 || RaceInfo.tech[1] == 2 || RaceInfo.tech[2]==2 && CarInfo.selectedCar == 12)
			rocketLauncher.gameObject.SetActive(true);
		else rocketLauncher.gameObject.SetActive(false);

		if(RaceInfo.tech[0] == 4 || RaceInfo.tech[1] == 4 || RaceInfo.tech[2]==4 && CarInfo.selectedCar == 12)
			MainGun.SetActive(true);
		else MainGun.SetActive(false);

		if(RaceInfo.tech[0] == 5 || RaceInfo.tech[1] == 5|| RaceInfo.tech[2]==5 && CarInfo.selectedCar == 12)
			backGunMuzzle[0].transform.parent.parent.gameObject.SetActive(true);
		else backGunMuzzle[0].transform.parent.parent.gameObject.SetActive(false);



		// In single player a car that is not yet ready starts the countdown; Update does nothing
		// until isReadyToPlay turns true.
		if(!isMultiplayer)
		{
			if(!isReadyToPlay)
			{
				Countdown.instance.startCountdown ();

				if(startGeenrateNpc)
					CarGenerator.instance.generate = true ;
			}
		}

		CarGenerator.instance.playerTurn = GetComponent<PlayerTurnV2> ();

		// The object takes the username; the rocket RPC sends this name to identify its target on
		// other clients.
		gameObject.name = UserInfo.username;

		// added 1-14-2016, synchronize all player gameObject status
		if(PhotonNetwork.connected)
		{
			// Writing the flag into the table and passing the table back to SetCustomProperties
			// sends it to the other clients.
			PhotonNetwork.player.customProperties [PhotonMain.KeyIsCarSpawned] = true;
			PhotonNetwork.player.SetCustomProperties (PhotonNetwork.player.customProperties);
		}
	}

	// Update is called once per frame
	void Update () {

		if(!isReadyToPlay)
			return;

		if(Input.GetKeyDown(KeyCode.B))
		{
			CarHP.instance.decreaseHP(50);
		}

			
		float tempX = transform.position.x;

		// On the ground the car is moved by setting its transform directly; in the air the
		// rigidbody moves it, and only the shadow is updated here.
		if(flg_isGrounded)
		{
			accelerate ();

			float z = 0 ;
			// For example, at speed 20 with a 0.02 s frame the step is 20 × 0.02 × 0.9 = 0.36
			// units.
			float forwardStep = Time.deltaTime * currentSpeed*0.9f ;

			// check for obstacle
			raycaster.checkForObstacle(forwardStep);

			// The returned value is used directly as the new x position, and y is pinned to 0.
			float turnForce = scrTurn.executeTurn(true);
			z = transform.position.z+forwardStep;

			if(isMoving)
				transform.position = new Vector3( turnForce , 0 , z );
			else
				transform.position = new Vector3( turnForce , 0 , transform.position.z );
			shadow.localRotation = Quaternion.Euler(0,0,0);
		}
		else 
		{
			// The shadow stays near the ground under the car while it flies.
			shadow.position = new Vector3 (transform.position.x + 0.12f, 0.1f, transform.position.z);
			shadow.rotation = Quaternion.Euler(-90,transform.rotation.eulerAngles.y,0);
			// Alpha falls with height: 1 at y = 0, 0.5 at y = 5 and 0 at y = 10.
			float transparency = (-0.1f * transform.position.y)+1;
			shadow.renderer.material.SetColor("_Color",new Color(1,1,1,transparency));
		}


		// debug
		RaceInfo.playerPos = transform.position.z;


		// Publishes the static position after this frame's move, and the camera then follows that
		// same position.
		logVariables ();
		if(cam)
			cam.onUpdate ();
		
	}



	void FixedUpdate(){
		// Once three seconds of flight have passed, the car is put back on the road, unless it is
		// wrecked.
		if(!flg_isGrounded)
		{
			flyingCooldown-=Time.deltaTime;
			if(flyingCooldown <= 0)
				resetPlayerPosition(transform.position);
		}


		invinceableCoolDown -= Time.deltaTime;

		if(tireInflateCooldown < 5)
		{
			tireInflateCooldown += Time.deltaTime;
		}
		else isFlatTire = false;

		// Recomputed every physics step, so vulcan hits see the current leading state.
		isLeading = isPlayerLeading();

		// countdown charge weapon
		chargeDurationCountDown -= Time.deltaTime;
		if (chargeDurationCountDown <= 0){
			chargeBoost = 0;
			isChargingForward = false;
		}
	}
	/// <summary>
	/// Single player always counts as leading. In multiplayer the car leads if its z is not behind
	/// any opponent's last synced z, so ties and an empty opponent list count as leading.
	/// </summary>
	private bool isPlayerLeading(){

		if(!isMultiplayer)
			return true;

		if(!isReadyToPlay)
			return false;

		foreach(OpponentCar car in PhotonMain.instance.list_opponentCar)
		{
			Vector3 pos = transform.position;

			if(pos.z < car.updatedPos.z)
				return false;
		}
		return true;
	}

	public float getSpeed(){
		return currentSpeed;
	}
	private void logVariables(){
		xPos = transform.position.x;
		zPos = transform.position.z;
	}

	// accelerator
	public int getGear(){
		return gear;
	}

	void jumpToGear(int g){
		gear=g;
	}
		
	void accelerate(){
		
		// A locked speed skips acceleration, gear shifts and the top-speed record, but mph and Rev
		// still follow the current gear.
		if(isLockSpeed)
		{
			currentSpeed = lockedSpeed;
			// Converts metres per second to km/h and then to mph: 20 × 3.6 = 72 km/h ≈ 44.7 mph,
			// which gives Rev ≈ 10.2 in gear 0.
			milePerHour = currentSpeed*3.6f*0.621371f;
			Rev = milePerHour/CarInfo.gearList[gear].speedPerKRPM;
			return;
		}

		if(!isMoving)
		{
			currentSpeed = 0 ;
			return;
		}


		int topSpeed = 999 ;

		// The clamp runs before this frame's gain, so speed can finish a frame just over 40 and is
		// clamped again on the next one.
		if(isFlatTire)
		{
			topSpeed =  40;
			if(currentSpeed > topSpeed)
				currentSpeed = topSpeed;
		}
		
		// Nitro multiplies gear acceleration by 4 on car 0, 3 on car 10 and 2 on every other car.
		if(mNitro.isSpeedBoost())
		{
			if(CarInfo.selectedCar == 0)
				speedBoost=4;
			else if(CarInfo.selectedCar == 10)
				speedBoost=3;
			else speedBoost=2;
		}
		else speedBoost=1;

		// Invincibility adds one extra unit of speed per second.
		float invincibleBoost = (isInvinceable())? Time.deltaTime: 0;

		// Turbo replaces the gear rate with a flat turboSpeed per second and ignores nitro and
		// follow boost. Without turbo, gear 0 (11.7756) with car 0's nitro gives about 47.1 per
		// second, or +0.94 in a 0.02 s frame.
		if(isTurbo)
			currentSpeed += Time.deltaTime * turboSpeed + chargeBoost * Time.deltaTime + invincibleBoost;
		else currentSpeed += Time.deltaTime *CarInfo.gearList[gear].acceKM*speedBoost * followBoost + chargeBoost * Time.deltaTime + invincibleBoost ;

		// Shifts up at most one gear per frame; reaching 16.09 in gear 0 moves the car to gear 1.
		if(currentSpeed>=CarInfo.gearList[gear].maxKM)
			gear++;

		globalSpeed = currentSpeed;

		if(currentSpeed > CarInfo.maxSpeedAchieved)
			CarInfo.maxSpeedAchieved = currentSpeed;

		milePerHour = currentSpeed*3.6f*0.621371f;
		Rev = milePerHour/CarInfo.gearList[gear].speedPerKRPM;

	}

	void changeGear(int s){
		if(s==1)
			gear+=1;
	}

	/// <summary>
	/// Picks the lowest gear whose maxKM is above the current speed: 60 passes 16.09, 30.846,
	/// 43.363 and 53.645 and stops at index 4 (68.844). If no gear qualifies, gear stays unchanged.
	/// </summary>
	void resetGear(){

		for(int i =0; i < CarInfo.gearList.size; i++)
		{
			if(currentSpeed < CarInfo.gearList[i].maxKM)
			{
				gear=i;
				return;
			}
		}
	}

	/// <summary>
	/// Car 3 in turbo, invincibility, charge and shield all cancel the loss; otherwise the gear is
	/// re-derived in the same way as resetGear.
	/// </summary>
	public void deductSpeed(float deduction){

		if(CarInfo.selectedCar == 3)
			if(isTurbo)
				return;
		

		if(isInvinceable() || isChargeBoosted() || isShielded)
		{
			return;
		}
		else currentSpeed -= deduction;


		for( int i=0 ; i<CarInfo.gearList.size ; i++)
		{
			if(currentSpeed < CarInfo.gearList[i].maxKM)
			{
				jumpToGear(i);
				return;
			}
		}
	}

	/// <summary>
	/// For example, setSpeed(20) selects gear 1, because 20 is at or above 16.09 but below 30.846.
	/// </summary>
	public void setSpeed(float s){
		
		currentSpeed = s;
		
		for( int i=0 ; i<CarInfo.gearList.size ; i++)
		{
			if(currentSpeed < CarInfo.gearList[i].maxKM)
			{
				jumpToGear(i);
				return;
			}
		}
	}

	public void onLandmine(){

		// Turbo on car 3 and invincibility or charge each absorb the mine, count a dodge if one
		// was armed, and play only the shield-hit effect.
		if(CarInfo.selectedCar == 3)
			if(isTurbo)
			{
				if(flg_ListenNukDodge)
				{
					flg_ListenNukDodge = false;
					StageMaster.current.nukeDodged++;
				}
				damageShield(0);
				return;
			}
		
		if(isInvinceable() || isChargeBoosted())
		{
			if(flg_ListenNukDodge)
			{
				flg_ListenNukDodge = false;
				StageMaster.current.nukeDodged++;
			}

			damageShield(0);
			return;
		}
		// A shield takes 50 and does not count as a dodge.
		if(isShielded)
		{
			damageShield(50);
			flg_ListenNukDodge = false;
			return;
		}
		// Car 8 has a 60% chance of taking only 13 × npcDamageMultiplier and staying on the
		// ground; otherwise it falls through to the full hit.
		if(CarInfo.selectedCar == 8)
		{
			flg_ListenNukDodge = false;
			damageShield(0);
			if(UnityEngine.Random.value < 0.6f)
			{
				CarHP.instance.decreaseHP(13 * StageMaster.current.npcDamageMultiplier);
				return;
			}
		}

		flg_ListenNukDodge = false;
		CarHP.instance.decreaseHP(25 * StageMaster.current.npcDamageMultiplier);
		sendFlying();
	}

	/// <summary>
	/// Removes all constraints so physics takes over, gives a random integer sideways velocity from
	/// -5 to 4 and three quarters of the current speed forward, then zeroes speed so the car starts
	/// again from rest after landing.
	/// </summary>
	public void sendFlying(){
		flyingCooldown = 3;
		stunMeter = 10;

		flg_isGrounded = false;
		isFlatTire = false;

		rigidbody.constraints = RigidbodyConstraints.None;
		rigidbody.velocity = new Vector3(UnityEngine.Random.Range(-5,5),0,currentSpeed*0.75f);
		currentSpeed = 0; 
		rigidbody.AddExplosionForce(20000,new Vector3(transform.position.x - 0.2f ,0,transform.position.z - 0.5f),500);

		if(GetComponent<PhotonView>() != null)
			GetComponent<PhotonView>().RPC("onSendFlying",PhotonTargets.All , getSpeed());
	}

	public bool isGrounded(){
		return flg_isGrounded;
	}

 	private IEnumerator checkMovementStop( float time){
		yield return new WaitForSeconds(time);
		int currentPos  = (int) transform.position.z;

		if(deltaPosDuringExplosion != currentPos)
		{
			deltaPosDuringExplosion = currentPos;
			StartCoroutine(checkMovementStop(0.5f));
		}
		else
		{
			resetPlayerPosition(transform.position);
		}
	}
	/// <summary>
	/// A wrecked car is left loose; once revive clears the flag, the next FixedUpdate lands it.
	/// Landing freezes the rigidbody, because grounded movement is done through the transform.
	/// </summary>
	void resetPlayerPosition(Vector3 pos){
		if(isWrecked)
			return;

		shadow.localPosition =  new Vector3 (0.12f, 0.1f, 0);
		shadow.renderer.material.SetColor("_Color",new Color(1,1,1,1));
		scrTurn.resetTurn (destination);
		transform.position = new Vector3(destination,0,pos.z);
		transform.rotation = Quaternion.identity;
		currentSpeed = 0;
		gear = 0;
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;

		flg_isGrounded = true;
	}

	/// <summary>
	/// Seven gears; the last one's maxKM of 500 stops upshifts. In top gear, 100 mph gives Rev =
	/// 100 / 27.143 ≈ 3.7.
	/// </summary>
	public void setGearInfo(){

		CarInfo.gearList = new BetterList<Gear> ();


		CarInfo.gearList.Add (new Gear (0,	16.09f,	11.7756f,	0,	4.375f));
		CarInfo.gearList.Add (new Gear (0,	30.846f,10.7943f,	0,	8.25f));
		CarInfo.gearList.Add (new Gear (0,	43.363f,7.663f,		0,	11.625f));
		CarInfo.gearList.Add (new Gear (0,	53.645f,5.608f,	0,	14.875f));
		CarInfo.gearList.Add (new Gear (0,	68.844f,3.562f,	0,	18.625f));
		CarInfo.gearList.Add (new Gear (0,	83.596f,2.293f,	0,	22.857f));
		CarInfo.gearList.Add (new Gear (0,500.000f,0.745f,	0,	27.143f));

	}

	public  void onSpikes(){
		if(isInvinceable() || isChargeBoosted())
		{
			damageShield(0);
			return;
		}
		// Car 2 loses 15 HP (or 20 shield) but never gets a flat tire. Car 3 in turbo is unharmed.
		if(CarInfo.selectedCar == 2)
		{
			if(isShielded)
			{
				damageShield(20);
				return;
			}
			CarHP.instance.decreaseHP(15);
		}
		else if(CarInfo.selectedCar == 3 && isTurbo)
		{
			damageShield(0);
		}
		else
		{
			if(isShielded)
			{
				damageShield(30);
				return;
			}
			// Other cars are capped at 60, so 75 drops to 60 and resetGear picks gear 4. They also
			// lose 30 HP and run on a flat tire for 5 seconds.
			if(currentSpeed >60)
			{
				currentSpeed = 60;
				resetGear ();
			}

			sfxManager.playSpikeActive ();
			// Stopping before Play restarts the particle effect from the beginning even if it is
			// still playing.
			spikeActiveParticle.Stop ();
			spikeActiveParticle.Play ();
			CarHP.instance.decreaseHP(30);
			isFlatTire = true;
			tireInflateCooldown = 0;
		}
	}

	public bool getTireState()
	{
		return isFlatTire;
	}

	/// <summary>
	/// Clears the flat tire and restores HP through resetHP, then tells every client, this one
	/// included, to show the repair.
	/// </summary>
	public void onRepairButtonClick()
	{
		isFlatTire = false;
		CarHP.instance.resetHP();
		repairAffect.SetActive(true);
		repairAffect.GetComponent<ParticleSystem> ().Stop ();
		repairAffect.GetComponent<ParticleSystem> ().Play ();

		// tell other player
		if(StageMaster.current.isMultiplayer || (PhotonMain.instance != null && PhotonMain.instance.gameObject.activeSelf))
			GetComponent<PhotonView>().RPC("onRepair",PhotonTargets.All ,null);

		sfxManager.playRepairSFX ();

	}

	/// <summary>
	/// A repair from another player restores only 30 HP and sends no RPC.
	/// </summary>
	public void onFriendRepair(){
		isFlatTire = false;
		CarHP.instance.restoreHp(30f);
		repairAffect.SetActive(true);
		repairAffect.GetComponent<ParticleSystem> ().Stop ();
		repairAffect.GetComponent<ParticleSystem> ().Play ();

		sfxManager.playRepairSFX ();
	}

	public void onShockButtonClick()
	{
		shockAffect.SetActive(true);
		shockAffect.GetComponent<ParticleSystem> ().Stop ();
		shockAffect.GetComponent<ParticleSystem> ().Play ();

		F3DPool.instance.SpawnAudio (F3DPool.instance.audioPoolItems[55], transform.position , transform ).Play ();

		bool flg_hitCar = false;
		
		// Hits everything within 24 units. Tagged cars use Car.hitByShockWave, or get a
		// sentFlyingAgain message with this car's speed; police are wrecked, and helicopters
		// tagged Enemy take a hit.
		Collider[] hitColliders = Physics.OverlapSphere (transform.position, 24f);

		foreach(var hit in hitColliders)
		{
			if(hit.collider.gameObject.tag.Equals("car"))
			{
				print("sphere hitcar");
				Car hitted = hit.collider.transform.parent.GetComponent<Car>();

				if(hitted != null)
				{
					hitted.hitByShockWave();
				}
				else hit.collider.transform.parent.gameObject.SendMessage("sentFlyingAgain",currentSpeed);


			}

			if(hit.collider.gameObject.tag.Equals("police"))
			{
				// flag
				Debug.Log("hit police");
				flg_hitCar = true;

				PoliceCarV2 police= hit.collider.transform.parent.GetComponent<PoliceCarV2>();
				if(police != null)
					police.onWreck();
			}

			if(hit.collider.gameObject.tag.Equals("Enemy"))
			{

				Debug.Log("hit heli");

				Helicopter helicopter = hit.collider.transform.GetComponent<Helicopter>();
				if(helicopter != null)
					helicopter.getHit();
			}
		}
		// The effects were already applied here, so the RPC goes to the other clients only.
		if(StageMaster.current.isMultiplayer || (PhotonMain.instance != null && PhotonMain.instance.gameObject.activeSelf))
			GetComponent<PhotonView>().RPC("onShock",PhotonTargets.Others ,null);

	}

	public void onTurboButtonClick()
	{
		// The turbo mission counter goes up for every turbo use.
		MissionGrid.list_missionVar[MissionGrid.TurboUsed]++;

		isTurbo = true;

		// Turbo lasts 7 seconds from the last use: each use starts a timer, and only the last one
		// to end turns turbo off.
		turboTimers++;
		StartCoroutine(deativateTurboInSec(7));

	}

	/// <summary>
	/// For example, uses at t = 0 and t = 4 end at 7 and 11; the first takes the count to 1, and
	/// the second takes it to 0, turning turbo off at t = 11.
	/// </summary>
	public IEnumerator deativateTurboInSec(float time){
		yield return new WaitForSeconds(time);
		if(--turboTimers == 0)
			isTurbo = false;
	}

	public ParticleController getFXController(){
		return fXController;
	}

	public bool getTurbo(){
		return isTurbo ;
	}

	public void onRocketButtonClick()
	{
		// Ends up with the active police car farthest ahead, because it keeps the largest z that
		// is past the player.
		PoliceCarV2 toPolice_p= null;
		foreach(PoliceCarV2 police_c in CarGenerator.instance.listPoliceCar)
		{
			if(police_c.gameObject.activeSelf)
			{
				if(police_c.transform.position.z > transform.position.z)
				{
					if(toPolice_p == null)
					{
						toPolice_p = police_c;
					}
					else
					{
						if(police_c.transform.position.z > toPolice_p.transform.position.z)
						{
							toPolice_p = police_c;
						}
					}

				}
			}

		}

		// added 28-12-2015 to add multiplayer
		if(StageMaster.current.isMultiplayer || (PhotonMain.instance != null && PhotonMain.instance.gameObject.activeSelf))
		{
			RocketLauncher.ownerOfLastRocket = gameObject;

			if(Helicopter.instance.gameObject.activeSelf
				&& Helicopter.instance.transform.position.z>  transform.position.z + 5 )
			{
				RocketLauncher.targetTag = "Enemy";
				RocketLauncher.targetPlayer = null;
			}
			else 

			{
				Transform nearestCarAhead = getNearestCarAhead();

				if(nearestCarAhead != null && StageMaster.current.isShootingPlayer)
				{
					RocketLauncher.targetPlayer = nearestCarAhead.gameObject;
					RocketLauncher.targetTag = "Player";
				}else if(toPolice_p != null)
				{
					RocketLauncher.targetTag = "police";
					RocketLauncher.targetPlayer = null;
				}
				else 
				{
					RocketLauncher.targetTag = "car";
					RocketLauncher.targetPlayer = null;
				}
			}

			RocketLauncher.ownerOfLastRocket = gameObject;

			rocketLauncher.launch();

			// The tag and the target's name go out so each client can aim its copy of the rocket.
			string playerName = (RocketLauncher.targetPlayer == null)?string.Empty: RocketLauncher.targetPlayer.gameObject.name;

			string[] parameters = {RocketLauncher.targetTag , playerName };
				
			GetComponent<PhotonView>().RPC("onRocket",PhotonTargets.All , parameters);

		}else 
		{
			if(Helicopter.instance.gameObject.activeSelf
				&& Helicopter.instance.transform.position.z>  transform.position.z + 5 )
			{
				RocketLauncher.targetTag = "Enemy";
				RocketLauncher.targetPlayer = null;
			}
			else if(toPolice_p != null)
			{
				RocketLauncher.targetTag = "police";
				RocketLauncher.targetPlayer = null;
			}
			else 
			{
				RocketLauncher.targetTag = "car";
				RocketLauncher.targetPlayer = null;
			}
			RocketLauncher.ownerOfLastRocket = gameObject;
			rocketLauncher.launch();
		}
	}

	/// <summary>
	/// Returns the player transform with the smallest z that is still ahead, skipping this car and
	/// null entries, or null when no one is ahead.
	/// </summary>
	private Transform getNearestCarAhead(){

		Transform carAhead = null ;
		foreach(Transform trans in PhotonMain.instance.list_PTransform)
		{
			if(transform != trans && trans != null)
			{
				if(transform.position.z < trans.position.z)
				{
					if(carAhead == null)
						carAhead = trans;
					else 
						if(carAhead.position.z>trans.position.z)
							carAhead = trans;
				}
			}
		}

		return carAhead;
	}

	public void onShieldButtonClick()
	{
		isShielded = true;
		shieldHP = 100;

		if(CarInfo.selectedCar == 5)
			shieldHP = 200;

		F3DPool.instance.SpawnAudio (F3DPool.instance.audioPoolItems[52], transform.position , transform ).Play ();
	}

	public bool getShield()
	{
		return isShielded;
	}

	/// <summary>
	/// Also used with 0 to play hit feedback when the damage is ignored. At 0 or less the shield
	/// turns off, and the break sound plays if the pool returns a source.
	/// </summary>
	public void damageShield(int damage)
	{
		shieldHP-= damage;

		dmgManager.playShieldHit();

		if(shieldHP <= 0)
		{
			isShielded = false;
			AudioSource aud = F3DPool.instance.SpawnAudio (F3DPool.instance.audioPoolItems[54], transform.position , transform );
			if(aud!=null)
			aud.Play ();
		}
	}

	public void onMainGun()
	{
		SaveDataManager.saveInventory();

		// The turret is switched to this car's muzzles only when another socket is active, which
		// restarts the muzzle index at 0.
		if(F3DFXController.instance.TurretSocket != mainGunMuzzle)
		{
			F3DFXController.instance.TurretSocket = mainGunMuzzle;
			F3DFXController.instance.ShellParticles = ShellMainGun;
			F3DFXController.instance.curSocket = 0;
		}

		F3DFXController.instance.setWeapon (F3DFXType.SoloGun);
		F3DFXController.instance.Fire ();

		if(StageMaster.current.isMultiplayer || (PhotonMain.instance != null && PhotonMain.instance.gameObject.activeSelf))
			GetComponent<PhotonView>().RPC("onMainGun",PhotonTargets.All ,null);
	}

	public void onBackGun()
	{
		if(F3DFXController.instance.TurretSocket != backGunMuzzle)
		{
			F3DFXController.instance.TurretSocket = backGunMuzzle;
			F3DFXController.instance.ShellParticles = ShellBackGun;
			F3DFXController.instance.curSocket = 0;
		}

		F3DFXController.instance.setWeapon (F3DFXType.Vulcan);
		F3DFXController.instance.Fire ();

		if(StageMaster.current.isMultiplayer || (PhotonMain.instance != null && PhotonMain.instance.gameObject.activeSelf))
			GetComponent<PhotonView>().RPC("onBackGun",PhotonTargets.All ,null);
	}

	public void loadPlayerModel(int car){
		// The model becomes a child of this car.
		model= Instantiate(Resources.Load(playerCarAddress[car])
								, transform.position
								, Quaternion.identity) as GameObject;
		model.transform.parent = transform;
		anim = model.GetComponent<Animator> ();
		dmgManager = model.GetComponent<DamageManager> ();
		Vector3 effectPos = new Vector3(transform.position.x,
										transform.position.y+0.7502167f,
										transform.position.z+0.08813105f);

		GameObject fx = Instantiate(carEffect, effectPos, Quaternion.identity) as GameObject;
		// The effect is attached under bone_main, which is searched for at any depth.
		fx.transform.parent = findChildWithName(model.transform , "bone_main").transform;
		fXController = fx.GetComponent<ParticleController> ();
		fXController.isPlayerCar = true;

		dmgManager.shieldFlash = fXController.shieldHit;

		Transform parentBone = null;
		// bone_base is looked for only among the model's direct children; if it is absent, the
		// guns, launcher and shadow keep their parents.
		for(int i =0; i < model.transform.childCount; i++)
			if(model.transform.GetChild(i).name.Equals("bone_base"))
				parentBone = model.transform.GetChild(i);



		if(parentBone!= null)
		{
			BackGun.transform.parent = parentBone;
			MainGun.transform.parent = parentBone;
			rocketLauncher.transform.parent = parentBone;
			shadow.transform.parent = parentBone;
		}
	}


	/// <summary>
	/// Depth-first search: each child is compared before its own subtree is searched, and the first
	/// match wins. Returns null when the name is not found.
	/// </summary>
	public static Transform findChildWithName(Transform tran, string name) 
	{
		for(int i =0 ; i<tran.childCount ; i++)
		{
			if(tran.GetChild(i).name.Equals(name))
			{
				return tran.GetChild(i);
			}
			else 
			{
				Transform found = findChildWithName(tran.GetChild(i), name);
				if(found != null)
					return found;
			}
		}
		return null;
	}





	/// <summary>
	/// Launches the car only if it is on the ground, then marks it wrecked so that
	/// resetPlayerPosition leaves it down.
	/// </summary>
	public void setWrecked()
	{
		if(isGrounded())
		{
			sendFlying();
		}
		isWrecked = true;
	}

	/// <summary>
	/// Revives through the full repair, which restores HP and sends the repair RPC in multiplayer.
	/// </summary>
	public void revive()
	{
		isWrecked = false;
		onRepairButtonClick();
	}



	public void takeDamageByVolcan(string owner)
	{
		// Helicopter and police fire always deals 2. Other owners hurt the player only when the
		// stage allows shooting players, dealing 3 if either multiplier is above 1.
		int damage = 2;

		if(owner.Equals("helicopter_military") || owner.Equals("_police_car"))
		{
			damage = 2;
		}else
		{
			if(!StageMaster.current.isShootingPlayer)
				return;

			if(StageMaster.current.damageMultiplier > 1 ||
				StageMaster.current.npcDamageMultiplier > 1) 
				damage = 3;
		}

		if(CarInfo.selectedCar == 3)
			if(isTurbo)
			{
				damageShield(0);
				return;
			}

			// This check applies to every car; only the turbo check before it is limited to car 3.
			if(isInvinceable() || isChargeBoosted())
		{
			damageShield(0);
			return;
		}
		
		if(isShielded)
		{
			damageShield(damage);
			return;
		}

		damageRecord.addDamage(owner,damage);

		// A 2% chance, or 4% for a leader in multiplayer, of also hitting spikes, which adds their
		// own HP loss and flat tire to this hit.
		float chance = 0;

		if(isLeading && StageMaster.current.isMultiplayer)
			chance += 0.02f ;

		chance += 0.02f;

		// chance to get spiked
		if(UnityEngine.Random.value < chance && !isFlatTire)
		{
			onSpikes();
		}
		

		CarHP.instance.decreaseHP(damage,owner);
	}

	public void takeDamageByRocket(string owner)
	{
		if(!StageMaster.current.isShootingPlayer)
			return;

		if(CarInfo.selectedCar == 3)
			if(isTurbo)
			{
				damageShield(0);
				return;
			}

		if(isInvinceable() || isChargeBoosted())
		{
			damageShield(0);
			return;
		}

		if(isShielded)
		{
			damageShield(100);
			return;
		}
		// The result is truncated: a multiplier of 1.5 gives 52, not 52.5. An airborne car takes
		// 20 × multiplier instead, and every unblocked rocket launches the car.
		int damage = (int)(35* StageMaster.current.damageMultiplier);

		if(!flg_isGrounded)
			damage = (int)(20* StageMaster.current.damageMultiplier);

		damageRecord.addDamage(owner,damage);
		CarHP.instance.decreaseHP(damage,owner);
		sendFlying();
	}

	public void takeDamageBySologun(string owner)
	{
		// Solo gun hits count only while the car is on the ground.
		if(flg_isGrounded)
		{
			if(CarInfo.selectedCar == 3)
				if(isTurbo)
				{
					damageShield(0);
					return;
				}

				if(isInvinceable() || isChargeBoosted())
			{
				damageShield(0);
				return;
			}


			if(isShielded)
			{

				// A shield blocks player shots without losing strength when the stage does not
				// allow shooting players; police shots still take 15.
				if(!StageMaster.current.isShootingPlayer && !owner.Equals("_police_car") )
					return;

				damageShield(15);
				return;
			}
			

			if(flg_isGrounded)
			{
				// Police use npcDamageMultiplier; player shots use damageMultiplier and are
				// ignored when the stage does not allow shooting players.
				int damage = (int)(25* StageMaster.current.npcDamageMultiplier);

				if(!owner.Equals("_police_car")){

					if(!StageMaster.current.isShootingPlayer)
						return;
					else damage = (int)(25* StageMaster.current.damageMultiplier);

				}

				damageRecord.addDamage(owner,damage);
				CarHP.instance.decreaseHP(damage,owner);

				// stun before send player flying
				stunMeter -= 5;

				Debug.Log("take damage by solo, player" + damage);

				if(stunMeter <= 0)
				{
					Debug.Log("send flying by solo");
					sendFlying();
				}
			}
		}

	}

	public void takeDamageByShockWave(string owner)
	{
		if(!StageMaster.current.isShootingPlayer)
			return;

		// Police deal a flat 25; other owners deal 25 × damageMultiplier, and an unblocked hit
		// launches the car.
		int damage = 25 ;

		if(!owner.Equals("_police_car"))
			damage= (int)(25* StageMaster.current.damageMultiplier);

		if(CarInfo.selectedCar == 3)
			if(isTurbo)
			{
				damageShield(0);
				return;
			}

		if(isInvinceable() || isChargeBoosted())
		{
			damageShield(0);
			return;
		}

		
		if(isShielded)
		{
			damageShield(50);
			return;
		}


		damageRecord.addDamage(owner,damage);
		CarHP.instance.decreaseHP(damage,owner);
		sendFlying();
	}

	public void takeDamageShieldSlam(){
		

		// Without a shield, a slam is handled exactly as a landmine.
		if(isShielded)
		{
			// don't receive damage, but sfx
			damageShield(100);
			return;
		}
		else onLandmine();
	}

	/// <summary>
	/// Works only on the ground: it adds 10 speed per second for 1 s on car 2 or 0.5 s on other
	/// cars, so +10 or +5 in total. Damage is blocked while it lasts.
	/// </summary>
	public void onChargeWeapon(){
		if(!flg_isGrounded)
				return;

		chargeBoost = 10;
		isChargingForward = true;

		if(CarInfo.selectedCar ==2)
		{
			chargeDurationCountDown = 1;
		}
		else chargeDurationCountDown = 0.5f;

		sfxManager.playChargeWeaponActive();
	}

	public bool isChargeBoosted(){
		return isChargingForward;
	}

	/// <summary>
	/// Starting invincibility also fixes a flat tire.
	/// </summary>
	public void setInvinceableCooldown(float t)
	{
		isFlatTire= false;
		invinceableCoolDown = t;
	}

	public bool isInvinceable(){
		if(invinceableCoolDown >0)
			return true;
		else return false;
	}

	public void ListenToNukeDodge()
	{
		flg_ListenNukDodge = true;
	}


}
