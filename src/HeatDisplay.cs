/*
 * Tracks the selected car's heat level and EXP, shows them on a fill bar and label, and exposes
 * itself through the static current. A level rises when EXP reaches level times 25, up to level 5.
 * In multiplayer, leading raises heat and trailing lowers it. Level-ups and saveHeatLv write the
 * state back through SaveDataManager.
 */
using UnityEngine;

public class HeatDisplay : MonoBehaviour {
	public const int HELI_EXP = 5;
	public const int POLICE_EXP = 4;
	public const int NPC_EXP = 1;

	public TweenScale tScale;
	public UISprite fill;
	public UILabel label;

	private float heatEXP;
	private int heatLv;

	public static HeatDisplay current;

	void Start () {
		current = this;
		// The saved heat and EXP carry on; a multiplayer race starts from baseHeat with no EXP.
		heatLv = CarInfo.BaseStates [CarInfo.selectedCar].currentHeat;
		heatEXP = CarInfo.BaseStates [CarInfo.selectedCar].heatEXP;
		updateHeat ();
		if (StageMaster.current.isMultiplayer) {
			heatLv = CarInfo.BaseStates [CarInfo.selectedCar].baseHeat;
			heatEXP = 0;
		}
		updateHeat ();
	}

	void FixedUpdate(){
		if(PlayerCar.instance==null) return;
		if (StageMaster.current.isMultiplayer) {
			//increase heat if is leading the game
			if (PlayerCar.instance.isLeading) {
				if (heatLv < CarInfo.BaseStates [CarInfo.selectedCar].baseHeat + 3) {
					// Gain scales with level: at level 2 it is 6 EXP per second, so the 50 needed
					// takes about 8 seconds. Gain stops 3 levels above baseHeat.
					addHeatEXP (3f*heatLv* Time.deltaTime);
				}
			} else {
				if (heatLv >= 2) {
					//prevent decrease heat lv so low
					removeHeatEXP (heatLv*3 * Time.deltaTime);
				}
			}
		}
	}

	void updateHeat(){
		label.text = heatLv+string.Empty;
		if (heatLv < 5) {
			fill.fillAmount = heatEXP / ((float)heatLv * 25);
			//color
			float x = -51.2f * heatLv + 307.2f;
			fill.color = new Color (1, (x - 51 * fill.fillAmount) / 256, 0);
		} else {
			fill.fillAmount = 1;
			fill.color = new Color (1, 0, 0);
		}
	}

	public void addHeatEXP(float amount){
		if (heatLv >= 5)
						return;
		heatEXP+=amount;
		// EXP past the threshold is dropped, and the car stats are saved only here, at a level-up.
		if (heatEXP >= heatLv*25) {
			heatEXP=0;	
			heatLv++;
			CarInfo.BaseStates[CarInfo.selectedCar].currentHeat=heatLv;
			CarInfo.BaseStates[CarInfo.selectedCar].heatEXP=(int)heatEXP;
			SaveDataManager.saveCarStats(CarInfo.BaseStates[CarInfo.selectedCar], "car"+CarInfo.selectedCar);
			tScale.ResetToBeginning();
			tScale.PlayForward();
		}
		updateHeat ();
	}

	public void removeHeatEXP(float amount){
		heatEXP-=amount;
		if (heatEXP < 0) {
			heatEXP = 0;
		}

		// Reaching zero drops one level and refills the bar to that level's threshold; level 3 at
		// 0 becomes level 2 with 50.
		if (heatEXP == 0) {
			heatLv-=1;
			heatEXP = heatLv*25;
		}

		updateHeat ();
	}
	public void add5exp(){
		addHeatEXP (5);
	}

	public static void resetCurrentCarHeat(){
		CarInfo.BaseStates[CarInfo.selectedCar].currentHeat=CarInfo.BaseStates[CarInfo.selectedCar].baseHeat;
		SaveDataManager.saveCarStats(CarInfo.BaseStates [CarInfo.selectedCar], "car" + CarInfo.selectedCar);
	}

	public int getHeatLevel(){
		return heatLv;
	}

	public void setHeatLevel(int heatLV_){
		heatLv = heatLV_;
		heatEXP = 0;
		updateHeat ();
	}

	public void saveHeatLv(){
		CarInfo.BaseStates [CarInfo.selectedCar].currentHeat = heatLv;
		CarInfo.BaseStates[CarInfo.selectedCar].heatEXP=(int)heatEXP;
		SaveDataManager.saveCarStats (CarInfo.BaseStates [CarInfo.selectedCar], "car" + CarInfo.selectedCar);
	}
}
