using UnityEngine;
using System.Globalization;

/// <summary>
/// Wallet HUD: shows CarInfo.cpAvailable and diamondAvailable, counting up to them after a reward.
/// </summary>
public class CpDisplay : MonoBehaviour
{
	public static CpDisplay current;

	public UILabel labelCp;
	public UILabel labelDiamond;

	private int shownCp;
	private int shownDiamond;

	void Awake()
	{
		current = this;
		shownCp = CarInfo.cpAvailable;
		shownDiamond = CarInfo.diamondAvailable;
		updateLabels();
	}

	void Update()
	{
		shownCp = countTowards(shownCp, CarInfo.cpAvailable);
		shownDiamond = countTowards(shownDiamond, CarInfo.diamondAvailable);
		updateLabels();
	}

	// The amount is credited and saved at once; the labels catch up in Update.
	public void AddCpWithAnimation(int amount)
	{
		CarInfo.cpAvailable += amount;
		SaveDataManager.saveCP();
	}

	public void AddDiamondWithAnimation(int amount)
	{
		CarInfo.diamondAvailable += amount;
		SaveDataManager.saveCP();
	}

	// 1234567 → "1,234,567"; -1234 → "-1,234".
	public static string getNumberWithCommas(int number)
	{
		return number.ToString("N0", CultureInfo.InvariantCulture);
	}

	// Each frame closes deltaTime x 4 of the gap (most of it within half a second); a gap too small
	// to move is closed at once.
	private int countTowards(int shown, int target)
	{
		float rate = Time.deltaTime * 4f;
		int step = (int)((target - shown) * (rate < 1f ? rate : 1f));
		return (step == 0) ? target : shown + step;
	}

	private void updateLabels()
	{
		if (labelCp != null) {
			labelCp.text = getNumberWithCommas(shownCp);
		}
		if (labelDiamond != null) {
			labelDiamond.text = getNumberWithCommas(shownDiamond);
		}
	}
}
