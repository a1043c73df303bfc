/*
 * Computes the car's lateral x position as it changes between five lanes spaced 3 units apart. Two
 * mechanisms live side by side. The curve-driven one (startTurn, turnRight/turnLeft without
 * arguments, executeTurn()) advances a normalized time along turnCurve_0 or turnCurve_1 and can
 * reverse or extend a turn midway. The steering one (the bool overloads) ramps a steering angle
 * and moves x by speed. getUpdated is the per-frame query, and while turning it returns the
 * steering-mode result.
 */
using UnityEngine;

public class PlayerTurn:MonoBehaviour {
	
	private int dir=1;
	private int ID_CAR_DIRECTION = Animator.StringToHash("direction");
	/// <summary>
	/// Threshold that timeCount is compared against: 1.0 for a normal forward turn, 1.7 after
	/// switching to turnCurve_1, and 0 while running the curve backwards.
	/// </summary>
	private float totalTimeCount = 1.0f;//Default AnimationCurve Finish Time
	private int countDirection = 1;//AnimationCurve Direction
	private float maxAngle = 18f;
	/// <summary>
	/// Lane centers; each completed turn moves exactly 3 units, and the ±5.5 guards stop turns past
	/// the outer lanes.
	/// </summary>
	public static float[] lanePos = new float[]{-6.0f,-3.0f,0.0f,3.0f,6.0f};
	public AnimationCurve turnCurve_0;
	public AnimationCurve turnCurve_1;
	public AnimationCurve rotationCurve_0;
	public AnimationCurve rotationCurve_1;
	private float timeCount;
	private bool isTurning;
	/// <summary>
	/// currentPos is the lane a curve turn started from; tempPos is the lane being headed for,
	/// which getLanePos reports.
	/// </summary>
	private float currentPos;
	private float tempPos;
	private Animator anim;
	private PlayerRayCaster raycaster;
	public ComboDisplay comboDisplay;
	
	
	private PlayerCar player;
	private float turnSpeed;
	private AnimationCurve currentCurve;


	private float steeringDir;
	private float steeringAngle;

	void Awake() {
		anim = GetComponent<Animator>();
		raycaster = GetComponent<PlayerRayCaster>();
		player = GetComponent<PlayerCar>();
	}

	// Use this for initialization
	void Start () {
		currentPos = transform.position.x;
		tempPos = currentPos;
		findXOnAnimationCurve(0.6666f, turnCurve_0);
	}

	/// <summary>
	/// While turning this uses the steering overload executeTurn(true), not the curve-driven one;
	/// otherwise the car keeps its current x.
	/// </summary>
	public float getUpdated() {
		if(isTurning) {
			return executeTurn(true);
		}
		return transform.position.x;
	}

	public float getLanePos() {
		return tempPos;
	}
	/// <summary>
	/// Ignored during a turn and at the outer lanes; for example currentPos 6 with direction 1 is
	/// rejected because 6 &gt; 5.5.
	/// </summary>
	public void startTurn(int direction) {
		if(isTurning) return;
		if(direction == 1 && currentPos>5.5f) return;
		if(direction == -1 && currentPos<-5.5f) return;
		currentCurve = turnCurve_0;
		timeCount=0f;
		dir = direction;
		isTurning=true;
	}

	public float executeTurn() {
		checkCollision();
		// Turn rate grows with speed: at speed 60, 60*0.01667+0.6667 ≈ 1.67, so a curve of length
		// 1.0 finishes in about 0.6 s.
		turnSpeed = PlayerCar.instance.getSpeed()*0.01667f + 0.666667f;
		// A countDirection of -1 runs the curve backwards to undo a turn.
		timeCount += Time.deltaTime*countDirection * turnSpeed;
		if(countDirection==1) {
			if(timeCount >= totalTimeCount) {
				timeCount=1.0f;
				isTurning=false;
				// On finishing, the position snaps to exactly tempPos + 3*dir instead of the
				// curve's last sample.
				currentPos=tempPos+3*dir;
				tempPos =  currentPos;
				return currentPos;
			} else {
				float posVal = currentCurve.Evaluate(timeCount)*dir*3f;
				if(currentPos==tempPos) {
					// Once the car is more than a lane width from its start lane, tempPos moves
					// one lane further so later taps treat that lane as reached.
					if(Mathf.Abs(currentPos-transform.position.x)>3f) tempPos =  currentPos + 3*dir;
				}
				// The Animator "direction" value comes from the rotation curve paired with the
				// active turn curve, signed by dir.
				PlayerCar.instance.anim.SetFloat(ID_CAR_DIRECTION, currentCurve==turnCurve_0?rotationCurve_0.Evaluate(timeCount)*dir:rotationCurve_1.Evaluate(timeCount)*dir);
				return currentPos+posVal;
			}
		} else {
			// A backward run ends when timeCount falls to 0, and the car settles back on tempPos.
			if(timeCount <= totalTimeCount) {
				timeCount = 0.0f;
				isTurning = false;
				Debug.Log("turn end, currentPos = "+ currentPos);
				currentPos = tempPos;
				return currentPos;
			} else {
				float posVal = currentCurve.Evaluate(timeCount)*dir*3f;
				PlayerCar.instance.anim.SetFloat(ID_CAR_DIRECTION, currentCurve==turnCurve_0? -rotationCurve_0.Evaluate(timeCount)*dir : -rotationCurve_1.Evaluate(timeCount)*dir);
				return tempPos+posVal;
			}
		}
	}
	

	/// <summary>
	/// With no turn active, this starts one. During a forward right turn, a second tap either
	/// switches to turnCurve_1 (end time 1.7) or, if already on it, rebases currentPos to tempPos
	/// and continues into another lane. During a backward run it resumes forward; during a left
	/// turn it reverses onto turnCurve_0.
	/// </summary>
	public void turnRight() {
		if(isTurning) {
			if(dir == 1) {
				if(countDirection == 1) {//go;
					if(currentPos>2) return;
					if (currentCurve==turnCurve_1 && tempPos!=currentPos) { // second click if near curve_1
						if (tempPos>2) return;
						Debug.Log("go for addition lane");
						dir=1;
						isTurning=true;
						currentPos=tempPos;
						// Resumes at the curve time whose value equals the fraction of a lane
						// already covered; 1.5 units from currentPos gives y = 0.5.
						timeCount=	findXOnAnimationCurve(Mathf.Abs(currentPos-transform.position.x)*0.333f,currentCurve);							
					} else if(currentCurve==turnCurve_0) {//(first) turn right lane change
						totalTimeCount = 1.7f; // turn right on curve
						dir=1;
						currentCurve=turnCurve_1; // straight now
						timeCount=	findXOnAnimationCurve(Mathf.Abs(currentPos-transform.position.x)*0.333f,currentCurve);
						isTurning=true;
					}
				} else {//back
					Debug.Log("going back again");
					countDirection=1;
					totalTimeCount =1.0f;
				}
			} else {
				if(currentCurve == turnCurve_1) {
					// Maps the remaining distance to tempPos onto turnCurve_0 time, so the
					// reversal starts from where the car is.
					timeCount=	findXOnAnimationCurve(Mathf.Abs(transform.position.x-tempPos)/3f,turnCurve_0); // straight to turn curve
				} else {
					timeCount=	findXOnAnimationCurve(currentCurve.Evaluate(timeCount),turnCurve_0);
				}
				currentCurve = turnCurve_0;
				countDirection=-1;
				totalTimeCount =0.0f;
			}
		} else { // first turn right
			if(currentPos>5.5f) return;
			countDirection=1;
			totalTimeCount =1.0f;
			startTurn(1);
		}
	}

	/// <summary>
	/// Mirror of turnRight for direction -1, with the same tap rules and guards at -2 and -5.5.
	/// </summary>
	public void turnLeft() {
		if(isTurning) {
			if(dir == -1) {
				if(countDirection == 1) {//go;
					if(currentPos<-2) return;
					if (currentCurve==turnCurve_1 && tempPos!=currentPos) {
						if (tempPos<-2) return;
						Debug.Log("go for addition lane");
						dir=-1;
						isTurning=true;
						currentPos=tempPos;
						timeCount=	findXOnAnimationCurve(Mathf.Abs(currentPos-transform.position.x)*0.333f,currentCurve);							
					} else {
						totalTimeCount = 1.7f;
						dir=-1;
						currentCurve=turnCurve_1;
						timeCount=	findXOnAnimationCurve(Mathf.Abs(currentPos-transform.position.x)*0.333f,currentCurve);
						isTurning=true;
					}
				} else {//back
					countDirection=1;
					totalTimeCount =1.0f;
				}
			} else {
				if(currentCurve == turnCurve_1) {
					timeCount=	findXOnAnimationCurve((transform.position.x-tempPos)/3f,turnCurve_0);

				} else {
					timeCount=	findXOnAnimationCurve(currentCurve.Evaluate(timeCount),turnCurve_0);
				}
				currentCurve = turnCurve_0;
				countDirection=-1;
				totalTimeCount =0.0f;
			}
		} else { // first turn left
			if(currentPos<-5.5f) return;
			countDirection=1;
			totalTimeCount =1.0f;
			startTurn(-1);
		}
	}	
	
	/// <summary>
	/// Bisection for the time at which an increasing curve reaches y, searching between 0 and the
	/// last key's time. After six halvings the result is within (last key time)/128 of the
	/// crossing, about 0.008 for a curve ending at 1.0. A y above the curve's maximum drives the
	/// result toward the last key time.
	/// </summary>
	private float findXOnAnimationCurve(float y, AnimationCurve curve) {
		float result=0;
		float x0=curve.keys[curve.length-1].time;
		float x1=0;
		float xnew=(x0+x1)*0.5f;
		result = curve.Evaluate(xnew);
		
		for(int i=0; i<6; i++) {
			if (result < y) {
				x1 = xnew;
			} else {
				x0 = xnew;
			}
			xnew = (x0+x1)*0.5f;
			result = curve.Evaluate(xnew);
		}
		return xnew;
	}
	
	
	/// <summary>
	/// Casts a side ray in the turn direction. A mine triggers the landmine handler; anything else
	/// shows a spark for 0.3 s and then reacts by the parent's tag.
	/// </summary>
	private void checkCollision() {
		PlayerRayCaster.HitInfo hitInfo = raycaster.castRaySide(dir);
        if (hitInfo != null)
        {
            if (hitInfo.go.tag.Equals("mine"))
            {
                PlayerCar.instance.onLandmine();
                // SendMessage calls a method named Destroy on the hit object's components.
                hitInfo.go.SendMessage("Destroy");
            }
            else
            {
                PlayerCar.instance.hitSpark.transform.position = hitInfo.hitPos;
                PlayerCar.instance.hitSpark.GetComponent<HitSpark>().turnON();
                PlayerCar.instance.hitSpark.GetComponent<HitSpark>().turnOffInSec(0.3f);

                if (hitInfo.go.transform.parent.tag.Equals("car")) {
					Car car = hitInfo.go.transform.parent.GetComponent<Car>();
					if(car==null) return;
					// Passing -dir pushes the other car away from the player.
					car.bumpFromSide(-dir,hitInfo.hitPos);
				} else if(hitInfo.go.transform.parent.tag.Equals("police")) {
					PoliceCarV2 police = hitInfo.go.transform.parent.GetComponent<PoliceCarV2>();
					if(police==null) return;
					// If the police car does not give way, the opposite turn call sends this car
					// back toward its lane.
					if(!police.bumpFromSide(-dir)) {
						transform.position = new Vector3(transform.position.x,transform.position.y,transform.position.z);
						if(dir==1) turnLeft();
						else turnRight();
					}
				} else if(hitInfo.go.transform.parent.tag.Equals("Player")) {
					OpponentCar op = hitInfo.go.transform.parent.GetComponent<OpponentCar>();
					if(op==null) return;
					if(!op.isGrounded) return;
					// When the player has a shield, both cars take slam damage, and the player
					// bounces back only if the opponent is also shielded; without a shield the
					// player always bounces back.
					if(PlayerCar.instance.getShield()) {
						if(op.isShielded) {
							transform.position = new Vector3(transform.position.x,transform.position.y,transform.position.z);
							if(dir==1) turnLeft();
							else turnRight();
						}
						PlayerCar.instance.takeDamageShieldSlam();
						op.takeDamageShieldSlam();
					} else {
						transform.position = new Vector3(transform.position.x,transform.position.y,transform.position.z);
						if(dir==1) turnLeft();
						else turnRight();
					}
				}
            }
        }
		
	}
	
	// Behavior for all platform devices
	
	public void turnRight(bool b){
		// Sets the steering direction to hold and rebases currentPos, which executeTurn(bool)
		// offsets from.
		steeringDir = 1;
		currentPos = transform.position.x;
	}
	
	public void turnLeft(bool b){
		steeringDir = -1;
		currentPos = transform.position.x;
	}
	
	public float executeTurn(bool b){
		
		// The angle moves 2 units per second toward steeringDir and is clamped to [-1,1], so full
		// lock takes 0.5 s from straight.
		steeringAngle = steeringAngle + Time.deltaTime * steeringDir / 0.5f;
		if(steeringAngle > 1)
			steeringAngle = 1;
		else if (steeringAngle < -1)
			steeringAngle = -1;
		
		float speed = player.getSpeed();
		// A floor of 30 keeps steering effective at low speed.
		if(speed < 30)
			speed = 30;
		
		float lateralSpeed = steeringAngle * speed / 3;
		
		// Offset from currentPos rather than the live x: at angle 1 and speed 30 the lateral speed
		// is 10, so a 0.02 s frame returns currentPos+0.2.
		return currentPos + lateralSpeed * Time.deltaTime;
	}
}
