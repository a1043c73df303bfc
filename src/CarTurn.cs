/*
 * Moves an NPC or police car sideways one lane, 3 units, and switches it off once it is far behind
 * the player or has fallen below the track. startTurn arms a turn and refuses when a turn is under
 * way or the car is within half a unit of the ±6 edge; outside code must then call getUpdated each
 * frame, which runs executeTurn until the turn finishes. OnEnable reloads currentPos from X so
 * pooled cars turn from their spawn lane.
 */
using UnityEngine;

public class CarTurn : MonoBehaviour
{
	private int ID_CAR_DIRECTION = Animator.StringToHash ("direction");
	const float maxRotation = 18f;

	public AnimationCurve turnCurve;
	float timeCount;
	int dir = 1;
	bool isTurning;
	float currentPos;
	PoliceCarV2 police;
	Car car;

	public bool isCar;
	public bool isPolice;
	public bool doNotTurnOff;

	float turnSpeed;

	void Awake ()
	{
		police = GetComponent<PoliceCarV2> ();
		car = GetComponent<Car> ();
	}

	void OnEnable ()
	{
		currentPos = transform.position.x;
	}

	void FixedUpdate ()
	{
		//hide police car or car
		if (PlayerCar.instance == null) {
			return;
		}
		// Positive when this car is behind the player.
		float npcRelativeZpos = PlayerCar.instance.transform.position.z - transform.position.z;
		if (isCar) {
			// NPCs are disabled beyond 100 units behind or below Y -50, unless doNotTurnOff is
			// set.
			if (npcRelativeZpos > 100 || transform.position.y < -50) {
				if (!doNotTurnOff) {
					gameObject.SetActive (false);
				}
			}
		} else if (isPolice) {
			// Police are cleaned up beyond 200 units behind, beyond 50 when wrecked or fallen, and
			// at any distance once below Y -50.
			if (npcRelativeZpos > 50) {
				if (npcRelativeZpos > 200) {
					GetComponent<PoliceCarV2> ().cleanUp ();
				} else if (police.isWrecked () || transform.position.y < -50) {
					GetComponent<PoliceCarV2> ().cleanUp ();
				}
			} else if (transform.position.y < -50) {
				GetComponent<PoliceCarV2> ().cleanUp ();
			}
		}
	}

	public void getUpdated ()
	{
		if (isTurning) {
			executeTurn ();
		}
	}
	
	public void startTurn (int direction)
	{
		if (isTurning) {
			return;
		}
		if (direction == 1 && currentPos > 6-0.5f) {
			return;
		}
		
		if (direction == -1 && currentPos < -6+0.5f) {
			return;
		}
			
		timeCount = 0;
		dir = direction;
		isTurning = true;
	}

	public void executeTurn ()
	{
		if (police) {
			// Turn rate grows with speed: speed 20 gives about 1.0 (a one-second turn), 80 gives
			// about 2.0, and 0 gives 0.667 (1.5 seconds).
			turnSpeed = police.getSpeed () * 0.01667f + 0.666667f;
		} else {
			turnSpeed = car.getSpeed () * 0.01667f + 0.666667f;
		}
		timeCount += Time.deltaTime*turnSpeed;

		//complete turn
		if (timeCount >= 1) {
			timeCount = 1;
			isTurning = false;

			// Snaps to exactly one lane from the start and commits currentPos, so the next turn
			// starts from the new lane.
			currentPos += 6 * dir*0.5f;
			transform.position = new Vector3 (currentPos, transform.position.y, transform.position.z);
		} else {
			// During the turn the curve scales an offset from currentPos, which stays unchanged
			// until the turn completes.
			float evaluated = turnCurve.Evaluate (timeCount) * dir * 6*0.5f;
			transform.position = new Vector3 (currentPos + evaluated, transform.position.y, transform.position.z);

			// Yaw rises to a peak at the midpoint and falls back: at 0.25 the factor is 0.5 (9
			// degrees), at 0.5 it is 1 (18 degrees), and near 1 it returns to 0.
			if (timeCount < 0.5f) {
				setRotation (30f * timeCount * dir / 15);
			} else {
				setRotation ((30f - 30f * timeCount) * dir / 15);
			}
		}
	}

	private void setRotation (float rotation)
	{
		transform.rotation = Quaternion.Euler (0f, maxRotation * rotation, 0f);
	}

	public void turnRight ()
	{
		startTurn (1);
	}

	public void turnLeft ()
	{
		startTurn (-1);
	}

	public void sentFlyingAgain (float speed)
	{
		rigidbody.constraints = RigidbodyConstraints.None;
		// The int Range gives an X velocity from -5 to 4; the blast point sits slightly left of
		// and behind the car.
		rigidbody.velocity = new Vector3 ((float)Random.Range (-5, 5), 0f, speed);
		rigidbody.AddExplosionForce (500f, new Vector3 (transform.position.x - 0.2f, 0f, transform.position.z - 0.5f), 500f);
	}

	public void resetTurning ()
	{
		// Stops the turn without restoring position or rotation; currentPos keeps the lane it had
		// before the turn.
		isTurning = false;
	}
}
