using UnityEngine;

/// <summary>
/// Nitro gauge on the "NitroBar" object. The nitro button starts or stops the boost; the boost
/// drains the gauge and ends when it is empty, and the gauge refills slowly while the boost is
/// off. Up to CarInfo.maxNitro units; the bar sprite shows the fill.
/// </summary>
public class Nitrogen_scr : MonoBehaviour {
	public UISprite bar;

	public float drainPerSecond = 20f;
	public float fillPerSecond = 3f;

	private float nitrogen;
	private bool isBoosting = false;

	void Start () {
		nitrogen = CarInfo.maxNitro;
		updateBar ();
	}

	void Update () {
		if (PlayerCar.instance == null || !PlayerCar.instance.isReadyToPlay || RaceInfo.flg_raceFinished) {
			isBoosting = false;
			return;
		}
		if (isBoosting) {
			useNitro (Time.deltaTime * drainPerSecond);
		} else if (nitrogen < CarInfo.maxNitro) {
			nitrogen += Time.deltaTime * fillPerSecond;
			if (nitrogen > CarInfo.maxNitro) {
				nitrogen = CarInfo.maxNitro;
			}
			updateBar ();
		}
	}

	public bool isSpeedBoost () {
		return isBoosting;
	}

	public void onNitrogenButton () {
		if (isBoosting) {
			isBoosting = false;
		} else if (nitrogen > 0) {
			isBoosting = true;
		}
	}

	public void useNitro (float amount) {
		nitrogen -= amount;
		if (nitrogen <= 0) {
			nitrogen = 0;
			isBoosting = false;
		}
		updateBar ();
	}

	public float getNitrogen () {
		return nitrogen;
	}

	private void updateBar () {
		if (bar != null && CarInfo.maxNitro > 0) {
			bar.fillAmount = nitrogen / CarInfo.maxNitro;
		}
	}
}
