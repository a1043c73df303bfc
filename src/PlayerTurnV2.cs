/*
 * Steers the car between lanes at multiples of 3 from -6 to 6. Each left/right input sets a target
 * lane endX, and executeTurn, polled every frame, returns the next x. The car first ramps its
 * steering angle, then switches to a straightening phase once a quarter second of travel would
 * reach the target, eases its velocity in, and snaps onto the lane. Side hits during a turn can
 * issue the opposite input to bounce back, and leaving the ±6.5 band resets the turn to the outer
 * lane.
 */
using UnityEngine;


public class PlayerTurnV2 : MonoBehaviour
{
	private int ID_CAR_DIRECTION = Animator.StringToHash("direction");
	/// <summary>
	/// slidefactor is the share of the current lateral velocity kept while straightening;
	/// xzSpeedFactor divides forward speed to give lateral speed at full steering.
	/// </summary>
	public float slidefactor = 0.5f;
	public float xzSpeedFactor = 2f;

	float maxT = 1.0f;
	float t = 0.0f;
	//State
	bool isTurning = false;
	
	AnimationCurve currentCurve;
	
	float currentX;
	float tempX;
	float startX;
	float endX;
	int dir = 0;
	float totalTimeCount = 1.0f;//Default AnimationCurve Finish Time
	int countDirection = 1;//AnimationCurve Direction
	bool isBackingUp = false;
	float turnTime = 0;
	
	private Animator anim;
	private PlayerRayCaster raycaster;
	public ComboDisplay comboDisplay;
	private PlayerCar player;
	private float maxAngle = 18f;


	private int steeringDir = 0;//-1 = left, 0 = straight, 1 = right
	private float steeringAngle = 0;
	private bool isSteeringStraight = false;// Used for straightening the car in the right direction

	void Awake() {
		anim = GetComponent<Animator>();
		raycaster = GetComponent<PlayerRayCaster>();
		player = GetComponent<PlayerCar>();
	}
	
	// Use this for initialization
	void Start () {
		currentX = transform.position.x;
		startX = currentX;
		tempX = currentX;
		endX = currentX;
	}

	/// <summary>
	/// Returns the target lane, not the current x.
	/// </summary>
	public float getLanePos() {
		return endX;
	}

	/// <summary>
	/// Same reactions as the ray hit handling elsewhere, plus a hit sound for police and opponents;
	/// the mapItem check sits inside the parent test, so it only runs for objects with a parent.
	/// </summary>
	void checkCollision(int dir) {
		
		PlayerRayCaster.HitInfo hitInfo = raycaster.castRaySide(dir);
        if (hitInfo != null)
        {

            if (hitInfo.go.tag.Equals("mine"))
            {
                PlayerCar.instance.onLandmine();
	        	hitInfo.go.SendMessage("Destroy");
            }
            else 
            {				
				PlayerCar.instance.hitSpark.transform.position = hitInfo.hitPos;
				PlayerCar.instance.hitSpark.GetComponent<HitSpark>().turnON();
				PlayerCar.instance.hitSpark.GetComponent<HitSpark>().turnOffInSec(0.3f);

                if(hitInfo.go.transform.parent !=null)
                {
                    if (hitInfo.go.transform.parent.tag.Equals("car"))
                    {
                        Car car = hitInfo.go.transform.parent.GetComponent<Car>();
                        if (car == null) return;
                        car.bumpFromSide(-dir, hitInfo.hitPos);
                    }
                    else if (hitInfo.go.transform.parent.tag.Equals("police"))
                    {
                        PoliceCarV2 police = hitInfo.go.transform.parent.GetComponent<PoliceCarV2>();
                        if (police == null) return;
                        PlayerCar.instance.sfxManager.playHitBehind();
                        if (!police.bumpFromSide(-dir))
                        {
                            transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                            if (dir == 1) turnLeft(true);
                            else turnRight(true);
                        }
                    }
                    else if (hitInfo.go.transform.parent.tag.Equals("Player"))
                    {
                        OpponentCar op = hitInfo.go.transform.parent.GetComponent<OpponentCar>();
                        if (op == null) return;
                        PlayerCar.instance.sfxManager.playHitBehind();
                        if (!op.isGrounded) return;
                        if (PlayerCar.instance.getShield())
                        {
                            if (op.isShielded)
                            {
                                transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                                if (dir == 1) turnLeft(true);
                                else turnRight(true);
                            }
                            PlayerCar.instance.takeDamageShieldSlam();
                            op.takeDamageShieldSlam();
                        }
                        else
                        {
                            transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                            if (dir == 1) turnLeft(true);
                            else turnRight(true);

                        }
                    }
                    else if (hitInfo.go.tag.Equals("mapItem"))
                    {
                        hitInfo.go.GetComponent<MapItem>().Activate();
                    }
                }

            }
        }
		
	}
	
	/// <summary>
	/// The first tap picks the nearest lane to the right of the current x and zeroes the angle; a
	/// repeat tap while already steering right adds one more lane. For example x=1.2 gives endX 3,
	/// and a second tap gives 6.
	/// </summary>
	public void turnRight(bool b){
		if(endX < 6f){
			isSteeringStraight = false;
			startX = transform.position.x;
			if(steeringDir != 1){
				steeringAngle = 0;
				endX = findNearEndPos(1);
			}
			else
				endX = endX + 3;
			
			steeringDir = 1;
			isTurning = true;
		}
	}
	
	public void turnLeft(bool b){
		if(endX > -6f){
			startX = transform.position.x;
			isSteeringStraight = false;
			if(steeringDir != -1){
				steeringAngle = 0;
				endX = findNearEndPos(-1);
			}
			else
				endX = endX - 3;

			steeringDir = -1;
			isTurning = true;
		}
	}
	
	/// <summary>
	/// Strict comparisons send a car sitting on a lane to the next one, so x=0 gives -3 going left
	/// and 3 going right; anything beyond an edge lane returns that edge.
	/// </summary>
	public int findNearEndPos(int dir){
		float curPos = transform.position.x;
		if(dir == -1){
			if(curPos > 3)
				return 3;
			else if(curPos > 0)
				return 0;
			else if(curPos > -3)
				return -3;
			else
				return -6;
		}
		else{
			if(curPos < -3)
				return -3;
			else if(curPos < 0)
				return 0;
			else if(curPos < 3)
				return 3;
			else
				return 6;
		}
	}


	public float executeTurn(bool b){

		// When idle, the animator is centered and x is held at the target lane.
		if(isTurning == false) {
			PlayerCar.instance.anim.SetFloat(ID_CAR_DIRECTION, 0);
			return endX;
		}
		else if (PlayerCar.instance.transform.position.x < -6.5f || PlayerCar.instance.transform.position.x > 6.5f) {
			// Outside ±6.5 the turn stops and the target is pinned to the outer lane on that side.
			resetTurn(PlayerCar.instance.transform.position.x < 0f ? -6 : 6);
			return endX;
		}


		checkCollision(steeringDir);

			float speed = player.getSpeed();
			
			if(speed < 30)
				speed = 30;


			// Velocity needed to close the gap in 0.25 s, plus slidefactor times the current
			// velocity; the angle is then recomputed from it. With endX 3, x 2.5, angle 0.5, speed
			// 40 and factor 2, this gives 10 current, 2 base, 7 total and a new angle of 0.35.
			if(isSteeringStraight){
				//(DestinationValue - CurrentValue) / DesiredTime + SlideFactor * CurrentValue
				float currentVelocity = steeringAngle * speed / xzSpeedFactor;

				float curPosX = player.transform.position.x;

				float baseVelocity = (endX - curPosX) / 0.25f;
				float baseVelocityFactored = baseVelocity + slidefactor * currentVelocity;

				steeringAngle = baseVelocityFactored * xzSpeedFactor / speed; 


				float destinatedX = curPosX + baseVelocityFactored * Time.deltaTime;

				PlayerCar.instance.anim.SetFloat(ID_CAR_DIRECTION, steeringAngle * 2f);

				// Reaching or passing the target in the steering direction snaps to endX and ends
				// the turn.
				if(steeringDir == -1 && destinatedX <= endX){
					destinatedX = endX;
					isTurning = false;
					isSteeringStraight = false;
					steeringAngle = 0;
					PlayerCar.instance.anim.SetFloat(ID_CAR_DIRECTION, steeringAngle);
				} else if(steeringDir == 1 && destinatedX >= endX){
					destinatedX = endX;
					isTurning = false;
					isSteeringStraight = false;
					steeringAngle = 0;
					PlayerCar.instance.anim.SetFloat(ID_CAR_DIRECTION, steeringAngle);
				}

				return destinatedX;
			}

			// Ramp phase: the angle changes 2 per second, clamped to [-1,1].
			steeringAngle = steeringAngle + Time.deltaTime * steeringDir / 0.5f;
			if(steeringAngle > 1)
				steeringAngle = 1;
			else if (steeringAngle < -1)
				steeringAngle = -1;
		
			PlayerCar.instance.anim.SetFloat(ID_CAR_DIRECTION, steeringAngle * 2f);

			float lateralVelocity = steeringAngle * speed / xzSpeedFactor;

			float curPos = player.transform.position.x;

			// Straightening starts once a quarter second at the current lateral velocity covers
			// the gap; for a 3-unit gap at speed 30 that is at angle 0.4, giving a velocity of 6.
			if(Mathf.Abs(lateralVelocity * 0.25f) >= Mathf.Abs(endX - curPos)){
				isSteeringStraight = true;
			}

			return  curPos + lateralVelocity * Time.deltaTime;

	}

	/// <summary>
	/// steeringDir is left unchanged, so a later tap in the same direction adds 3 to endX instead
	/// of recomputing the nearest lane.
	/// </summary>
	public void resetTurn(float _endpos)
	{
		isTurning = false;
		isSteeringStraight = false;
		endX = _endpos;
		steeringAngle = 0;

	}
}
