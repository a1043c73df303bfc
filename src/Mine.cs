using UnityEngine;

/// <summary>
/// Landmine on a collider tagged "mine". The player's rays call PlayerCar.onLandmine for the damage
/// and Destroy (directly or by SendMessage) for the blast: the explosion and the mine's removal.
/// </summary>
public class Mine : MonoBehaviour {

	public GameObject explosionEffect;

	public void Destroy(){
		if (explosionEffect != null)
			Instantiate (explosionEffect, transform.position, Quaternion.identity);
		if (PlayerCar.instance != null)
			PlayerCar.instance.sfxManager.playMapExplosion ();
		Destroy (gameObject);
	}
}
