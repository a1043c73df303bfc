/*
 * Places the camera behind and above the player car each time outside code calls onUpdate; the
 * class has no Update of its own. onUpdate reads the car's speed and boost flags, maps the speed
 * to a base Z offset through evaluateZpos, adds an extra offset that depends on the boost, then
 * eases toward that target from the offset kept in lastZpos on the previous call. Camera X is
 * fixed at 0 and Y follows the car height plus defaultPos.y. Awake must run before the first
 * onUpdate so the easing starts from defaultPos.z.
 */
using UnityEngine;
using System.Collections;

public class CarCamera:MonoBehaviour {
	public float smoother = 1000f;
	public Vector3 defaultPos = new Vector3(0, 8.8f, -6);
	public float variable;
	public float speedToReachMaxDistance;

	/// <summary>
	/// With minSpeed (0 by default), this bounds the speed range mapped onto
	/// ZPosAtMinSpeed..ZPosAtMaxSpeed; for example speed 50 gives -4 + 0.5 * (-11) = -9.5.
	/// </summary>
	float maxSpeed =100;
	float minSpeed;
	public float ZPosAtMaxSpeed=-15;
	public float ZPosAtMinSpeed=-4;

	float ZposAccelMin;
	float ZposAccelMax=-7;

	Quaternion finalAngle = Quaternion.Euler(new Vector3 (25f,0f,0f));

	public float tempDis;

	public float lerpFactor = 2;

	AudioListener audiolistener;

	bool isSpeedJumped;

	/// <summary>
	/// The eased offset relative to the car's Z, kept between calls as the start point of the next
	/// Lerp.
	/// </summary>
	float lastZpos;

	float tempSpeed;
	float speedUsed;

	void Awake ()
	{
		// Seeding with the default offset makes the first frame ease from -6 instead of from 0.
		lastZpos = defaultPos.z;
		audiolistener = GetComponent<AudioListener> ();
	}
	float m,s;
	bool lerp;

	float currentPlayerSpeed;
	public void onUpdate ()
	{
		float previousZpos = lastZpos;
		float currentSpeed = PlayerCar.instance.getSpeed ();
		float additional = 0;
		// Reset on every call, so the faster factor of 10 lasts only while a boost is active.
		lerpFactor = 2;
		bool isNitroBoosted = PlayerCar.instance.mNitro.isSpeedBoost();
		bool isTurboNow = PlayerCar.instance.getTurbo();
		bool isTailgating = PlayerCar.instance.followBoost>1f;
		bool isChargeFeverUp = PlayerCar.instance.isChargeBoosted();
		bool isInvincible = PlayerCar.instance.isInvinceable();

		// Checked in priority order and only the first match applies; turbo with nitro and
		// tailgating gives -7 - 2 - 1 = -10 units further back.
		if(isTurboNow)
		{
			additional = -7
					+ ((isNitroBoosted) ? -2 : 0)
					+ ((isTailgating) ? -1 : 0);
			lerpFactor = 10;
		}else if(isChargeFeverUp || isInvincible){
			additional = -7;
			lerpFactor = 10;
		}else if(isNitroBoosted){
			additional = -5;
			lerpFactor = 10;
		}else if(isTailgating){
			additional = -2;
			lerpFactor = 2;
		}

		float newY = PlayerCar.instance.transform.position.y + defaultPos.y;
		float carZpos = evaluateZpos (minSpeed, maxSpeed, currentSpeed, ZPosAtMinSpeed, ZPosAtMaxSpeed);
		float accelZpos = evaluateZpos (0, 1, additional, ZposAccelMin, ZposAccelMax);

		// Target offset behind the car; for example speed 100 under nitro alone gives -15 + -5 =
		// -20.
		float futureZpos = carZpos+additional+0f;
		// At 60 fps a factor of 10 gives t of about 0.167, closing a sixth of the remaining gap
		// per call, while a factor of 2 closes about a thirtieth; Lerp clamps t above 1, which
		// snaps to the target.
		float resultZpos = Mathf.Lerp (previousZpos, futureZpos, Time.deltaTime * lerpFactor);
		lastZpos = resultZpos;
		// Only the offset is eased; adding it to the car's current Z keeps the camera locked to
		// the car's forward motion.
		transform.position = new Vector3 (0, newY, PlayerCar.instance.transform.position.z+resultZpos);
	}

	/// <summary>
	/// Evaluates the output Zpos by zooming out in level of progress between min and max
	/// </summary>
	/// <returns>The Zpos of player relative to car base Zpos.</returns>
	/// <param name="min">Minimum progress bound.</param>
	/// <param name="max">Max.</param>
	/// <param name="progress">Progress.</param>
	/// <param name="minResultZpos">Result zpos for when it is <= min.</param>
	/// <param name="maxResultZpos">Result zpos for when it is >= max.</param>
	float evaluateZpos(float min, float max, float progress, float minResultZpos, float maxResultZpos)
	{
		float finalZpos = 0;
		if(progress>max){
			return maxResultZpos;
		}else if(progress < min){
			return minResultZpos;
		}else{
			//********** factoring progress out of "min-max range"
			float truePro = (progress - min)/(max-min);

			// Linear interpolation; with min 0, max 100, progress 25 and results -4 to -15, this
			// gives 0.25 * (-11) + (-4) = -6.75.
			finalZpos = truePro * (maxResultZpos-minResultZpos)+minResultZpos;
			return finalZpos;
		}
	}

	Quaternion getAngle ()
	{
		float _speed = PlayerCar.instance.getSpeed ();
		// The formula below gives 30 degrees of pitch at speed 0, falling 0.025 per unit, and
		// reaches 25 at speed 200, so this cap joins it without a jump.
		if (_speed >= 200) {
			return finalAngle;
		}

		return Quaternion.Euler (new Vector3 (-0.025f * _speed + 30, 0f, 0f));
	}

	IEnumerator resetLerp ()
	{
		// Run as a coroutine, this clears lerp three seconds after it starts.
		yield return new WaitForSeconds (3f);
		lerp = false;
	}

	public void notifyCarSpeedJump ()
	{
		isSpeedJumped = true;
	}
}
