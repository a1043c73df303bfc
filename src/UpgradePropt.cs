using UnityEngine;

/// <summary>
/// Upgrade confirm popup: pays CarInfo.upgradeCost and keeps the tech points spent in
/// CarInfo.carStateTemp for the current car. Opened by TuneMenu (onEnter: closing the tune menu
/// afterwards, back to the car model) and by StatsPanel (setQuitToCarmodelScreen(false)).
/// </summary>
public class UpgradePropt : MonoBehaviour {

	public UILabel labelCost;
	public StatsPanel statsPanel;
	public TuneMenu tuneMenu;

	private bool quitToCarmodelScreen = true;

	public void onEnter() {
		quitToCarmodelScreen = true;
		gameObject.SetActive(true);
	}

	public void setQuitToCarmodelScreen(bool b) {
		quitToCarmodelScreen = b;
	}

	public void onConfirm() {
		if (CarInfo.upgradeCost <= 0) {
			onCancel();
			return;
		}
		if (CarInfo.cpAvailable < CarInfo.upgradeCost) {
			onCancel();
			TutorialManager.instance.onErrorMessage("NOT ENOUGH CP TO UPGRADE THIS CAR.");
			return;
		}

		CarInfo.cpAvailable -= CarInfo.upgradeCost;
		CarInfo.upgradeCost = 0;

		int car = CarInfo.currentCar;
		CarInfo.BaseStates[car].tailgateAccel = CarInfo.carStateTemp.tailgateAccel;
		CarInfo.BaseStates[car].engine = CarInfo.carStateTemp.engine;
		CarInfo.BaseStates[car].health = CarInfo.carStateTemp.health;
		CarInfo.BaseStates[car].nitro = CarInfo.carStateTemp.nitro;
		CarInfo.BaseStates[car].tpAvailable = CarInfo.carStateTemp.tpAvailable;

		MissionGrid.list_missionVar[MissionGrid.Upgrade]++;
		if (isFullyTuned(car) && MissionGrid.list_missionVar[MissionGrid.FullTune] == 0) {
			MissionGrid.list_missionVar[MissionGrid.FullTune] = 1;
		}

		SaveDataManager.saveCarStats(CarInfo.BaseStates[car], "car" + car);
		SaveDataManager.saveCP();
		SaveDataManager.saveMissions();

		gameObject.SetActive(false);
		statsPanel.resetStatsCurrent();
		if (quitToCarmodelScreen && tuneMenu.gameObject.activeSelf) {
			tuneMenu.onExit();
		}
	}

	public void onCancel() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// No tech point left, or every stat at the cap StateGauge allows (40, 45 for car 12, 60 for
	/// car 13).
	/// </summary>
	private bool isFullyTuned(int car) {
		CarInfo.States s = CarInfo.BaseStates[car];
		if (s.tpAvailable <= 0) {
			return true;
		}
		int cap = car >= 12 ? 45 : 40;
		if (car == 13) {
			cap = 60;
		}
		return s.tailgateAccel >= cap && s.engine >= cap && s.health >= cap && s.nitro >= cap;
	}
}
