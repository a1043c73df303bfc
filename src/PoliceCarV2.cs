using UnityEngine;
using System.Collections;

/// <summary>
/// Police car. It comes in from behind the player, overtakes in the next lane, cuts into the
/// player's lane about 12 units ahead and holds that gap, firing its back gun at the player now
/// and then. Wrecked by a hard ram, a shockwave or a rocket. Needs a Rigidbody and a child collider
/// tagged "police"; CarTurn beside it changes lanes and calls cleanUp once it is left behind.
/// </summary>
public class PoliceCarV2 : MonoBehaviour {

	public const string GunOwner = "_police_car";
	const float holdGap = 12f;

	private float currentSpeed;
	private bool wrecked;
	private float fireCooldown;
	private CarTurn carTurn;
	private PoliceCarController controller;
	private Rigidbody body;

	void Awake () {
		carTurn = GetComponent<CarTurn> ();
		body = GetComponent<Rigidbody> ();
		if (body != null)
			body.constraints = RigidbodyConstraints.FreezeAll;
	}

	/// <summary>
	/// Activates the car 30 units behind the player in a random lane, 10 faster than the player.
	/// </summary>
	public void resetCarParameters(){
		if (PlayerCar.instance == null)
			return;
		Vector3 p = PlayerCar.instance.transform.position;
		transform.position = new Vector3 (Random.Range (-2, 3) * 3, 0, p.z - 30);
		transform.rotation = Quaternion.identity;
		wrecked = false;
		currentSpeed = PlayerCar.instance.getSpeed () + 10;
		fireCooldown = 3;
		if (body != null) {
			body.velocity = Vector3.zero;
			body.constraints = RigidbodyConstraints.FreezeAll;
		}
		if (carTurn != null)
			carTurn.resetTurning ();
		gameObject.SetActive (true);
	}

	float getDeltaDistance(){
		if (controller == null)
			controller = GetComponent<PoliceCarController> ();
		if (controller != null)
			return controller.getDeltaDistance ();
		return transform.position.z - PlayerCar.instance.transform.position.z;
	}

	void Update () {
		if (wrecked || PlayerCar.instance == null)
			return;

		float delta = getDeltaDistance ();
		// Closes the gap to holdGap: 1.5 speed per unit of gap, between -20 and +30 of the player's.
		float wanted = PlayerCar.instance.getSpeed () + Mathf.Clamp ((holdGap - delta) * 1.5f, -20, 30);
		currentSpeed = Mathf.Max (5, Mathf.Lerp (currentSpeed, wanted, 2 * Time.deltaTime));
		transform.position = new Vector3 (transform.position.x, transform.position.y, transform.position.z + currentSpeed * Time.deltaTime);

		if (carTurn != null) {
			float laneDiff = PlayerCar.instance.transform.position.x - transform.position.x;
			if (delta < 4 && Mathf.Abs (laneDiff) < 1.5f) {
				// Still behind or beside in the player's lane: move out to pass.
				carTurn.startTurn (transform.position.x > 0 ? -1 : 1);
			} else if (delta > 6 && Mathf.Abs (laneDiff) >= 1.5f) {
				carTurn.startTurn (laneDiff > 0 ? 1 : -1);
			}
			carTurn.getUpdated ();
		}

		fireCooldown -= Time.deltaTime;
		if (fireCooldown <= 0 && delta > 3 && delta < 40 && PlayerCar.instance.isReadyToPlay) {
			fireCooldown = Random.Range (3f, 6f);
			fireBackGun ();
		}
	}

	/// <summary>
	/// A burst of 8 Vulcan rounds, 0.1 s apart, at a player behind this car and within 50 units.
	/// </summary>
	public void fireBackGun(){
		StartCoroutine (backGunBurst ());
	}

	IEnumerator backGunBurst(){
		for (int i = 0; i < 8; i++) {
			if (wrecked || !gameObject.activeSelf || PlayerCar.instance == null || PlayerCar.instance.isWrecked)
				yield break;
			float delta = getDeltaDistance ();
			if (delta > 0 && delta < 50)
				PlayerCar.instance.takeDamageByVolcan (GunOwner);
			yield return new WaitForSeconds (0.1f);
		}
	}

	public void bumpFromBehind(){
		if (!wrecked)
			currentSpeed += 12;
	}

	/// <summary>
	/// A police car gives way sideways only to a player who is boosted, invincible or shielded, and
	/// is wrecked by it; otherwise it holds and false sends the player back to its lane.
	/// </summary>
	public bool bumpFromSide(int dir){
		PlayerCar player = PlayerCar.instance;
		if (wrecked || player == null)
			return true;
		if (player.isInvinceable () || player.isChargeBoosted () || player.getShield ()) {
			onWreck ();
			if (body != null)
				body.AddForce (dir * 10f, 0, 0);
			return true;
		}
		return false;
	}

	public float getSpeed(){
		return currentSpeed;
	}

	public bool isWrecked(){
		return wrecked;
	}

	public void onWreck(){
		if (wrecked)
			return;
		wrecked = true;
		if (body != null) {
			body.constraints = RigidbodyConstraints.None;
			body.velocity = new Vector3 (Random.Range (-5, 5), 0, currentSpeed);
			body.AddExplosionForce (500f, new Vector3 (transform.position.x - 0.2f, 0, transform.position.z - 0.5f), 500f);
		}
		if (StageMaster.current != null)
			StageMaster.current.policeDestroyCount++;
		if (HeatDisplay.current != null)
			HeatDisplay.current.addHeatEXP (HeatDisplay.POLICE_EXP);
	}

	/// <summary>
	/// Back to the pool: CarGenerator activates it again through resetCarParameters.
	/// </summary>
	public void cleanUp(){
		gameObject.SetActive (false);
	}
}
