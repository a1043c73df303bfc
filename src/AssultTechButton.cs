using UnityEngine;

/// <summary>
/// One equip slot: shows the tech in RaceInfo.tech[slot] and how many are owned; a click equips
/// the next tech not already in another slot. Slot 2 is car 12's third slot (ThirdTechListener,
/// SinglePlayerPane show it for that car only). Repair (6) is always carried and is not equipped.
/// </summary>
public class AssultTechButton : MonoBehaviour {

	private const int EQUIPABLE_TECHS = 6;
	private static readonly string[] techNames = { "TURBO", "SHOCKWAVE", "ROCKET", "SHIELD", "MAIN GUN", "BACK GUN", "REPAIR KIT" };

	public int slot;
	public UILabel labelTech;
	public UILabel labelCount;

	void OnEnable() {
		updateButton();
	}

	public void updateButton() {
		int tech = RaceInfo.tech[slot];
		labelTech.text = techNames[tech];
		labelCount.text = "x" + RaceInfo.techInventory[tech];
	}

	public void onClick() {
		int tech = RaceInfo.tech[slot];
		for (int i = 0; i < EQUIPABLE_TECHS; i++) {
			tech = (tech + 1) % EQUIPABLE_TECHS;
			if (!isEquippedInOtherSlot(tech)) {
				break;
			}
		}
		RaceInfo.tech[slot] = tech;
		SaveDataManager.saveInventory();
		updateButton();
	}

	private bool isEquippedInOtherSlot(int tech) {
		for (int s = 0; s < RaceInfo.tech.Length; s++) {
			if (s != slot && RaceInfo.tech[s] == tech) {
				return true;
			}
		}
		return false;
	}
}
