/*
 * Shows the heat level of CarInfo.currentCar from its stored stats and redraws whenever that car
 * changes. The bar always stays full and is coloured by level.
 */
using UnityEngine;

public class HeatDisplayUI : MonoBehaviour {
	public const int HELI_EXP = 10;
	public const int POLICE_EXP = 5;
	public const int NPC_EXP = 1;

	public UISprite fill;
	public UILabel label;

	private int heatEXP;
	private int heatLv;
	private int temCar;
	void Start () {
		updateHeat ();
	}


	void FixedUpdate(){
		if(temCar!=CarInfo.currentCar){
			updateHeat();
		}
	}

	public void updateHeat(){
		heatLv = CarInfo.BaseStates [CarInfo.currentCar].currentHeat;
		heatEXP = CarInfo.BaseStates [CarInfo.currentCar].heatEXP;
		temCar = CarInfo.currentCar;
		label.text = heatLv+string.Empty;
		// Green is about 0.8 at level 1 and near zero at level 5, and level 6 is pure red.
		if (heatLv < 6) {
			fill.fillAmount = 1;
			//color
			float x = -51.2f * heatLv + 307.2f;
			fill.color = new Color (1, (x - 51 * fill.fillAmount) / 256, 0);
		} else {
			fill.fillAmount = 1;
			fill.color = new Color (1, 0, 0);
		}
	}

	/// <summary>
	/// EXP is written back to BaseStates on every call but saved only on a level-up. updateHeat
	/// then reloads both values from BaseStates.
	/// </summary>
	public void addHeatEXP(int amount){
		if (heatLv == 6)
						return;
		heatEXP+=amount;
		if (heatEXP >= heatLv*25) {
			heatEXP=0;	
			heatLv++;
			CarInfo.BaseStates[CarInfo.currentCar].currentHeat=heatLv;
			SaveDataManager.saveCarStats(CarInfo.BaseStates[CarInfo.currentCar], "car"+CarInfo.currentCar);
		}
		CarInfo.BaseStates[CarInfo.currentCar].heatEXP=heatEXP;
		updateHeat ();
	}

	public static void resetCurrentCarHeat(){
		CarInfo.BaseStates[CarInfo.currentCar].currentHeat=CarInfo.BaseStates[CarInfo.currentCar].baseHeat;
		SaveDataManager.saveCarStats(CarInfo.BaseStates[CarInfo.currentCar], "car"+CarInfo.currentCar);
	}
}
