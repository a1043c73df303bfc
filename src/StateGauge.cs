using UnityEngine;

/// <summary>
/// A garage stat bar. The plus and minus buttons move points between the temporary stats and
/// upgrade points, and recompute the cost.
/// </summary>
public class StateGauge : MonoBehaviour {
    private const int basePrice=2000;
    public const int GAUGE_SPEED=0;
    public const int GAUGE_ENGINE=1;
    public const int GAUGE_HEALTH=2;
    public const int GAUGE_NITRO=3;
    public static int totalCpCost=0;
    public UISprite maxFill;
    public  UISprite tempFill;
    public UISprite fill;
    public int gauge;
    public UILabel cpCostLabel;
    public UILabel tpLabel;
    public UILabel contentLabel;



    /// <summary>
    /// Undoes one point. This is refused when no points have been spent, or when the stat is
    /// already back at its base value.
    /// </summary>
    public void onMinusBtnPress() {

        //check tp left
        if (CarInfo.carStateTemp.tpAvailable >= CarInfo.BaseStates[CarInfo.currentCar].tpAvailable) {
            return;
        }
        //no minus if less than gauge
        if (CarInfo.carStateTemp.getStat(gauge) <= CarInfo.BaseStates[CarInfo.currentCar].getStat(gauge)) {
            return;
        }

        print("minus clicked: " + CarInfo.carStateTemp.getStat(gauge));
        //hybrid decrease temp gauge and gauge
        CarInfo.carStateTemp.decreaseStatByOne(gauge);

        //display temp tp
        if (CarInfo.currentCar == 6 || CarInfo.currentCar == 13) {
            tpLabel.text="TP: INFINITE";
        } else {
            tpLabel.text = "TP: " + CarInfo.carStateTemp.tpAvailable;
        }
        //calculate price for multipled change by using temp curremt tp
        int tpChargeMultiplier = CarInfo.BaseStates[CarInfo.currentCar].tpAvailable - CarInfo.carStateTemp.tpAvailable;
        int priceSum = CarInfo.BaseStates[CarInfo.currentCar].upgradeCost * tpChargeMultiplier;
        CarInfo.upgradeCost = priceSum;
        cpCostLabel.text="COST:" + CpDisplay.getNumberWithCommas(CarInfo.upgradeCost) + "CP";

        //hybrid increase fill after decrease
        fill.width = 5* CarInfo.BaseStates[CarInfo.currentCar].getStat(gauge);
        //hybrid increase min text after decrease temp current
        tempFill.width = 5 * CarInfo.carStateTemp.getStat(gauge);
        contentLabel.text = CarInfo.carStateTemp.getStat(gauge).ToString();
    }
    //update Cp ,tp from here

    public void onPlusBtnPress() {
        //if tp not left ,return
        if (CarInfo.carStateTemp.tpAvailable <= 0) {
            return;
        }
        // Stat caps are 40 for cars below 12, 45 for car 12, and 60 for car 13.
        int capAttribute = CarInfo.currentCar >= 12 ? 45 : 40;
        if (CarInfo.currentCar == 13) {
            capAttribute = 60;
        }
        //hybrid increase temp gauge only until cap
        if (CarInfo.carStateTemp.getStat(gauge) >= capAttribute) { return; }
        //increase temp stats in increase
        CarInfo.carStateTemp.increaseStatByOne(gauge);
        //get tp from current
        if (CarInfo.currentCar == 6 || CarInfo.currentCar == 13) {
            tpLabel.text = "TP: INFINITE";
        } else {
            tpLabel.text = "TP: " + CarInfo.carStateTemp.tpAvailable;
        }

        //calculate price for multipled change by using current tp 
        int tpChargeMultiplier = CarInfo.BaseStates[CarInfo.currentCar].tpAvailable - CarInfo.carStateTemp.tpAvailable;
        int priceSum = CarInfo.BaseStates[CarInfo.currentCar].upgradeCost * tpChargeMultiplier;
        CarInfo.upgradeCost = priceSum;
        cpCostLabel.text="COST:"+CpDisplay.getNumberWithCommas(CarInfo.upgradeCost) + "CP";
		//hybrid increase fill after decrease
        fill.width = (int)(5f * CarInfo.BaseStates[CarInfo.currentCar].getStat(gauge));
        //hybrid increase min text after decrease temp current
        tempFill.width = (int)(5f * CarInfo.carStateTemp.getStat(gauge));
        contentLabel.text = CarInfo.carStateTemp.getStat(gauge).ToString();
    }


    public void updateGaugeStatus() {

    }

    private void getUpgradePrice() {

    }
}
