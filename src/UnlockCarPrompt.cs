using UnityEngine;

/// <summary>
/// Unlock confirm popup opened by StatsPanel.onUnlockButtonClick once the current car's CP,
/// diamond and PP costs are affordable; confirming pays them and unlocks the car.
/// </summary>
public class UnlockCarPrompt : MonoBehaviour {

	public UILabel labelCost;
	public StatsPanel statsPanel;

	public void onEnter(string costText) {
		labelCost.text = "UNLOCK THIS CAR FOR " + costText + "?";
		gameObject.SetActive(true);
	}

	public void onConfirm() {
		int car = CarInfo.currentCar;
		gameObject.SetActive(false);
		if (CarInfo.BaseStates[car].isUnlocked) {
			return;
		}
		// Checked again: the wallet may have changed since the prompt opened.
		if (CarInfo.cpAvailable < CarInfo.CarPrice[car] || CarInfo.diamondAvailable < CarInfo.CarDiamondCost[car]
		    || RaceInfo.playerPoint < CarInfo.CarPPCost[car]) {
			TutorialManager.instance.onErrorMessage("NOT ENOUGH CP, DIAMOND OR PLAYER POINT TO UNLOCK THIS CAR.");
			return;
		}

		CarInfo.cpAvailable -= CarInfo.CarPrice[car];
		CarInfo.diamondAvailable -= CarInfo.CarDiamondCost[car];
		RaceInfo.playerPoint -= CarInfo.CarPPCost[car];
		CarInfo.BaseStates[car].isUnlocked = true;

		MissionGrid.list_missionVar[MissionGrid.CarPurchased]++;
		MissionGrid.list_missionVar[MissionGrid.CarCollected]++;

		SaveDataManager.saveCP();
		SaveDataManager.savePlayerPoint();
		SaveDataManager.saveCarStats(CarInfo.BaseStates[car], "car" + car);
		SaveDataManager.saveMissions();

		statsPanel.resetStatsCurrent();
	}

	public void onCancel() {
		gameObject.SetActive(false);
	}
}
