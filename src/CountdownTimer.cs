using UnityEngine;

/// <summary>
/// Time limit of the single-player run. It counts down in scaled time while the car is ready to
/// play, the race is not finished or paused and no revive offer is showing; checkpoints and kills
/// add time through addBonusTime. At zero the run ends once through
/// StageMaster.onInfinteRunTimeOut. In a multiplayer race it stays off.
/// </summary>
public class CountdownTimer : MonoBehaviour {
	public static CountdownTimer instance;

	public UILabel labelTime;
	public UILabel labelBonus;
	public RevivePanel revivePan;

	public float startTime = 60f;

	private const float bonusShowTime = 2f;

	private float timeLeft;
	private float bonusShowCountdown;
	private bool isTimeOut = false;

	void Awake () {
		instance = this;
	}

	void Start () {
		timeLeft = startTime;
		labelTime.text = getFormatedTimeInString (timeLeft);
		labelBonus.text = string.Empty;
		if (StageMaster.current != null && StageMaster.current.isMultiplayer) {
			labelTime.text = string.Empty;
			enabled = false;
		}
	}

	void Update () {
		// The bonus text fades out on its own timer, also after the race has ended.
		if (bonusShowCountdown > 0) {
			bonusShowCountdown -= Time.deltaTime;
			if (bonusShowCountdown <= 0) {
				labelBonus.text = string.Empty;
			}
		}

		if (isTimeOut || PlayerCar.instance == null) {
			return;
		}
		if (RaceInfo.pauseGame || RaceInfo.flg_raceFinished || !PlayerCar.instance.isReadyToPlay) {
			return;
		}
		if (revivePan != null && revivePan.isDisplaying) {
			return;
		}

		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0) {
			timeLeft = 0;
			isTimeOut = true;
		}
		labelTime.text = getFormatedTimeInString (timeLeft);
		if (isTimeOut) {
			StageMaster.current.onInfinteRunTimeOut ();
		}
	}

	public void addBonusTime (string label, int seconds) {
		if (isTimeOut || !enabled) {
			return;
		}
		timeLeft += seconds;
		labelTime.text = getFormatedTimeInString (timeLeft);

		// Bonuses paid in the same moment (no-damage and clear bonus) are shown one under the
		// other.
		string line = label + " +" + seconds;
		if (bonusShowCountdown > 0 && labelBonus.text != string.Empty) {
			labelBonus.text += "\n" + line;
		} else {
			labelBonus.text = line;
		}
		bonusShowCountdown = bonusShowTime;
	}

	/// <summary>
	/// Same "mm:ss:hh" layout as the race clock of TimeCounter, e.g. 75.34 gives "01:15:34".
	/// </summary>
	public static string getFormatedTimeInString (float seconds) {
		int totalSeconds = (int)seconds;
		int minute = totalSeconds / 60;
		int second = totalSeconds % 60;
		int hundredths = (int)((seconds - totalSeconds) * 100);

		string minuteS = (minute < 10) ? "0" + minute : "" + minute;
		string secondS = (second < 10) ? "0" + second : "" + second;
		string hundredthsS = (hundredths < 10) ? "0" + hundredths : "" + hundredths;
		return minuteS + ":" + secondS + ":" + hundredthsS;
	}
}
