/*
 * Once at spawn, pushes each child that has a rigidbody by random x and y within ±Force and a
 * fixed Force.z.
 */
using UnityEngine;

public class HeliExplosion : MonoBehaviour {
	public Vector3 Force;
	public Transform exploPos;

	void Start () {
		for (int i=0; i<transform.childCount; i++) {
			if(transform.GetChild(i).rigidbody!=null){
				transform.GetChild(i).rigidbody.AddForce(Random.Range(-Force.x,Force.x),Random.Range(-Force.y,Force.y),Force.z);
			}
		}
	}
}
