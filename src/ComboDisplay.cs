using UnityEngine;

/// <summary>
/// Wreck combo of the run: each traffic car the player breaks into (PlayerRayCaster calls
/// comboBreak) adds one, and taking a hit sets combo back to 0 (PlayerRayCaster writes it). The
/// label shows the count for a moment after each break. Reaching a tier counts that tier's career
/// mission (MissionGrid.ComboA..ComboE); the BRUTAL and APOCALYPTIC tiers also set
/// StageMaster.comboAchieved to 1 and 2, which StageMaster turns into the daily combo missions.
/// </summary>
public class ComboDisplay : MonoBehaviour {
	public static ComboDisplay instance;

	public UILabel label;
	public int combo = 0;

	public float showTime = 2f;

	// Tier i is reached at comboTiers[i] breaks and counts mission slot MissionGrid.ComboA + i.
	private static readonly int[] comboTiers = { 5, 10, 20, 30, 50 };
	private static readonly string[] comboNames = { "NICE", "GREAT", "AWESOME", "BRUTAL", "APOCALYPTIC" };
	private const int BrutalTier = 3;
	private const int ApocalypticTier = 4;

	private float showCountdown;

	void Awake () {
		instance = this;
	}

	void Update () {
		if (showCountdown > 0) {
			showCountdown -= Time.deltaTime;
			if (showCountdown <= 0) {
				label.text = string.Empty;
			}
		}
	}

	public void comboBreak () {
		combo++;
		string tierName = string.Empty;
		for (int i = 0; i < comboTiers.Length; i++) {
			if (combo >= comboTiers[i]) {
				tierName = comboNames[i];
			}
			if (combo == comboTiers[i]) {
				onTierReached (i);
			}
		}
		label.text = (tierName.Length > 0 ? tierName + " " : "") + combo + " COMBO";
		showCountdown = showTime;
	}

	private void onTierReached (int tier) {
		if (MissionGrid.list_missionVar != null) {
			MissionGrid.list_missionVar[MissionGrid.ComboA + tier]++;
		}
		if (StageMaster.current == null) {
			return;
		}
		if (tier == ApocalypticTier) {
			StageMaster.current.comboAchieved = 2;
		} else if (tier == BrutalTier && StageMaster.current.comboAchieved < 1) {
			StageMaster.current.comboAchieved = 1;
		}
	}
}
