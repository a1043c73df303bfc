using UnityEngine;
using System.Collections;

/// <summary>
/// Race-start countdown. startCountdown shows 3, 2, 1 and GO on the label, one step per second of
/// scaled time, and then lets the player drive by setting PlayerCar.instance.isReadyToPlay.
/// </summary>
public class Countdown : MonoBehaviour {
	public static Countdown instance;

	public UILabel label;

	// Both PlayerCar.Start and PhotonMain may start the countdown in the same race, so only the
	// first call counts.
	private bool isStarted = false;

	void Awake () {
		instance = this;
	}

	public void startCountdown () {
		if (isStarted) {
			return;
		}
		isStarted = true;
		StartCoroutine (countdownRoutine ());
	}

	private IEnumerator countdownRoutine () {
		for (int i = 3; i > 0; i--) {
			label.text = "" + i;
			yield return new WaitForSeconds (1f);
		}
		label.text = "GO!";
		if (PlayerCar.instance != null) {
			PlayerCar.instance.isReadyToPlay = true;
		}
		yield return new WaitForSeconds (1f);
		label.text = string.Empty;
	}
}
