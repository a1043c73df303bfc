/*
 * A trigger that turns on the helicopter when the player car enters it at a heat level whose flag
 * is set.
 */
using UnityEngine;

public class HeliMark : MonoBehaviour {
	//activate for each level
	public bool lv1;
	public bool lv2;
	public bool lv3;
	public bool lv4;
	public bool lv5;
	public bool lv6;

	void OnTriggerEnter(Collider col){
		if (TutorialManager.instance != null && !TutorialManager.instance.isAllIngameShown()) {
			return;
		}
		if (col.transform.parent == null || CarGenerator.instance.isNpcCoolingDown())	return;
		// Heat levels outside 1 to 6 match no case and are not filtered.
		switch (HeatDisplay.current.getHeatLevel ()) {
		case 1:
			if (!lv1)	return;
			break;
		case 2:
			if (!lv2)	return;
			break;
		case 3:
			if (!lv3)	return;
			break;
		case 4:
			if (!lv4)	return;
			break;
		case 5:
			if (!lv5)	return;
			break;
		case 6:
			if (!lv6)	return;
			break;
		}
		PlayerCar p = col.transform.parent.GetComponent<PlayerCar> ();
		if(p==null){
			return ;
		}
		if (p.enabled) {
			// Heat 2 or higher passes true; lower heat passes false.
			if(HeatDisplay.current.getHeatLevel()>=2){
				StageMaster.current.turnOnHeli(true);
			}else{
				StageMaster.current.turnOnHeli(false);
			}
		}
	}
}
