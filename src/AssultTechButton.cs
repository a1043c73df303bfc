using UnityEngine;

/// <summary>
/// One equip slot: shows the tech in RaceInfo.tech[slot] and how many are owned; a click equips
/// the next tech not shown in another slot. Slot 2 is car 12's third slot (ThirdTechListener,
/// SinglePlayerPane show it for that car only); while it is hidden, a tech taken from it trades
/// places, so the three slots never repeat a tech. Repair (6) is always carried and is not equipped.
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
		int old = RaceInfo.tech[slot], tech = old;
		do {
			tech = (tech + 1) % EQUIPABLE_TECHS;
		} while (isShownInOtherSlot(tech));
		for (int s = 0; s < RaceInfo.tech.Length; s++) {
			if (RaceInfo.tech[s] == tech) {
				RaceInfo.tech[s] = old;
			}
		}
		RaceInfo.tech[slot] = tech;
		SaveDataManager.saveInventory();
		updateButton();
	}

	private bool isShownInOtherSlot(int tech) {
		bool thirdShown = CarInfo.currentCar == 12 || CarInfo.selectedCar == 12;
		for (int s = 0; s < RaceInfo.tech.Length; s++) {
			if (s != slot && RaceInfo.tech[s] == tech && (s < 2 || thirdShown)) {
				return true;
			}
		}
		return false;
	}
}
