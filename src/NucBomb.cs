using UnityEngine;
using System.Collections;

/// <summary>
/// The nuke map item. Picked up locally it is sent to the other players in the room (unless the
/// rules say NUKE_NO_BROADCAST) and, after the countdown, wrecks the traffic and police within
/// blastRadius of the local player. A nuke from another player hurts the local player under
/// NUKE_RED like a landmine unless it is dodged (turbo, charge, invincibility); under NUKE_GREEN it
/// clears the local traffic as well. Keep it on an object that is always active.
/// </summary>
public class NucBomb : MonoBehaviour {

	public float countdown = 3f;
	public float blastRadius = 60f;
	public GameObject explosionEffect;

	public void onBombTriggered(bool local){
		int effect = (StageMaster.current != null) ? StageMaster.current.nukeEffect : StageMaster.NUKE_NO_BROADCAST;

		if (local && effect != StageMaster.NUKE_NO_BROADCAST && PhotonNetwork.inRoom && PhotonMain.instance != null)
			PhotonMain.instance.photonView.RPC ("activateNuc", PhotonTargets.Others);

		if (PlayerCar.instance == null)
			return;
		PlayerCar.instance.sfxManager.playNucCountdown ();

		bool hitsMe = !local && effect == StageMaster.NUKE_RED;
		if (hitsMe)
			PlayerCar.instance.ListenToNukeDodge ();
		StartCoroutine (detonate (hitsMe));
	}

	IEnumerator detonate(bool hitsMe){
		yield return new WaitForSeconds (countdown);
		PlayerCar player = PlayerCar.instance;
		if (player == null)
			yield break;

		player.sfxManager.playMapExplosion ();
		if (explosionEffect != null)
			Instantiate (explosionEffect, player.transform.position, Quaternion.identity);

		if (hitsMe) {
			// onLandmine counts the dodge when the player is invincible or charging, else it hits.
			if (!player.isWrecked)
				player.onLandmine ();
			yield break;
		}

		if (CarGenerator.instance == null)
			yield break;
		float z = player.transform.position.z;
		foreach (Car car in CarGenerator.instance.getListActiveNpcCar ())
			if (!car.isWrecked () && Mathf.Abs (car.transform.position.z - z) < blastRadius)
				car.hitByShockWave ();
		foreach (PoliceCarV2 police in CarGenerator.instance.getListActivePolicecar ())
			if (Mathf.Abs (police.transform.position.z - z) < blastRadius)
				police.onWreck ();
	}
}
