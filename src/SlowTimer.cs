/*
 * Toggles slow motion at one-fifth speed, draining nitrogen every frame while it is active, and
 * restores normal time when toggled off or when nitrogen runs out.
 */
using UnityEngine;

public class SlowTimer : MonoBehaviour {
	private bool flg_activated;
	public Nitrogen_scr mNitro;
	public void click(){
		print("onclick");
		flg_activated = !flg_activated;
			
	}
	
	void LateUpdate () {
		if(flg_activated){
			print("slowtimer activate");
			Time.timeScale = 0.2f;
			mNitro.useNitro(Time.deltaTime * 100f);
			if(mNitro.getNitrogen() <= 0f){
				flg_activated = false;
			}
		}else{
			Time.timeScale = 1f;
		}
	}
}
