/*
 * Replays a networked opponent car from position and speed samples received over the network. Each
 * message, through onReceiveMsg and logKeys, adds updatedPos and updatedSpeed stamped with LogTime
 * to three LinearCurves. findBuffer averages the gaps between messages into resultBuffer, and
 * Update reads the curves at a local clock, startTime, that trails LogTime by that buffer. Start
 * loads the car model, wires up its damage and particle components, and registers with PhotonMain
 * and the multiplayer track meter. Rocket hits and shield slams knock the car loose under physics
 * until FixedUpdate's ungroundCooldown runs out and curve playback resumes.
 */
using UnityEngine;

public class OpponentCar : MonoBehaviour
{
	public Transform shadow;
	/// <summary>
	/// loadPlayerModel reads these values when Start runs: 5 enables BackGun, 4 enables MainGun and
	/// 2 enables RocketLauncher, while other values enable nothing.
	/// </summary>
	public int[] weaponSlots = new int[3];
	public bool isGrounded = true;
	public float maxHP = 100;
	public float currentHp = 100;
	public GameObject carEffect;
	public NameTag nameTag;
	public GameObject BackGun;
	public GameObject MainGun;
	public GameObject RocketLauncher;
	/// <summary>
	/// Latest received position. logKeys copies it into the curves, and Update snaps to it directly
	/// when no LogTime has arrived yet or when its z is exactly 0.
	/// </summary>
	public Vector3 updatedPos = new Vector3(0,0,0);
	public bool isReady;
	public static int carSelected;
	
	public bool isChargeBoosted;
	public bool isInvinceable;
	public bool isSpeedBoost;
	public bool isTurboBoost;
	public bool isFollowBoost;
	public bool isFlatTire;
	public bool isShielded;
	public bool isShootingVulcan;
	/// <summary>
	/// Indexed by carModel in loadPlayerModel, so valid models are 0 to 13; any other value throws
	/// IndexOutOfRangeException.
	/// </summary>
	private string[] playerCarAddress = new string[] {"_player_cars/car_01_animated","_player_cars/car_02_animated","_player_cars/car_03_animated"
	,"_player_cars/car_04_animated","_player_cars/car_05_animated","_player_cars/car_06_animated","_player_cars/car_07_animated"
		,"_player_cars/car_08_animated","_player_cars/car_09_animated","_player_cars/car_10_animated","_player_cars/car_11_animated"
		,"_player_cars/car_12_animated","_player_cars/car_13_animated","_player_cars/car_14_animated"};
	
	public F3DFXController f3dController;
	
	private float localPosZ;
	
	public WeaponController weapon;
	
	public Transform missilePos;
	
	public float updatedSpeed;
	/// <summary>
	/// Sender timestamp of the current sample. logKeys adds a key only when this is greater than
	/// the last logged time, so repeated or older stamps are dropped.
	/// </summary>
	public float LogTime;
	public float deltaLogTime;
	
	/// <summary>
	/// Created in Start; logKeys returns early while zposCurve is still null, so messages that
	/// arrive before Start are ignored.
	/// </summary>
	public LinearCurve zposCurve;
	public LinearCurve xposCurve;
	public LinearCurve speedCurve;
	
	public static bool listIsReady = false;
	
	public Transform[] mainGunMuzzle;
	public Transform[] backGunMuzzle;
	public ParticleSystem[] ShellMainGun;
	public ParticleSystem[] ShellBackGun;
	
	public int carModel;
	PhotoCarInit init;
	void Start()
	{
		// The model loads before the curves are created, and the DamageManager and
		// ParticleController it finds are initialised with this car.
		loadPlayerModel(carModel);
	
		
		zposCurve = new LinearCurve();
		
		xposCurve = new LinearCurve();
		
		speedCurve = new LinearCurve();
		
		// Registration happens only in a networked session, that is, when PhotonMain has an
		// instance.
		if(PhotonMain.instance != null)
		{
			init = this.GetComponent<PhotoCarInit>();
			PhotonMain.instance.list_opponentCar.Add(this);
			this.nameTag.flg_playerCar = false;
			this.nameTag.gameObject.SetActive(true);
			TrackMeter_Multiplayer.instance.addMiniCar(transform);
		}
	}
	/// <summary>
	/// Counts frames where the x or z curve returned NaN; once it passes 120, the clock is pulled
	/// back to LogTime minus resultBuffer.
	/// </summary>
	int NaNErrorCount;
	int rubberbandCount;
	/// <summary>
	/// Seconds the car stays under physics control; onRocketHit sets it to 5 and FixedUpdate counts
	/// it down.
	/// </summary>
	public float ungroundCooldown;
	/// <summary>
	/// Local playback clock in the same timebase as LogTime; setStartTime, findBuffer and logKeys
	/// all move it.
	/// </summary>
	float startTime;
	void Update()
	{
		startTime+=Time.deltaTime;
		// Grounded with samples means curve playback, grounded without samples means snapping to
		// updatedPos, and airborne means physics moves the car while only the shadow is updated
		// here.
		if(isGrounded &&LogTime > 0)
		{
			// If the clock passes the newest sample, it is pulled back. For example, LogTime 10
			// with a 0.2 buffer turns a clock of 10.05 into 9.8 and adds one to rubberbandCount.
			if(startTime>LogTime)
			{
				startTime = LogTime- resultBuffer;
				rubberbandCount++;
			}
			float x = xposCurve.evaluate(startTime);
			float z = zposCurve.evaluate(startTime);
			float speed = speedCurve.evaluate(startTime);
			
			if(float.IsNaN(x))
			{
				Debug.Log ("warning, x value is NaN");
				NaNErrorCount++;
				if(NaNErrorCount>120)
				{
					NaNErrorCount = 0;
					startTime = LogTime - resultBuffer;
				}
				// On NaN the car moves to the raw position only when its z is below 3; otherwise
				// it holds still for this frame.
				if(updatedPos.z<3)
				{
					transform.position = updatedPos;	
				}
				return;
			}
			if(float.IsNaN(z))
			{
				Debug.Log ("warning, z value is NaN");
				NaNErrorCount++;
				if(NaNErrorCount>120)
				{
					NaNErrorCount = 0;
					startTime = LogTime - resultBuffer;
				}
				if(updatedPos.z<3)
				{
					transform.position = updatedPos;
				}
				return;
			}
			if(float.IsNaN(speed))
			{
				speed = 0;
			}
			if(updatedPos.z==0)
			{
				transform.position = updatedPos;
				
			}
			else
			{
				// Pushes z ahead by twice the buffer at the current speed. For example, speed 30
				// with buffer 0.1 places the car 6 units ahead of the curve value.
				transform.position = new Vector3(x, 0, z + speed *resultBuffer*2);	
			}
			
			
			transform.rotation = Quaternion.identity;
		}
		else if(isGrounded)
		{
			transform.position = updatedPos;
			shadow.localRotation = Quaternion.Euler(-90,0,0);
		}
		else
		{
			// Keeps the shadow at ground level under the airborne car and fades it by 0.1 alpha
			// per unit of height, so at y = 4 alpha is 0.6 and from y = 10 upward it is 0 or less.
			shadow.position = new Vector3(transform.position.x+0.12f,0.1f, transform.position.z);
			shadow.rotation = Quaternion.Euler(-90f,transform.rotation.eulerAngles.y,0);
			float alphaLevel = 1f - (transform.position.y*0.1f);
			shadow.renderer.material.SetColor("_Color", new Color(1,1,1,alphaLevel));
		}
	}
	
	void FixedUpdate()
	{
		// While the cooldown runs, isGrounded is forced false each physics step; with 5 seconds
		// and a 0.02 fixed step that lasts 250 steps.
		if(ungroundCooldown>0)
		{
			ungroundCooldown-=Time.deltaTime;
			isGrounded = false;
		}
		else if(isGrounded==false)
		{
			// The first step after the cooldown ends restores grounded playback, puts the shadow
			// back at its local offset and makes it fully opaque.
			isGrounded = true;
			shadow.localPosition = new Vector3(0.12f,0.1f,0);
			shadow.renderer.material.SetColor("_Color", new Color(1,1,1,1));	
			
		}
	}
	
	public void onBackGun()
	{
		Debug.Log("onback gun opponent");
		// Sockets are swapped only when the back gun is not already active, so repeated fire keeps
		// advancing curSocket instead of restarting at 0.
		if(f3dController.TurretSocket != backGunMuzzle)
		{
			f3dController.TurretSocket = backGunMuzzle;
			f3dController.ShellParticles = ShellBackGun;
			f3dController.curSocket = 0;
			
		}
			f3dController.setWeapon(F3DFXType.Vulcan);
			f3dController.Fire();
	}
	/// <summary>
	/// Largest gap between consecutive message timestamps seen so far.
	/// </summary>
	public float maxMessageGap;
	float lastLoggedTime;
	
	int deltaLogCount;
	float deltaLogSum;
	/// <summary>
	/// Average interval between messages, used as the playback delay; 0 means no estimate has been
	/// made yet.
	/// </summary>
	float resultBuffer = 0;
	
	/// <summary>
	/// Set after the first estimate, so that the first 60-gap refinement also realigns the clock;
	/// later refinements change only the buffer.
	/// </summary>
	bool flg_updateBuffer;
	void findBuffer(float _logTime)
	{
		// The first message has no previous timestamp, so no gap is counted for it.
		if(lastLoggedTime == 0)
		{
			return;
		}
		float gap = _logTime - lastLoggedTime;
		deltaLogSum+=gap;
		deltaLogCount++;
		
		
		if(resultBuffer==0)
		{
			// The first estimate uses 3 gaps. For example, gaps of 0.1, 0.12 and 0.08 give 0.3 / 3
			// = 0.1, and the clock is set to _logTime - 0.1.
			if(deltaLogCount>=3)
			{
				resultBuffer = deltaLogSum/deltaLogCount;
				startTime = _logTime - resultBuffer;
				flg_updateBuffer = true;
				deltaLogSum = 0;
				deltaLogCount = 0;
			}
		}
		else
		{
			// After the first estimate, the average is recomputed every 60 gaps, and the sums
			// restart each time.
			if(deltaLogCount>=60)
			{
				resultBuffer = deltaLogSum/deltaLogCount;
				if(flg_updateBuffer)
				{
					startTime = LogTime - resultBuffer;
					flg_updateBuffer = false;
				}
				deltaLogSum = 0;
				deltaLogCount = 0;
			}
		}
		if(maxMessageGap < gap)
			maxMessageGap = gap;
	}
	float logKeyCount = 0;
	
	bool isStartLogged = false;
	void logKeys()
	{
		if (zposCurve == null)
		{	
			return;
		}
		if(LogTime>lastLoggedTime)
		{
			// findBuffer has to run before lastLoggedTime is updated below, because it measures
			// the gap from the previous timestamp.
			findBuffer(LogTime);
			logKeyCount++;
			zposCurve.addKey(new LinearCurve.CurveKey(LogTime, updatedPos.z));
				
			xposCurve.addKey(new LinearCurve.CurveKey(LogTime, updatedPos.x));
				
			speedCurve.addKey(new LinearCurve.CurveKey(LogTime, updatedSpeed));
			
			
	
			// The window is capped at 40 keys. The oldest key is dropped from all three curves
			// together, so the same index refers to the same sample in each curve.
			if(zposCurve.length>40)
			{
				zposCurve.removeKeyAt(0);
				xposCurve.removeKeyAt(0);
				speedCurve.removeKeyAt(0);
			}
			localPosZ = updatedPos.z;
			// The first logged sample starts playback 0.1 behind it, before any buffer has been
			// measured.
			if(isStartLogged == false)
			{
				isStartLogged =true;
				startTime = LogTime - 0.1f;
			}
			lastLoggedTime = LogTime;
		}
	
	}
	
	/// <summary>
	/// logKeys reads updatedPos, updatedSpeed and LogTime as they stand, so those fields need to be
	/// set before this call.
	/// </summary>
	public void onReceiveMsg()
	{
		logKeys();
	}
	
	public void setStartTime(float time)
	{
		startTime = time;
	}
	
	Animator anim;
	
	public void loadPlayerModel(int car)
	{
		// The chosen model is instantiated as a child at this car's position.
		GameObject carObj = (GameObject)Instantiate(Resources.Load(playerCarAddress[car]),
		                                            this.transform.position, 
		                                            Quaternion.identity);
		carObj.transform.parent = this.transform;
		anim = carObj.GetComponent<Animator>();
		
		//==========================damage transformation begin==========================//
		dmgManager = carObj.GetComponent<DamageManager>();
		dmgManager.initiate(this);
		dmgManager.isOpponent = true;
		dmgManager.isPlayer = false;
		dmgManager.isHeli = false;
		
		Vector3 effectPos = new Vector3(transform.position.x, (transform.position.y+0.7502167f), transform.position.z+0.08813105f);
		
		GameObject effObj = (GameObject)Instantiate(this.carEffect, effectPos, Quaternion.identity);
		// The effect is parented to a descendant named bone_main, which the model needs;
		// findChildWithName returns null when no descendant has that name.
		effObj.transform.parent = findChildWithName( carObj.transform, "bone_main").transform;
		fXController = effObj.GetComponent<ParticleController>();
		fXController.isPlayerCar = false;
		fXController.initialize(this);
		
		
		Transform gunParent = null;
		// Only direct children are searched for bone_base, and the last match wins; if none is
		// found, the guns keep their current parent.
		for(int i = 0; i < carObj.transform.childCount; i++)
		{
			if(carObj.transform.GetChild(i).name.Equals("bone_base"))
			{
				gunParent = carObj.transform.GetChild(i);
			}
		}
		
		if(gunParent != null)
		{
			BackGun.transform.parent = gunParent;
			MainGun.transform.parent = gunParent;
			RocketLauncher.transform.parent=gunParent;
		}
		
		// All three guns are disabled first, so only the slots listed in weaponSlots switch any
		// back on.
		BackGun.SetActive(false);
		MainGun.SetActive(false);
		RocketLauncher.SetActive(false);
		
		foreach(int n in weaponSlots)
		{
			if(n==5)
			{
				BackGun.SetActive(true);
			}
			if(n==4)
			{
				MainGun.SetActive(true);
			}
			if(n==2)
			{
				RocketLauncher.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Searches depth first: each child is checked, then its whole subtree, before the next
	/// sibling. It returns the first match or null, and never checks tran itself.
	/// </summary>
	public static Transform findChildWithName(Transform tran, string name)
	{
		for(int i = 0; i < tran.childCount; i++)
		{
			if(tran.GetChild(i).name.Equals(name))
			{
				return tran.GetChild(i);
			}
			Transform found = findChildWithName(tran.GetChild(i), name);
			if(found != null)
			{
				return found;
			}
		}
		return null;
	}
	
	public void onRepairEffect()
	{
			repairAffect.SetActive(true);
			repairAffect.particleSystem.Stop();
			repairAffect.particleSystem.Play();
	}
	
	public void onShockButtonClick()
	{
		shockAffect.SetActive(true);
			shockAffect.particleSystem.Stop();
			shockAffect.particleSystem.Play();
		
		
		// Every collider within 12 units is handled by tag, and the matching component is taken
		// from the collider's parent.
		Collider[] SphereCollision = Physics.OverlapSphere(this.transform.position, 12);
		foreach(Collider col in SphereCollision)
		{
			if(col.collider.gameObject.tag.Equals("car"))
			{
				col.collider.transform.parent.GetComponent<Car>().hitByShockWave();	
			}
			if(col.collider.gameObject.tag.Equals("police"))
			{
				col.collider.transform.parent.GetComponent<PoliceCarV2>().onWreck();	
			}	
			
			// Another car tagged Player is expected to carry both PlayerCar and OpponentCar on its
			// parent; whichever component is enabled gets the effect.
			if(col.collider.gameObject.tag.Equals("Player") && col.collider.transform.parent!=this.transform)
			{
				PlayerCar playerCar = col.collider.transform.parent.GetComponent<PlayerCar>();
				OpponentCar opponentCar = col.collider.transform.parent.GetComponent<OpponentCar>();
				if(playerCar.enabled)
				{
					playerCar.takeDamageByShockWave(this.name);
				}
				if(opponentCar.enabled)
				{
					
					opponentCar.onRocketHit();
				}
			}
		}
	}
	
	ParticleController fXController;
	DamageManager dmgManager;
	public GameObject repairAffect;
	public GameObject shockAffect;
	
	public void onMainGun()
	{
		// Unlike onBackGun, this always resets the sockets and starts again at socket 0.
		f3dController.TurretSocket = mainGunMuzzle;
		f3dController.ShellParticles = ShellMainGun;
		f3dController.curSocket = 0;
		
		f3dController.setWeapon(F3DFXType.SoloGun);
		
		Debug.Log("true muzzle pos: " + f3dController.trueMuzzlePos);
		
		f3dController.Fire();
	}
	
	
	public RocketLauncher rocketLauncher;
	public void onRocketButtonClick()
	{
		weapon.LaunchWeapon(0);
	}
	
	
	
	/// <summary>
	/// The damage amount is not used; only the shield-hit effect plays.
	/// </summary>
	public void damageShield(int damage)
	{
		dmgManager.playShieldHit();
	}
	
	/// <summary>
	/// Without a shield, the car is released to physics. Its x velocity comes from the int
	/// Random.Range, so it is -5 to 4, and its forward speed is updatedSpeed. The explosion force
	/// pushes from a point just behind and to the left. The 5 second cooldown stops curve playback
	/// until FixedUpdate clears it.
	/// </summary>
	public void onRocketHit()
	{
		if(isShielded)
		{
			damageShield(0);
		}
		else
		{
			isGrounded = false;
			isFlatTire = false;
			this.rigidbody.constraints = RigidbodyConstraints.None;
			this.rigidbody.velocity = new Vector3(Random.Range(-5, 5), 0, updatedSpeed);
			this.rigidbody.AddExplosionForce(20000f, new Vector3(this.transform.position.x-.2f, 0, this.transform.position.z-0.5f), 500f);
			
			ungroundCooldown = 5f;
		}
	}
	/// <summary>
	/// The speed argument is not used.
	/// </summary>
	public void onRocketHit(float speed)
	{
		onRocketHit();
	}
	public void takeDamageShieldSlam()
	{
		if(isShielded)
		{
			damageShield(0);
		}
		else
		{
			onRocketHit();	
		}
	}
	public struct Key
	{
		public float posX;
		public float posY;
		public float posZ;
		public float time;
		public float speed;
	}
	
	/// <summary>
	/// For each muzzle with more than one child, a child not named shell_001 detaches that muzzle
	/// to the scene root.
	/// </summary>
	public void cleanUp()
	{
		Debug.Log("call clean up on opponent car, received");
		for(int i = 0; i < mainGunMuzzle.Length; i++)
		{
			if(mainGunMuzzle[i].childCount>1)
			{
				for(int n = 0; n < mainGunMuzzle[i].childCount; n++)
				{
					if(!mainGunMuzzle[i].GetChild(n).name.Equals("shell_001"))
					{
						mainGunMuzzle[i].parent = null;
						Debug.Log("muzzle diparented");
					}
				}
			}
		}
		
		for(int i = 0; i < backGunMuzzle.Length; i++)
		{
			if(backGunMuzzle[i].childCount>1)
			{
				for(int n = 0; n < backGunMuzzle[i].childCount; n++)
				{
					if(!backGunMuzzle[i].GetChild(n).name.Equals("shell_001"))
					{
						backGunMuzzle[i].parent = null;
						Debug.Log("muzzle diparented");
					}
				}
			}
		}
	}
}
