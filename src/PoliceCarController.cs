/*
 * Reports how far this car sits ahead of the player car along the world z axis.
 */
using UnityEngine;

public class PoliceCarController : MonoBehaviour {
	
	public PoliceCarV2 action;
	
	private float deltaDis;
	private Transform pTrans;
	
	
	void Awake() {
		pTrans = PlayerCar.instance.transform;
	}
	
	public float getDeltaDistance() {
		// Positive when this car has the larger z; for example, 120 minus 100 gives 20.
		deltaDis = transform.position.z-pTrans.position.z;
		return deltaDis;
	}
}
