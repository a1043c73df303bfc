/*
 * Slow-motion meter. A toggle sets timeScale to 0.1 and drains timeCount to zero, then restores
 * normal speed; while off, the meter refills and drives the bar fill.
 */
using UnityEngine;

public class StopTimer : MonoBehaviour {
	public UISprite timerBar;

	private bool isStoperOn=false;

	private  float timeCount=1.0f;
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		if (isStoperOn) {
			Time.timeScale=0.1f;
			// deltaTime is scaled by 0.1, so times 10 is about real time: a full meter lasts
			// roughly one real second and refills in four.
			timeCount -= Time.deltaTime*10f;
			if(timeCount<0){
				Time.timeScale=1.0f;
				timeCount=0;
				isStoperOn=false;
			}
		} else if(timeCount<1.0f) {
			Time.timeScale=1.0f;
			timeCount += Time.deltaTime*0.25f;
		}
		updateHud();
	}

	public void onStopButton(){
		print ("time stop");

		this.isStoperOn = !isStoperOn;
	
	}

	private void resetNitrogen(){
		timeCount = 1.0f;
	}

	public bool isTimeStoped(){
		return isStoperOn;
	}

	private void updateHud(){
	
		timerBar.fillAmount =timeCount/1.0f;
	}

    public float stopTimeAvailable()
    {
        return timeCount;
    }
}
