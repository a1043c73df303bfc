/*
 * Makes its object follow a target from above and behind, easing each frame toward a point 8.8
 * units higher and 10 units back, on the track's centre line.
 */
using UnityEngine;
using System.Collections;

public class TraceOpponent : MonoBehaviour {

	public Transform target;

	public float smoother  = 1000f;
	public Vector3 defaultPos = new Vector3(0f,8.8f,-6f);
	Quaternion finalAngle = Quaternion.Euler(new Vector3(25f,0f,0f));
	public float variable;
	public float speedToReachMaxDistance;
	public float tempDis;

	public static TraceOpponent instance;
	float m;
	bool lerp;
	float currentPlayerSpeed;


	void Awake(){
		instance = this;
	}

	float s;
	float tempSpeed;
	float speedUsed;
	bool isSpeedJumped;

	public void Update(){
		
		// Without a target the object stays put; a Lerp factor of deltaTime*10 covers about a
		// sixth of the gap per frame at 60 fps.
		if(target!=null)
			transform.position = Vector3.Lerp (transform.position, getNewPos(), Time.deltaTime*10);
	}
	
	Vector3 getNewPos(){
		float newY = target.position.y +  defaultPos.y;
		float newZ =  target.position.z-10;
		return new Vector3(0, newY, newZ);
	}
	
	Quaternion getAngle(){
		float playerSpeed = PlayerCar.instance.getSpeed();
		if(playerSpeed<200){
			// Pitch falls from 30 degrees at speed 0 to 25 at speed 200, matching finalAngle
			// there.
			return Quaternion.Euler(new Vector3(-0.025f*playerSpeed+30f,0f,0f));
		}
		else{
			return finalAngle;
		}
			
	}

	IEnumerator resetLerp(){
		yield return new WaitForSeconds(3f);
		lerp = false;
	}
	
	public void notifyCarSpeedJump(){
		isSpeedJumped = true;
	}


}
