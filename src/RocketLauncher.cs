using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Rocket tech on a car. The caller sets the statics, then launch(): the rocket homes in on the
/// target over flightTime seconds and explodes on it. "Enemy" hits the helicopter, "police" the
/// police car furthest ahead, "car" the nearest traffic ahead, "Player" targetPlayer (the local car
/// takes takeDamageByRocket(owner name), a remote copy is knocked up). The local player's rockets
/// also wreck traffic and police within splashRadius and count for its missions.
/// </summary>
public class RocketLauncher : MonoBehaviour {

	public static string targetTag;
	public static GameObject targetPlayer;
	public static GameObject ownerOfLastRocket;

	public GameObject rocketPrefab;
	public GameObject explosionPrefab;
	public float flightTime = 0.8f;
	public float splashRadius = 8f;

	class Rocket {
		public string tag;
		public GameObject owner;
		public Transform target;
		public Vector3 start;
		public Vector3 end;
		public float t;
		public GameObject body;
	}

	private List<Rocket> rockets = new List<Rocket> ();

	public void launch(){
		Rocket r = new Rocket ();
		r.tag = targetTag;
		r.owner = ownerOfLastRocket;
		r.start = transform.position;
		float ownerZ = (r.owner != null) ? r.owner.transform.position.z : r.start.z;
		r.target = findTarget (r.tag, ownerZ);
		// With nothing to aim at, the rocket flies 60 units straight ahead.
		r.end = (r.target != null) ? r.target.position : r.start + Vector3.forward * 60;
		if (rocketPrefab != null)
			r.body = Instantiate (rocketPrefab, r.start, Quaternion.identity) as GameObject;
		rockets.Add (r);
	}

	/// <summary>
	/// WeaponController.LaunchWeapon sends "Shoot" to its launcher objects: on a remote opponent
	/// (OpponentCar.onRocketButtonClick, after PhotoCarInit.onRocket set the statics) this launcher
	/// then flies the rocket, so the local player it targets takes the hit.
	/// </summary>
	void Shoot(){
		launch ();
	}

	Transform findTarget(string tag, float ownerZ){
		if (tag == "Enemy")
			return (Helicopter.instance != null && Helicopter.instance.gameObject.activeSelf) ? Helicopter.instance.transform : null;
		if (tag == "Player")
			return (targetPlayer != null) ? targetPlayer.transform : null;
		if (CarGenerator.instance == null)
			return null;

		Transform found = null;
		if (tag == "police") {
			// Same pick as PlayerCar.onRocketButtonClick: the active police car furthest ahead. That
			// pick also counts a wreck still on the road; with no police car left to wreck, the
			// rocket goes for the traffic, next in the order.
			foreach (PoliceCarV2 police in CarGenerator.instance.getListActivePolicecar ())
				if (!police.isWrecked () && police.transform.position.z > ownerZ
				    && (found == null || police.transform.position.z > found.position.z))
					found = police.transform;
			if (found == null)
				return findTarget ("car", ownerZ);
		} else if (tag == "car") {
			foreach (Car car in CarGenerator.instance.getListActiveNpcCar ())
				if (!car.isWrecked () && car.transform.position.z > ownerZ
				    && (found == null || car.transform.position.z < found.position.z))
					found = car.transform;
		}
		return found;
	}

	void Update () {
		for (int i = rockets.Count - 1; i >= 0; i--) {
			Rocket r = rockets [i];
			r.t += Time.deltaTime / flightTime;
			if (r.target != null && r.target.gameObject.activeInHierarchy)
				r.end = r.target.position;
			if (r.body != null)
				r.body.transform.position = Vector3.Lerp (r.start, r.end, Mathf.Min (r.t, 1));
			if (r.t >= 1) {
				rockets.RemoveAt (i);
				explode (r);
			}
		}
	}

	void explode(Rocket r){
		if (r.body != null)
			Destroy (r.body);
		if (explosionPrefab != null)
			Instantiate (explosionPrefab, r.end, Quaternion.identity);

		bool isLocal = PlayerCar.instance != null && r.owner == PlayerCar.instance.gameObject;
		int hits = 0;
		int carWrecks = 0;

		if (r.tag == "Player") {
			if (r.target != null) {
				PlayerCar player = r.target.GetComponent<PlayerCar> ();
				OpponentCar opponent = r.target.GetComponent<OpponentCar> ();
				if (player != null && player.enabled)
					player.takeDamageByRocket ((r.owner != null) ? r.owner.name : string.Empty);
				else if (opponent != null && opponent.enabled)
					opponent.onRocketHit ();
				hits++;
			}
		} else if (!isLocal) {
			// Another player's rocket at its own traffic: that traffic lives on its client only.
			return;
		} else if (r.tag == "Enemy") {
			if (r.target != null) {
				Helicopter.instance.getHit ();
				hits++;
			}
		} else if (r.target != null) {
			carWrecks += wreck (r.target);
		}

		if (isLocal) {
			foreach (Collider col in Physics.OverlapSphere (r.end, splashRadius))
				if (col.transform.parent != null && (col.gameObject.tag.Equals ("car") || col.gameObject.tag.Equals ("police")))
					carWrecks += wreck (col.transform.parent);
			if (carWrecks > CarInfo.maxCarwreckWithOneRocket)
				CarInfo.maxCarwreckWithOneRocket = carWrecks;
			if (MissionGrid.list_missionVar != null)
				MissionGrid.list_missionVar [MissionGrid.RocketDamageCount] += hits + carWrecks;
		}
	}

	/// <summary>
	/// Wrecks the traffic or police car on t; 1 when it was still driving, else 0.
	/// </summary>
	int wreck(Transform t){
		Car car = t.GetComponent<Car> ();
		PoliceCarV2 police = t.GetComponent<PoliceCarV2> ();
		if (car != null && !car.isWrecked ()) {
			car.hitByShockWave ();
			return 1;
		}
		if (police != null && !police.isWrecked ()) {
			police.onWreck ();
			return 1;
		}
		return 0;
	}
}
