using UnityEngine;
using System.Collections;

/// <summary>
/// Military helicopter. StageMaster.turnOnHeli activates it and calls enterHeli: it flies in from
/// behind and hovers 8 up and 15 ahead of the player. While ShootBullet is set it fires Vulcan bursts
/// at the player. It goes down after maxHits hits (rocket, shockwave, gun) and flies off after
/// stayTime seconds. The object must be tagged "Enemy" and hold a collider.
/// </summary>
public class Helicopter : MonoBehaviour {

	public const string GunOwner = "helicopter_military";
	public static Helicopter instance;

	public bool ShootBullet;
	public int maxHits = 3;
	public float stayTime = 30f;
	public GameObject explosionPrefab;

	private int hits;
	private bool isEntered;
	private bool isLeaving;
	private float timer;
	private float fireCooldown;

	void Awake () {
		// The scene keeps it active until Start, so the instance is set before the first entrance.
		instance = this;
		gameObject.tag = "Enemy";
	}

	void Start () {
		if (!isEntered)
			gameObject.SetActive (false);
	}

	public void enterHeli(){
		isEntered = true;
		isLeaving = false;
		hits = 0;
		timer = 0;
		fireCooldown = 2;
		if (PlayerCar.instance != null) {
			Vector3 p = PlayerCar.instance.transform.position;
			transform.position = new Vector3 (p.x, 12, p.z - 20);
		}
	}

	void Update () {
		if (PlayerCar.instance == null)
			return;
		Vector3 p = PlayerCar.instance.transform.position;
		timer += Time.deltaTime;

		if (isLeaving) {
			transform.position += new Vector3 (0, 5, PlayerCar.instance.getSpeed () + 30) * Time.deltaTime;
			if (timer > 3)
				hide ();
			return;
		}

		Vector3 hover = new Vector3 (p.x, 8, p.z + 15);
		// Eases toward the hover point; faster along z so it keeps pace with the player.
		Vector3 pos = Vector3.Lerp (transform.position, hover, 3 * Time.deltaTime);
		transform.position = new Vector3 (pos.x, pos.y, Mathf.Lerp (transform.position.z, hover.z, 5 * Time.deltaTime));

		if (timer > stayTime) {
			isLeaving = true;
			timer = 0;
			return;
		}

		fireCooldown -= Time.deltaTime;
		if (ShootBullet && fireCooldown <= 0) {
			fireCooldown = Random.Range (2.5f, 4f);
			StartCoroutine (burst ());
		}
	}

	/// <summary>
	/// Six Vulcan rounds, 0.12 s apart.
	/// </summary>
	IEnumerator burst(){
		for (int i = 0; i < 6; i++) {
			if (isLeaving || !gameObject.activeSelf || PlayerCar.instance == null || PlayerCar.instance.isWrecked)
				yield break;
			PlayerCar.instance.takeDamageByVolcan (GunOwner);
			yield return new WaitForSeconds (0.12f);
		}
	}

	public void getHit(){
		if (isLeaving || !gameObject.activeSelf)
			return;
		hits++;
		if (hits < maxHits)
			return;

		if (StageMaster.current != null)
			StageMaster.current.heliDestroyCount++;
		if (HeatDisplay.current != null)
			HeatDisplay.current.addHeatEXP (HeatDisplay.HELI_EXP);
		if (explosionPrefab != null)
			Instantiate (explosionPrefab, transform.position, Quaternion.identity);
		hide ();
	}

	void hide(){
		isEntered = false;
		isLeaving = false;
		gameObject.SetActive (false);
	}
}
