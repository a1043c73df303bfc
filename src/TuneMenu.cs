/*
 * Shows a car's four stats as bars and launches upgrade purchases. Opening the menu raises the
 * shared popup count, notifies the tutorial and redraws the bars from the current car's base
 * stats, which also clears any pending upgrade cost. The upgrade button then checks that cost
 * against available CP.
 */
using UnityEngine;

public class TuneMenu : MonoBehaviour {

	public UISprite fillSpeed;
	public UISprite tempSpeed;
	
	public UISprite fillEngine;
	public UISprite tempEngine;
	
	public UISprite fillHealth;
	public UISprite tempHealth;
	
	public UISprite fillNitro;
	public UISprite tempNitro;
	
	public UILabel labelSpeed;
	public UILabel labelEngine;
	public UILabel labelHealth;
	public UILabel labelNitro;
	
	public UISprite bgSpeed;
	public UISprite bgEngine;
	public UISprite bgHealth;
	public UISprite bgNitro;
	
	public UILabel tpLabel;
	public UILabel upgradeCostLabel;
	
	public UpgradePropt upgradePromptPan;
	public ConfirmDialogue noEnoughCp;
	
	public void onUpgradeButtonClick(){
		// A zero cost means nothing to buy, which is the state right after a reset.
		if(CarInfo.upgradeCost == 0)
			return ;
		if(CarInfo.cpAvailable < CarInfo.upgradeCost){
			noEnoughCp.onEnter("NOT ENOUGH CP, GET MORE?");
			print ("not enough cp");
		}
		else{
			upgradePromptPan.onEnter();
			upgradePromptPan.labelCost.text = CpDisplay.getNumberWithCommas(CarInfo.upgradeCost)+"CP";
			print ("confirm purchase");
		}
	}
	
	public void onEnter(){
		NaviInfo.popUpCount++;
		gameObject.SetActive(true);
		GetComponent<UIPanel>().alpha = 0;
		GetComponent<UIPlayTween>().Play(true);
		TutorialManager.instance.onEnterTuneMenu();
		resetStatsCurrent();
	}
	
	/// <summary>
	/// Must pair with onEnter so the popup count returns to its earlier value.
	/// </summary>
	public void onExit(){
		NaviInfo.popUpCount--;
		gameObject.SetActive(false);
	}
	
	//used for initializing, resetCart, and... exiting fortune wheel
	public void resetStatsCurrent(){
		resetStats(CarInfo.currentCar);
	}
	
	public void resetStats(int car){
		// The working copy comes from the current car, not the car argument, which only picks the
		// bar values.
		CarInfo.carStateTemp = CarInfo.BaseStates[CarInfo.currentCar];
		
		
		// Bars are 5 px per stat point, e.g. 20 gives 100; fill and temp start equal.
		fillSpeed.width = CarInfo.BaseStates[car].tailgateAccel*5;
		
		tempSpeed.width = CarInfo.BaseStates[car].tailgateAccel*5;
		
		labelSpeed.text = ""+ CarInfo.BaseStates[car].tailgateAccel;
		
		fillEngine.width = CarInfo.BaseStates[car].engine*5;
		
		tempEngine.width = CarInfo.BaseStates[car].engine*5;
		
		labelEngine.text = ""+ CarInfo.BaseStates[car].engine;
		
		fillHealth.width =  CarInfo.BaseStates[car].health*5;
		
		tempHealth.width =  CarInfo.BaseStates[car].health*5;
		
		labelHealth.text = ""+ CarInfo.BaseStates[car].health;
		
		fillNitro.width = CarInfo.BaseStates[car].nitro*5;
		
		tempNitro.width = CarInfo.BaseStates[car].nitro*5;
		
		labelNitro.text = ""+ CarInfo.BaseStates[car].nitro;
		
		// Background width bounds the bars: 200 px fits 40 points, car 12 gets 225 and car 13 gets
		// 300.
		if(CarInfo.currentCar==12){
			bgNitro.width  = 225;
			bgHealth.width = 225;
			bgEngine.width = 225;
			bgSpeed.width = 225;
		}else if(CarInfo.currentCar==13){
			bgNitro.width  = 300;
			bgHealth.width = 300;
			bgEngine.width = 300;
			bgSpeed.width = 300;
		}else{
			bgNitro.width  = 200;
			bgHealth.width = 200;
			bgEngine.width = 200;
			bgSpeed.width = 200;
		}
		
		if(tpLabel!=null){
			// Cars 6 and 13 show unlimited TP instead of a count.
			if(CarInfo.currentCar == 6 || CarInfo.currentCar == 13)
				tpLabel.text = "TP: INFINITE";
			else	
				tpLabel.text = "TP:"+ CarInfo.BaseStates[CarInfo.currentCar].tpAvailable;
		}
		
		if(upgradeCostLabel!=null){
			upgradeCostLabel.text = "COST: 0CP";
		}
		
		StateGauge.totalCpCost = 0;
		CarInfo.upgradeCost = 0;
	}


	
}
