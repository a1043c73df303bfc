/*
 * Casts rays from fixed points on the local player's car to find what lies ahead of it or beside
 * it, and applies the results to the PlayerCar singleton. Every frame, checkForCarInFront looks up
 * to 90 units ahead for NPC or police cars and sets the tailgating follow boost. checkForObstacle,
 * called with an extra distance, handles close contacts by tag and routes spikes, mines, cars,
 * police, roadblocks, opponents and map items to their own handling. castRaySide probes left or
 * right, applying spikes and mines itself and hiding them from the caller. Instances owned by
 * another client disable themselves in Start.
 */
using UnityEngine;

public class PlayerRayCaster : MonoBehaviour {

	public Transform originBack;
	public Transform originBack_left;
	public Transform originBack_right;
	public Transform originCenter;
	public Transform originFront;
	
	const string TagPlayer  = "Player";
	const string TagCar     = "car";
	const string TagPolice  = "police";
	const string TagBlock   = "CarBlock";
	const string TagMark    = "Mark";
	const string TagSpike    = "spike";
	const string TagMine     = "mine";
	const string TagMapItem = "mapItem";
	
	/// <summary>
	/// Last car hit from behind; a wrecked car slows the player and gets shoved only when it
	/// differs from this one.
	/// </summary>
	Car lastCarHit;
	bool isTurbo;
	bool isTailgating;
	public float turboSpeed = 15f;
	public float followBoost = 1f;

	/// <summary>
	/// Scales CarInfo.tailgateAccel, read as a percentage, into the follow boost.
	/// </summary>
	const float maxFollowSpeed = 1f;

	/// <summary>
	/// Pairs the object a side ray struck with the world point of impact.
	/// </summary>
	public class HitInfo {
		public GameObject go;
		public Vector3 hitPos;
		public HitInfo(GameObject g, Vector3 pos) {
			hitPos = pos;
			go = g;
		}
	}
	
	/// <summary>
	/// A car without a PhotonView keeps this script enabled; only a PhotonView owned by another
	/// client disables it.
	/// </summary>
	void Start () 
	{
		//If it is not my photoview() or if it has no value
		if (GetComponent<PhotonView>() != null &&!GetComponent<PhotonView>().isMine)
		{
			//disable script if it's not my player
			this.enabled = false;
		}
		
	}

	void Update () {
		checkForCarInFront();
	}
	
	/// <summary>
	/// dir is multiplied into Vector3.right, so +1 probes right and -1 left. The center, front and
	/// back origins are tried in that order, and the first 1-unit hit wins. A spike or mine still
	/// triggers its effect through isColliderSpike, but the method then returns null, so callers
	/// see only other obstacles.
	/// </summary>
	public HitInfo castRaySide(int dir) {
		HitInfo hit = null;
		RaycastHit hitResult;
		if (Physics.Raycast (originCenter.position, Vector3.right * dir, out hitResult, 1f, 11)) {
			hit = new HitInfo (hitResult.collider.gameObject, hitResult.point);
			if (isColliderSpike (hit) == true) {
				hit = null;
			}
		} else if (Physics.Raycast (originFront.position, Vector3.right * dir, out hitResult, 1f, 11)) {
			hit = new HitInfo (hitResult.collider.gameObject, hitResult.point);
			if (isColliderSpike (hit) == true) {
				hit = null;
			}
		} else if (Physics.Raycast (originBack.position, Vector3.right * dir, out hitResult, 1f, 11)) {
			hit = new HitInfo (hitResult.collider.gameObject, hitResult.point);
			if (isColliderSpike (hit) == true) {
				hit = null;
			}
		}		
		
		return hit;		
	}
	
	/// <summary>
	/// deltaDis extends the 1.5-unit base reach, so 0.5 gives a 2-unit probe from originBack. Only
	/// the nearest collider is handled per call.
	/// </summary>
	public void checkForObstacle(float deltaDis){
		Debug.DrawRay (originBack.position, Vector3.forward * (1.5f + deltaDis), Color.cyan);
		
		RaycastHit hitResult;
		if (Physics.Raycast (originBack.position, Vector3.forward, out hitResult, 1.5f + deltaDis, 11)) {
			if (hitResult.collider.tag.Equals(TagSpike)) {
				// Spikes hurt only when neither charge boost nor invincibility is active, but the
				// spike is destroyed either way.
				if (PlayerCar.instance.isChargeBoosted() == false && PlayerCar.instance.isInvinceable() == false) {
					PlayerCar.instance.onSpikes ();
				}
				hitResult.collider.gameObject.SendMessage("Destroy");
				
			} else if (hitResult.collider.tag.Equals(TagMine)) {
				// The mine is destroyed before the protection check, so it is used up even when no
				// damage follows.
				hitResult.collider.GetComponent<Mine>().Destroy();
				if(PlayerCar.instance.isInvinceable() == false && PlayerCar.instance.isChargeBoosted() == false){
					PlayerCar.instance.onLandmine ();
				}
			} else if (hitResult.collider.tag.Equals(TagCar)) {
				PlayerCar.instance.sfxManager.playHitBehind();
				// The Car component is read from the collider's parent, not the collider object.
				Car car = hitResult.collider.transform.parent.GetComponent<Car>();
				if (car.isWrecked()) {
					// A wrecked car costs 4 speed and is shoved forward with a velocity change of
					// 0.6 times the player's speed (speed 50 gives 30), but only if it was not
					// also the previous car hit.
					if (lastCarHit != car) {
						PlayerCar.instance.deductSpeed(4f);

						car.hitByShockWave();
						car.GetComponent<Rigidbody>().AddForceAtPosition(transform.forward * PlayerCar.instance.getSpeed() * 0.6f, hitResult.point, ForceMode.VelocityChange);
						
					}
				} else {
					// A live car counts as a rear-end hit only when its x position is within 0.5
					// of the player's, so contacts with cars offset sideways are ignored.
					if (Mathf.Abs (car.transform.position.x - transform.position.x) <= 0.5f) {
						onHitNpcCar (car);
					}
				}
				// Updated for every car hit, wrecked or not, so the next hit on the same car skips
				// the wrecked-car push.
				lastCarHit = car;
				
			} else if (hitResult.collider.tag.Equals(TagPolice)) {
				PlayerCar.instance.sfxManager.playHitBehind();
				onHitPolice(hitResult.collider.transform.parent.GetComponent<PoliceCarV2>());

				
			} else if (hitResult.collider.tag.Equals(TagBlock)) {
				PlayerCar.instance.sfxManager.playHitBehind();
				onHitRoadblock(hitResult.collider.transform.parent.GetComponent<Roadblock>());
				
			} else if (hitResult.collider.tag.Equals(TagPlayer)) {
				PlayerCar.instance.sfxManager.playHitBehind();
				onHitOpponent(hitResult.collider.transform.parent.GetComponent<OpponentCar>());
			}
			else if (hitResult.collider.tag.Equals(TagMapItem))
			{
				hitResult.collider.GetComponent<MapItem>().Activate();

			}
		}
	}

	/// <summary>
	/// Above 95 speed the opponent takes a rocket hit. Otherwise a faster player is capped one
	/// below the opponent's updatedSpeed, so 80 against 70 becomes 69.
	/// </summary>
	private void onHitOpponent(OpponentCar car) {
		if (PlayerCar.instance.getSpeed() > 95) {
			car.onRocketHit ();
		}
		else if (PlayerCar.instance.getSpeed() > car.updatedSpeed) {
			PlayerCar.instance.setSpeed(car.updatedSpeed - 1);
		}
	}
	
	/// <summary>
	/// The roadblock always registers the hit and costs 20 HP with spark and bump effects. The
	/// order of the branches below decides any speed penalty.
	/// </summary>
	private void onHitRoadblock(Roadblock rBlock) {
		if (rBlock == null) {
			return;
		}
		rBlock.hitFromBehind();
		
		PlayerCar player = PlayerCar.instance;
		   
		CarHP.instance.decreaseHP (20f);
		player.getFXController().playSparkFront();
		player.anim.SetTrigger("bumpBehind");
		
		// Charge boost or invincibility skip the penalties below, but the 20 HP is already gone.
		if (player.isChargeBoosted() || player.isInvinceable()) {
			return;	
		}		
		
		// Turbo on car 3, an active shield (50 damage) or a 65% roll on car 11 only reset the
		// combo. Otherwise speed drops to 5.
		if (CarInfo.selectedCar == 3 && player.getTurbo()) {
			ComboDisplay.instance.combo = 0;
		} else if (player.getShield()) {
			player.damageShield(50);
			ComboDisplay.instance.combo = 0;
		} else if (CarInfo.selectedCar == 11 && Random.value < 0.65f) {
			ComboDisplay.instance.combo = 0;
		} else {
			player.damageShield(0);
			player.setSpeed(5f);
		}
	}
	
	/// <summary>
	/// Airborne opponents are ignored. Checks run in order, so turbo on car 3 or the car 11 roll
	/// come before the shield. Only an unprotected player at or above the opponent's speed loses 1
	/// HP and drops to 4 below that speed.
	/// </summary>
	private void onHitOpponentCar(OpponentCar car) {	
		if (!car.isGrounded)
			return;
		
		PlayerCar player = PlayerCar.instance;	
		player.anim.SetTrigger("bumpBehind");
		player.getFXController().playSparkFront();
		
		if (CarInfo.selectedCar == 3 && player.getTurbo()) {
			player.damageShield(0);
		} else if (CarInfo.selectedCar == 11 && Random.value < 0.65f) {
			player.damageShield(0);
		} else if (player.getShield()) {
			player.damageShield(50);
		} else if (player.getSpeed() >= car.updatedSpeed) {
			CarHP.instance.decreaseHP (1f);
			player.setSpeed(car.updatedSpeed - 4);
		}
	}
	
	/// <summary>
	/// Every rear-end NPC hit breaks the combo first. Branches are checked top to bottom and the
	/// first match wins; only the last one bumps the car instead of blasting it.
	/// </summary>
	private void onHitNpcCar(Car car) {
		if (car == null)
			return;
		
		ComboDisplay.instance.comboBreak();
		
		PlayerCar player = PlayerCar.instance;
		player.anim.SetTrigger("bumpBehind");
		player.getFXController().playSparkFront();
		
		if (player.isChargeBoosted() || player.isInvinceable() || car.isWrecked()) {
			car.hitByShockWave();
		} else if (CarInfo.selectedCar == 3 && player.getTurbo()) {
			player.damageShield(0);
			car.hitByShockWave();
		} else if (CarInfo.selectedCar == 11 && Random.value < 0.65f) {
			player.damageShield(0);
			car.hitByShockWave();
		} else if (player.getShield()) {
			player.damageShield(50);
			car.hitByShockWave();
		} else if (player.getSpeed() > 90f) {
			CarHP.instance.decreaseHP (5f);
			player.setSpeed(car.currentSpeed);
			ComboDisplay.instance.combo = 0;
			car.hitByShockWave();
		} else if (player.getSpeed() >= car.currentSpeed) {
			CarHP.instance.decreaseHP (5f);
			player.setSpeed(car.currentSpeed - 10);
			ComboDisplay.instance.combo = 0;
			car.bumpFromBehind(12);
		}
	}

	
	/// <summary>
	/// Same branch order as onHitNpcCar, but for police cars: it uses onWreck and the police car's
	/// getSpeed, and has no initial combo break.
	/// </summary>
	private void onHitPolice(PoliceCarV2 car) {
		if (car == null)
			return;
		
		PlayerCar player = PlayerCar.instance;
		player.anim.SetTrigger("bumpBehind");
		player.getFXController().playSparkFront();
		
		if (car.isWrecked() || player.isChargeBoosted() || player.isInvinceable()) {
			car.onWreck();
		} else if (CarInfo.selectedCar == 3 && player.getTurbo()) {
			player.damageShield(0);
			car.onWreck ();
		} else if (CarInfo.selectedCar == 11 && Random.value < 0.65f) {
			player.damageShield(0);
			car.onWreck ();
		} else if (player.getShield()) {
			player.damageShield(50);
			car.onWreck ();
		} else if (player.getSpeed() > 90f) {
			CarHP.instance.decreaseHP (5f);
			player.setSpeed(car.getSpeed());
			ComboDisplay.instance.combo = 0;
			car.onWreck ();
		} else if (player.getSpeed() >= car.getSpeed()) {
			CarHP.instance.decreaseHP (5f);
			player.setSpeed(car.getSpeed() - 10);
			ComboDisplay.instance.combo = 0;
			car.bumpFromBehind();
		}
	}

	/// <summary>
	/// While tailgating, the boost is 1 plus tailgateAccel percent times maxFollowSpeed, so 20
	/// gives 1.2; cars 1 and 10 get 1.5 times that, or 1.8. Otherwise the boost is 1. The value is
	/// pushed to PlayerCar on each call.
	/// </summary>
	public void setFollowBoost(){
		if(isTailgating == true){
			followBoost = 1 + (CarInfo.tailgateAccel/100f * maxFollowSpeed);
			if(CarInfo.selectedCar == 1 || CarInfo.selectedCar == 10){
				followBoost = followBoost * 1.5f;
			}
		}else if(isTailgating == false){
			followBoost = 1;
		}
		PlayerCar.instance.followBoost = followBoost;
	}
	/// <summary>
	/// No follow boost while airborne or not ready. Rays from back, back-left and back-right are
	/// tried in order, and only the first one that hits anything is examined.
	/// </summary>
	public void checkForCarInFront(){		
		int detectDistance  = 90;
		if(PlayerCar.instance.isGrounded() == false || PlayerCar.instance.isReadyToPlay == false){
			PlayerCar.instance.followBoost = 1;
			return;
		}
		RaycastHit hitResult;
		// If the first ray hits something other than a car or police car, isTailgating keeps its
		// previous value. Only a miss on all three rays sets it false.
		if (Physics.Raycast (originBack.position, Vector3.forward, out hitResult, detectDistance, 11)){
			if(hitResult.collider.tag.Equals(TagCar) || hitResult.collider.tag.Equals(TagPolice)){
				isTailgating = true;
			}
		}else if(Physics.Raycast (originBack_left.position, Vector3.forward, out hitResult, detectDistance, 11)){
			if(hitResult.collider.tag.Equals(TagCar) || hitResult.collider.tag.Equals(TagPolice)){
				isTailgating = true;
			}
		}else if(Physics.Raycast (originBack_right.position, Vector3.forward, out hitResult, detectDistance, 11)){
			if(hitResult.collider.tag.Equals(TagCar) || hitResult.collider.tag.Equals(TagPolice)){
				isTailgating = true;
			}
		}else{
			isTailgating = false;
		}
		setFollowBoost();
	}

	/// <summary>
	/// Spikes and mines are destroyed and applied at once, with no charge-boost or invincibility
	/// check. Both return true, so castRaySide drops the hit.
	/// </summary>
	public bool isColliderSpike(HitInfo result){
		if (result.go.tag.Equals(TagSpike)) {
			
			PlayerCar.instance.onSpikes ();
			result.go.gameObject.SendMessage("Destroy");	
			return true;
		}else if (result.go.tag.Equals(TagMine)) {
			
			PlayerCar.instance.onLandmine ();
			result.go.gameObject.SendMessage("Destroy");	

			return true;
		} else {
			return false;
		}
	}
}
