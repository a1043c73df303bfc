/*
 * A store popup that only shows a disabled-store notice on entry and, on exit, closes itself and
 * releases its popup count.
 */
using UnityEngine;

public class InappPurchasePan : MonoBehaviour {

	public void onEnter()
    {
        TutorialManager.instance.onErrorMessage("INAPP STORE IS DISABLED FOR BETA.");
    }

    public void onExit()
    {
        NaviInfo.popUpCount--;
        this.gameObject.SetActive(false);
    }
}
