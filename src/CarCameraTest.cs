/*
 * Alternative follow camera that repositions itself in LateUpdate, after the car has moved for
 * that frame. It scales the car speed by 3.6, sets the camera further back as that value grows,
 * and eases its own Z toward the target.
 */
using UnityEngine;
using System.Collections;

public class CarCameraTest:MonoBehaviour {
	public float smoother = 1f;
	public Vector3 defaultPos = new Vector3(0, 8.8f, -6);
	public float variable;
	public float speedToReachMaxDistance;

	Quaternion finalAngle = Quaternion.Euler(new Vector3 (25f,0f,0f));

	public float tempDis;

	// Use this for initialization
	void Start () {

	}
	
	void LateUpdate () {
		transform.position = getNewPos ();
	}

	float m;
	bool lerp;

	float currentPlayerSpeed;
	Vector3 getNewPos(){
		float resultZpos = 0;
		float _y = PlayerCar.instance.transform.position.y + defaultPos.y;
		float _currentSpeed = PlayerCar.instance.getSpeed ()*3.6f;
		// Speed 100 scales to 360, giving -0.027027 * 360 - 5 ≈ -14.73 units behind the car;
		// easing starts from the camera's own Z, so at 60 fps t is 0.5 and half the gap closes
		// each frame.
		resultZpos = Mathf.Lerp (transform.position.z, PlayerCar.instance.transform.position.z + -0.027027f*(_currentSpeed)+-5, Time.deltaTime * 30);
		currentPlayerSpeed = PlayerCar.instance.getSpeed ();
		return new Vector3 (0, _y, resultZpos);
	}

	Quaternion getAngle(){
		float _speed = PlayerCar.instance.getSpeed ();
		// Pitch runs from 30 degrees at speed 0 down to 25 at speed 200, where it is held.
		if (_speed >= 200) {
			return finalAngle;
		}

		return Quaternion.Euler (new Vector3 (-0.025f * _speed + 30, 0f, 0f));
	}

	IEnumerator resetLerp(){
		yield return new WaitForSeconds (3f);
		lerp = false;
	}
}
