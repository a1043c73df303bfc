/*
 * Runs the garage stats screen. For the car at CarInfo.currentCar it draws four stat bars from
 * BaseStates, sizes their backgrounds to the car's stat cap, shows the unlock price or the TP
 * left, and clears any pending upgrade cost. The left and right buttons cycle through cars 0 to 13
 * and redraw the stats and model. StateGauge's plus and minus buttons change carStateTemp and
 * CarInfo.upgradeCost, which onUpgradeButtonClick checks against the CP available before opening
 * the confirm prompt.
 */
using UnityEngine;

public class StatsPanel : MonoBehaviour {
    //call from card inventory
    public GameObject UpgradeBtn;
    public TweenAlpha btnUnlock;
    public GameObject spriteLock;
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
    public UILabel carCost;
    public UILabel tpLabel;
    public UILabel carLabel;
    public UILabel upgradeCostLabel;
    public UnlockCarPrompt unlockPromptPan;
    public GameObject upgradePromptPan;
    public ConfirmDialogue noCpPromptPan;
    public GameObject tunningPan;
    public UICarModel uicarModel;

    /// <summary>
    /// Resets the temporary stats to the selected car's base stats and redraws the panel for it.
    /// </summary>
    public void resetStatsCurrent() {
        CarInfo.carStateTemp = CarInfo.BaseStates[CarInfo.currentCar];
        resetStats(CarInfo.currentCar);
    }

    public void resetStats(int car) {

        // The temporary state comes from currentCar, while the bars below use the car argument;
        // every caller shown here passes currentCar.
        CarInfo.carStateTemp = CarInfo.BaseStates[CarInfo.currentCar];


        // Bars are 5 pixels per stat point, so a stat of 30 draws 150 wide. Fill and temp bars
        // start equal, so no pending upgrade shows.
        fillSpeed.width = CarInfo.BaseStates[car].tailgateAccel * 5;
        tempSpeed.width = CarInfo.BaseStates[car].tailgateAccel * 5;
        fillEngine.width = CarInfo.BaseStates[car].engine * 5;
        tempEngine.width = CarInfo.BaseStates[car].engine * 5;
        fillHealth.width = CarInfo.BaseStates[car].health * 5;
        tempHealth.width = CarInfo.BaseStates[car].health * 5;
        fillNitro.width = CarInfo.BaseStates[car].nitro * 5;
        tempNitro.width = CarInfo.BaseStates[car].nitro * 5;
        //adjust background scale
        if (CarInfo.currentCar == 12) {
            // Background widths are 5 pixels times the stat cap StateGauge applies: 45 for car 12
            // gives 225, 60 for car 13 gives 300, and 40 for the rest gives 200.
            bgNitro.width = 225;
            bgHealth.width = 225;
            bgEngine.width = 225;
            bgSpeed.width = 225;
        } else if (CarInfo.currentCar == 13) {
            bgNitro.width = 300;
            bgHealth.width = 300;
            bgEngine.width = 300;
            bgSpeed.width = 300;
        }else {
            bgNitro.width = 200;
            bgHealth.width = 200;
            bgEngine.width = 200;
            bgSpeed.width = 200;
        }

        //upgrade price ,tp available
        if (carCost!=null) {
            
            // An unlocked car hides the price and its child label and shows the upgrade button. A
            // locked car hides the button and shows its unlock cost.
            if (CarInfo.BaseStates[CarInfo.currentCar].isUnlocked) {
                carCost.text = string.Empty;
                carCost.transform.GetChild(0).gameObject.SetActive(false);
                UpgradeBtn.SetActive(true);
                //unlocked
            } else { 
                //if car is locked,hide upgrade button
                UpgradeBtn.SetActive(false);
                //if car is locked,show unlock cost
                carCost.text ="UNLOCK: "+ CpDisplay.getNumberWithCommas(CarInfo.CarPrice[CarInfo.currentCar]) + "CP";
                //if car is locked and need diamond for unlocking
                if (CarInfo.CarDiamondCost[CarInfo.currentCar] != 0) {
                    // A diamond cost is shown in the child label after a line break. Without one,
                    // a PP cost replaces the CP text when defined.
                    carCost.text += "\n";
                    carCost.transform.GetChild(0).gameObject.SetActive(true);
                    carCost.transform.GetChild(0).GetComponent<UILabel>().text= "+"+CarInfo.CarDiamondCost[CarInfo.currentCar].ToString();
                } else {
                    //if pp cost is defined much more important
                    if (CarInfo.CarPPCost[CarInfo.currentCar] != 0) {
                        carCost.text ="UNLOCK: "+ CpDisplay.getNumberWithCommas(CarInfo.CarPPCost[CarInfo.currentCar]) + "PP";
					}
					carCost.transform.GetChild(0).gameObject.SetActive(false);
                }
                

            }
                
        }



		if (tpLabel!=null) {
			// Cars 6 and 13 show infinite TP instead of a number.
			if (CarInfo.currentCar == 6||CarInfo.currentCar==13) {
				tpLabel.text="TP: INFINITE";
			}else{
				tpLabel.text = "TP:" + CarInfo.BaseStates[CarInfo.currentCar].tpAvailable;
			}
		}
        if (upgradeCostLabel!=null) {
            upgradeCostLabel.text = "COST:" + "0" + "CP";
        }
        // Zeroing both pending costs means switching cars drops the price of any unconfirmed stat
        // change.
        StateGauge.totalCpCost = 0;
        CarInfo.upgradeCost = 0;

        //lock unlock
        if (CarInfo.carStateTemp.isUnlocked) {
            // btnUnlock is optional. Unlocked cars play the unlock tween in reverse. Locked cars
            // start it from zero alpha and play it forward, with the lock sprite shown.
            if(btnUnlock)
            {
                btnUnlock.PlayReverse();
                spriteLock.gameObject.SetActive(false);
            }
        } else {
            if(btnUnlock)
            {
                btnUnlock.GetComponent<UISprite>().alpha = 0;
                btnUnlock.PlayForward();
                spriteLock.gameObject.SetActive(true);
            }
        }

    }

    public void onLeftButtonClick() {
        CarInfo.currentCar--;
        // Selection wraps around, so left from car 0 goes to 13 and right from 13 goes to 0.
        if (CarInfo.currentCar < 0) {
            CarInfo.currentCar = 13;
        }
        resetStats(CarInfo.currentCar);
        uicarModel.loadModel(CarInfo.currentCar);
    }

    public void onRightButtonClick() {
        CarInfo.currentCar++;
        if (CarInfo.currentCar > 13) {
            CarInfo.currentCar = 0;
        }
        resetStats(CarInfo.currentCar);
        uicarModel.loadModel(CarInfo.currentCar);
    }

    /// <summary>
    /// Checks PP, then CP, then diamonds, and the first shortfall shows its message and stops; only
    /// the PP message switches the dialogue to button set 0. When all three suffice, a PP-priced
    /// car shows only its PP price; otherwise the prompt shows CP plus any diamonds.
    /// </summary>
    public void onUnlockButtonClick() {
        //ask CP
        if (CarInfo.CarPPCost[CarInfo.currentCar]> RaceInfo.playerPoint) {
            //no enough pp
            print("not enough pp");
            noCpPromptPan.onEnter("NOT ENOUGH PLAYER POINT, YOU CAN ONLY EARN PLAYER POINT BY COMPETING IN PVP RACES.");
            noCpPromptPan.changeButtonSet(0);
        } else if (CarInfo.cpAvailable < CarInfo.CarPrice[CarInfo.currentCar]) {
            // not enough cp to unlock pan->pay window asset
            print("not enough cp");
            noCpPromptPan.onEnter("NOT ENOUGH CP, GET MORE?");

        } else if (CarInfo.diamondAvailable < CarInfo.CarDiamondCost[CarInfo.currentCar]) {
            print("not enough diamond");
            noCpPromptPan.onEnter("NOT ENOUGH DIAMOND, GET MORE?");
        } else {
            //ask if puchase here
            if (CarInfo.CarPPCost[CarInfo.currentCar] > 0) {
                string ppCost = CpDisplay.getNumberWithCommas(CarInfo.CarPPCost[CarInfo.currentCar]) + "PP";
                unlockPromptPan.onEnter(ppCost);
            } else {

                string sumCost = CpDisplay.getNumberWithCommas(CarInfo.CarPrice[CarInfo.currentCar]) + "CP";
                if (CarInfo.CarDiamondCost[CarInfo.currentCar] != 0) {
                    sumCost += " +" + CarInfo.CarDiamondCost[CarInfo.currentCar] + "DIAMOND";
                }
                unlockPromptPan.onEnter(sumCost);
            }
        }
    }


    public void onUpgradeButtonClick() {
        //check upgrade available at this point
        //if not available ,return
        if (CarInfo.upgradeCost == 0) {
            // A zero cost means no stat has been changed, so nothing is offered.
            return;
        }

        // With enough CP, the confirm prompt opens showing the total; otherwise the buy-more
        // dialogue opens.
        if (CarInfo.cpAvailable < CarInfo.upgradeCost) {
            noCpPromptPan.onEnter("NOT ENOUGH CP, GET MORE?");
            print("not enough cp");
        } else {
            upgradePromptPan.SetActive(true);
  
            upgradePromptPan.GetComponent<UpgradePropt>().labelCost.text = CpDisplay.getNumberWithCommas(CarInfo.upgradeCost)+ "CP";
            //disabling setting animation while cp is calculated in real time
            upgradePromptPan.GetComponent<UpgradePropt>().setQuitToCarmodelScreen(false);
            print("confirm purchase");
        }
    }

    /// <summary>
    /// True enters the garage view of the model and false leaves it.
    /// </summary>
    public void setUICarModel(bool b){
        if(b){
            uicarModel.onEnterGarage();
        }else{
            uicarModel.onExit();
        }


    }

}
