/*
 * Keeps the race clock running and shows it as a label, publishing the elapsed seconds to
 * RaceInfo.raceTime on each counted frame.
 */
using UnityEngine;

public class TimeCounter : MonoBehaviour {

    public UILabel mTimeLabel;

    float timeElapsed;

    void Update() {
        if (PlayerCar.instance == null) {
            return;
        }
        // Time adds up only on frames that are not paused, before the race finishes, and once the
        // car is ready.
        if (RaceInfo.pauseGame == false && RaceInfo.flg_raceFinished==false 
            && PlayerCar.instance.isReadyToPlay == true) {
            updateTime();
        }
    }

    void updateTime() {
        timeElapsed += Time.deltaTime;
        RaceInfo.raceTime = timeElapsed;

        string minuteS, secondS, hundredthsS;


        // Example: 75.456 s gives 1 minute, 15 seconds and 45 hundredths, shown as "01:15:45". The
        // fraction is truncated, not rounded, and minutes over 99 print with three digits.
        int totalSeconds = (int)timeElapsed;
        int minute, second;

        second = totalSeconds % 60;
        minute = totalSeconds / 60;

        int hundredths = (int)((timeElapsed - (int)timeElapsed) * 100);

        hundredthsS = "" + ((hundredths < 10) ? "0" + hundredths : "" + (hundredths));
        minuteS = "" + ((minute < 10) ? "0" + minute : "" + (minute));
        secondS = "" + ((second < 10) ? "0" + second : "" + (second));

        mTimeLabel.text = minuteS + ":" + secondS + ":" + hundredthsS;
    }
}
