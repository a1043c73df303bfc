using UnityEngine;
using System.Collections;

/// <summary>
/// Revive offer of the single-player run. CarHP starts onEnter when the HP runs out while
/// getReviveCount() is 1 or less, so a run can be revived twice. The car lies wrecked while the
/// offer shows; onReviveBtn puts it back on the road with full HP, while onDeclineBtn or letting
/// the time run out ends the run through StageMaster.onWrecked.
/// </summary>
public class RevivePanel : MonoBehaviour {
	public UILabel labelMessage;
	public float decisionTime = 5f;

	public bool isDisplaying = false;

	private int reviveCount = 0;
	private bool isDecided;
	private bool isRevived;

	void Start () {
		// The panel is only seen during an offer.
		if (!isDisplaying) {
			gameObject.SetActive (false);
		}
	}

	public int getReviveCount () {
		return reviveCount;
	}

	/// <summary>
	/// The offer shows after delay seconds, so the wreck is seen first. Runs on CarHP, since this
	/// panel is hidden until then.
	/// </summary>
	public IEnumerator onEnter (int delay) {
		isDisplaying = true;
		isDecided = false;
		isRevived = false;
		PlayerCar.instance.setWrecked ();

		yield return new WaitForSeconds (delay);

		gameObject.SetActive (true);
		float timeLeft = decisionTime;
		while (!isDecided && timeLeft > 0) {
			int secondsLeft = (int)timeLeft;
			if (secondsLeft < timeLeft) {
				secondsLeft++;
			}
			labelMessage.text = "REVIVE? " + secondsLeft;
			yield return null;
			timeLeft -= Time.deltaTime;
		}
		gameObject.SetActive (false);
		isDisplaying = false;

		if (isRevived) {
			reviveCount++;
			// revive() repairs the car, which also sets CarHP back to full.
			PlayerCar.instance.revive ();
		} else {
			StageMaster.current.onWrecked ();
		}
	}

	public void onReviveBtn () {
		if (!isDisplaying || isDecided) {
			return;
		}
		isRevived = true;
		isDecided = true;
	}

	public void onDeclineBtn () {
		if (!isDisplaying || isDecided) {
			return;
		}
		isDecided = true;
	}
}
