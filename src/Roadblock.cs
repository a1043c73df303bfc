using UnityEngine;

/// <summary>
/// One barrier of a roadblock set (CarGenerator.list_roadblockSet), the parent of colliders tagged
/// "CarBlock". A car ramming it from behind smashes it: its colliders stop counting as a block, so
/// the hit is taken once, and it is thrown ahead and removed after 3 seconds.
/// </summary>
public class Roadblock : MonoBehaviour {

	private bool isHit;

	public void hitFromBehind(){
		if (isHit)
			return;
		isHit = true;

		for (int i = 0; i < transform.childCount; i++)
			if (transform.GetChild (i).gameObject.tag.Equals ("CarBlock"))
				transform.GetChild (i).gameObject.tag = "Untagged";

		Rigidbody body = GetComponent<Rigidbody> ();
		if (body != null) {
			float speed = (PlayerCar.instance != null) ? PlayerCar.instance.getSpeed () : 20;
			body.constraints = RigidbodyConstraints.None;
			body.velocity = new Vector3 (Random.Range (-5, 5), 5, speed);
		}
		Destroy (gameObject, 3f);
	}
}
