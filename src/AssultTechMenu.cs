using UnityEngine;

/// <summary>
/// The equip slots of the garage; refreshes their owned counts after a purchase.
/// </summary>
public class AssultTechMenu : MonoBehaviour {

	public AssultTechButton[] techButtons;

	public void updateBtnInventory() {
		if (techButtons == null) {
			return;
		}
		foreach (AssultTechButton button in techButtons) {
			button.updateButton();
		}
	}
}
