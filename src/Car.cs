using UnityEngine;

/// <summary>
/// NPC traffic car. It drives straight down its lane at its own speed (CarTurn beside it does the
/// lane changes and hides it once it falls behind); a hit from behind pushes it ahead, a side hit
/// pushes it into the next lane, and a shockwave, rocket or hard hit wrecks it and sends it flying.
/// Needs a Rigidbody and a child collider tagged "car"; CarGenerator pools it.
/// </summary>
public class Car : MonoBehaviour {

	public float currentSpeed;
	private float baseSpeed;
	private bool wrecked;
	private bool laneChangeRolled;
	private CarTurn carTurn;
	private Rigidbody body;

	void Awake () {
		carTurn = GetComponent<CarTurn> ();
		body = GetComponent<Rigidbody> ();
		freeze ();
	}

	public void setSpeed(float s){
		baseSpeed = s;
		currentSpeed = s;
	}

	public float getSpeed(){
		return currentSpeed;
	}

	public bool isWrecked(){
		return wrecked;
	}

	/// <summary>
	/// Takes a pooled car back into traffic at pos, with the speed set just before by setSpeed.
	/// The position is set before activation because CarTurn reads its lane in OnEnable.
	/// </summary>
	public void resetCarParameters(Vector3 pos){
		transform.position = pos;
		transform.rotation = Quaternion.identity;
		wrecked = false;
		laneChangeRolled = false;
		currentSpeed = baseSpeed;
		freeze ();
		if (carTurn != null)
			carTurn.resetTurning ();
		gameObject.SetActive (true);
	}

	void freeze(){
		if (body == null)
			return;
		body.velocity = Vector3.zero;
		body.constraints = RigidbodyConstraints.FreezeAll;
	}

	void Update () {
		if (wrecked)
			return;

		// A push from behind wears off: the car eases back to its own speed at 10 per second.
		if (currentSpeed > baseSpeed)
			currentSpeed = Mathf.Max (baseSpeed, currentSpeed - 10 * Time.deltaTime);

		transform.position = new Vector3 (transform.position.x, transform.position.y, transform.position.z + currentSpeed * Time.deltaTime);

		if (carTurn == null)
			return;
		carTurn.getUpdated ();

		// Once per trip, when the player closes within 40 units, one car in five swerves a lane.
		if (!laneChangeRolled && PlayerCar.instance != null) {
			float gap = transform.position.z - PlayerCar.instance.transform.position.z;
			if (gap > 0 && gap < 40) {
				laneChangeRolled = true;
				if (Random.value < 0.2f) {
					if (Random.value < 0.5f) carTurn.turnLeft ();
					else carTurn.turnRight ();
				}
			}
		}
	}

	public void bumpFromBehind(int force){
		if (wrecked)
			return;
		currentSpeed += force;
	}

	/// <summary>
	/// dir points away from the player. The car is shoved one lane that way; on the outer lane there
	/// is no room, so it is knocked off the road.
	/// </summary>
	public void bumpFromSide(int dir, Vector3 hitPos){
		if (wrecked)
			return;
		if (carTurn != null && Mathf.Abs (transform.position.x + 3 * dir) <= 6.5f) {
			carTurn.startTurn (dir);
		} else {
			hitByShockWave ();
			if (body != null)
				body.AddForceAtPosition (new Vector3 (dir * 10, 0, 0), hitPos, ForceMode.VelocityChange);
		}
	}

	/// <summary>
	/// Sends the car flying. The first time it also counts as a wreck for the player.
	/// </summary>
	public void hitByShockWave(){
		if (body != null) {
			if (!wrecked) {
				body.constraints = RigidbodyConstraints.None;
				body.velocity = new Vector3 (Random.Range (-5, 5), 0, currentSpeed);
			}
			body.AddExplosionForce (500f, new Vector3 (transform.position.x - 0.2f, 0, transform.position.z - 0.5f), 500f);
		}
		if (wrecked)
			return;
		wrecked = true;
		onWreck ();
	}

	void onWreck(){
		if (StageMaster.current != null) {
			StageMaster.current.carDestroyCount++;
			if (StageMaster.current.cCounter != null)
				StageMaster.current.cCounter.addGoalCount ();
		}
		if (HeatDisplay.current != null)
			HeatDisplay.current.addHeatEXP (HeatDisplay.NPC_EXP);
	}
}
