using UnityEngine;

public class TimeCounter : MonoBehaviour {

    public UILabel mTimeLabel;

    float timeElapsed;

    /// <summary>
    /// The clock runs only while unpaused, before the finish and once the player is ready, so
    /// paused time is not counted.
    /// </summary>
    void Update() {
        if (PlayerCar.instance == null) {
            return;
        }
        if (RaceInfo.pauseGame == false && RaceInfo.flg_raceFinished==false 
            && PlayerCar.instance.isReadyToPlay == true) {
            updateTime();
        }
    }

    void updateTime() {
        timeElapsed += Time.deltaTime;
        RaceInfo.raceTime = timeElapsed;

        string minuteS, secondS, millisecondS;


        int totalSeconds = (int)timeElapsed;
        int minute, second;

        second = (int)(totalSeconds % 60);
        minute = (int)(totalSeconds / 60);

        // The third field is hundredths, not milliseconds: 75.257 s shows as 01:15:25.
        int milli = (int)((timeElapsed - (int)timeElapsed) * 100);

        millisecondS = "" + ((milli < 10) ? "0" + milli : "" + (milli));
        // Padding only reaches two digits, so 100 minutes or more shows three.
        minuteS = "" + ((minute < 10) ? "0" + minute : "" + (minute));
        secondS = "" + ((second < 10) ? "0" + second : "" + (second));

        mTimeLabel.text = minuteS + ":" + secondS + ":" + millisecondS;
    }
}
