/*
 * Drives one in-race tech button and its radial gauge. Start resolves which tech the slot holds
 * and builds the gauge from RaceInfo counts. A click passes through onBtnClick to the handler for
 * that tech. Each handler spends one charge from both the race count and the stored inventory,
 * bumps a mission counter, redraws the gauge and fires the car action. The gauge is measured in
 * sixths of a full ring, and counts above six spill into the fill_extra overlay.
 */
using UnityEngine;

public class TechButton : MonoBehaviour {

    public UISprite fillBar;
    public UIPlayTween pTween;
    public GameObject[] list_icon;
    public UISprite fillerBg;
    /// <summary>
    /// Race count recorded when the button was set up. updateFillBar measures charges used against
    /// it.
    /// </summary>
    int maxTechCount;
    /// <summary>
    /// Charges beyond six at setup. Any value of zero or less means only the main bar is used.
    /// </summary>
    int extraFillAmount;
    public int techSlot;

    int mTechIndex;
    public UISprite fill_extra;
    void Start() {
        mTechIndex = getTech();
        setUpBtn();
    }

    void updateFillBar(int techCount) {
        if (extraFillAmount > 0) {
            // Charges used so far are split between the two bars. Example: max 8 and count 6 give
            // extraFill 2 and smallerBarFill 1. The main bar shows 5/6, fill_extra shows (2-1)/6,
            // and the animation goes to 5.
            int extraFill = (maxTechCount - techCount);

            int remainder = extraFill % 2;
            int smallerBarFill = extraFill / 2;
            int fillAmount = smallerBarFill;

            if (remainder != 0) {
                // With an odd number used, the larger half comes from fill_extra and the animation
                // position moves one step further back.
                fillAmount = extraFill - smallerBarFill;
                playFillerAnimation(6 - smallerBarFill - 1);
            }
            else {
                playFillerAnimation(6 - smallerBarFill);
            }

            // Once the used half is more than the overflow, the overlay is empty and the main bar
            // falls back to count/6.
            if (fillAmount > extraFillAmount) {
                fill_extra.fillAmount = 0;
                fillBar.fillAmount = (float)techCount / 6;
            }
            else {
                fill_extra.fillAmount = ((float)extraFillAmount - fillAmount) / 6;
                fillBar.fillAmount = ((float)6 - smallerBarFill) / 6;
            }
        }
        else {

            fillBar.fillAmount = (float)techCount / 6;
            playFillerAnimation(techCount);
        }
    }
    public void onBtnRepair() {
        if (RaceInfo.techCountInRace[mTechIndex] > 0) {
            if (PlayerCar.instance.isWrecked) {
                return;
            }

            // Every handler checks that a charge is left and that the car is not wrecked before
            // any count changes, so a blocked press costs nothing.
            MissionGrid.list_missionVar[MissionGrid.RepairUsed]++;
            RaceInfo.techCountInRace[mTechIndex]--;
            RaceInfo.techInventory[mTechIndex]--;
            updateFillBar(RaceInfo.techCountInRace[mTechIndex]);

            PlayerCar.instance.onRepairButtonClick();
        }
    }
    public void onBtnShock() {
        if (RaceInfo.techCountInRace[mTechIndex] > 0) {
            if (PlayerCar.instance.isWrecked) {
                return;
            }

            MissionGrid.list_missionVar[MissionGrid.ShockwaveUsed]++;
            RaceInfo.techCountInRace[mTechIndex]--;
            RaceInfo.techInventory[mTechIndex]--;
            updateFillBar(RaceInfo.techCountInRace[mTechIndex]);

            PlayerCar.instance.onShockButtonClick();

        }
    }

    public void onBtnTurbo() {

        if (RaceInfo.techCountInRace[mTechIndex] > 0) {
            if (PlayerCar.instance.isWrecked) {
                return;
            }

            // Turbo is the only handler that does not increment a mission counter.
            RaceInfo.techCountInRace[mTechIndex]--;
            RaceInfo.techInventory[mTechIndex]--;
            updateFillBar(RaceInfo.techCountInRace[mTechIndex]);

            PlayerCar.instance.onTurboButtonClick();

        }
    }


    public void onBtnRocket() {
        if (RaceInfo.techCountInRace[mTechIndex] > 0) {
            if (PlayerCar.instance.isWrecked) {
                return;
            }

            MissionGrid.list_missionVar[MissionGrid.RocketUsed]++;
            RaceInfo.techCountInRace[mTechIndex]--;
            RaceInfo.techInventory[mTechIndex]--;
            updateFillBar(RaceInfo.techCountInRace[mTechIndex]);

            PlayerCar.instance.onRocketButtonClick();

        }
    }



    public void onBtnShield() {

        if (RaceInfo.techCountInRace[mTechIndex] > 0) {
            if (PlayerCar.instance.isWrecked) {
                return;
            }

            //avoid burning all new shield if existing one is not broken
            //so make the shield tech not going to fire
            if (PlayerCar.instance.getShield()) {
                return;
            }

            MissionGrid.list_missionVar[MissionGrid.ShieldUsed]++;
            RaceInfo.techCountInRace[mTechIndex]--;
            RaceInfo.techInventory[mTechIndex]--;
            updateFillBar(RaceInfo.techCountInRace[mTechIndex]);

            PlayerCar.instance.onShieldButtonClick();

        }
    }

    public void onBtnMainGun() {
        if (RaceInfo.techCountInRace[mTechIndex] > 0) {
            if (PlayerCar.instance.isWrecked) {
                return;
            }

            MissionGrid.list_missionVar[MissionGrid.MaingunUsed]++;
            RaceInfo.techCountInRace[mTechIndex]--;
            RaceInfo.techInventory[mTechIndex]--;
            updateFillBar(RaceInfo.techCountInRace[mTechIndex]);

            PlayerCar.instance.onMainGun();

        }
    }

    public void onBtnBackGun() {
        if (RaceInfo.techCountInRace[mTechIndex] > 0) {
            if (PlayerCar.instance.isWrecked) {
                return;
            }

            MissionGrid.list_missionVar[MissionGrid.BackgunUsed]++;
            RaceInfo.techCountInRace[mTechIndex]--;
            RaceInfo.techInventory[mTechIndex]--;
            updateFillBar(RaceInfo.techCountInRace[mTechIndex]);
            PlayerCar.instance.onBackGun();

        }
    }

    public void playFillerAnimation(float pos) {
        // Rotates the tween's parent by 30 degrees per unit. Position 6 gives -30 degrees and
        // position 0 gives 150, so the six units span 180 degrees.
        pTween.transform.parent.localRotation = Quaternion.Euler(new Vector3(0, 0, 150 - pos * 30));
        pTween.Play(true);
    }


    public void onBtnClick() {

        if (PlayerCar.instance != null) {
            // Presses before the car is ready to play are ignored. Indexes outside 0 to 6 match no
            // case and do nothing.
            if (PlayerCar.instance.isReadyToPlay == true) {

                switch (mTechIndex) {
                    case 0://turbo
                        onBtnTurbo();
                        break;
                    case 1://shock
                        onBtnShock();
                        break;
                    case 2://rocket
                        onBtnRocket();
                        break;
                    case 3://shield
                        onBtnShield();
                        break;
                    case 4://main gun
                        onBtnMainGun();
                        break;
                    case 5://back gun
                        onBtnBackGun();
                        break;
                    case 6://repair
                        onBtnRepair();
                        break;
                }

            }
        }
    }

    /// <summary>
    /// Relies on mTechIndex already being set, which Start does before calling this method.
    /// </summary>
    public void setUpBtn() {
        for (int i = 0; i < list_icon.Length; i++) {
            list_icon[i].SetActive(false);
        }

        // Tech indexes above 6 leave every icon hidden and skip the gauge setup.
        if (getTech()>6) {
            return;
        }

        list_icon[mTechIndex].SetActive(true);

        // The background ring shows how many charges the tech can carry, out of six.
        fillerBg.fillAmount = (float)RaceInfo.techCarriable[mTechIndex] / 6;

        int playerHave = RaceInfo.techCountInRace[mTechIndex];
        maxTechCount = playerHave;
        extraFillAmount = maxTechCount - 6;

        fillBar.fillAmount = (float)playerHave / 6;

        if (playerHave > 6) {         

            // Each overflow count from 1 to 6 places and rotates the overlay by one more 30-degree
            // step. Counts above 12 match no case and leave the overlay's transform and fill
            // unchanged.
            int extraFillCount = playerHave -6;

            switch (extraFillCount) {
                case 1:
                    fill_extra.transform.localPosition = new Vector3(16, -61, 0);
                    fill_extra.transform.localRotation = Quaternion.Euler(0, 0, -150);
                    fill_extra.fillAmount = 1f / 6f;
                    break;
                case 2:
                    fill_extra.transform.localPosition = new Vector3(28, -49, 0);
                    fill_extra.transform.localRotation = Quaternion.Euler(0, 0, -120);
                    fill_extra.fillAmount = 2f / 6f;
                    break;
                case 3:
                    fill_extra.transform.localPosition = new Vector3(32, -32, 0);
                    fill_extra.transform.localRotation = Quaternion.Euler(0, 0, -90);
                    fill_extra.fillAmount = 3f / 6f;
                    break;
                case 4:
                    fill_extra.transform.localPosition = new Vector3(28, -16, 0);
                    fill_extra.transform.localRotation = Quaternion.Euler(0, 0, -60);
                    fill_extra.fillAmount = 4f / 6f;
                    break;
                case 5:
                    fill_extra.transform.localPosition = new Vector3(16, -5, 0);
                    fill_extra.transform.localRotation = Quaternion.Euler(0, 0, -30);
                    fill_extra.fillAmount = 5f / 6f;
                    break;
                case 6: //1 rev
                    fill_extra.transform.localPosition = new Vector3(0, 0, 0);
                    fill_extra.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    fill_extra.fillAmount = 1;
                    break;
            }
        }
        else {
            fill_extra.gameObject.SetActive(false);
        }
    }

    public int getTech() {
        // Slot 3 always holds index 6, which onBtnClick sends to repair. Other slots read their
        // index from RaceInfo.tech.
        if (techSlot == 3) {
            return 6;
        } else {
            return RaceInfo.tech[techSlot];
        }
    }
}
