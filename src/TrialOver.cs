/*
 * Shows a fixed release notice through the tutorial manager's popup.
 */
using UnityEngine;

public class TrialOver : MonoBehaviour {
	public void showTrialOver(){
		TutorialManager.instance.onReleasePopup("RUSH HOUR ASSAULT HAS BEEN RELEASED , PLEASE GO DOWNLOAD THE RELEASE VERSION FROM PLAYSTORE.  THANK YOU!");
	}
}
