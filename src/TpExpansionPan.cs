/*
 * Runs a purchase panel where the player picks a number of TP at 10 diamonds each, then spends the
 * diamonds and adds the TP to the current car. The up and down buttons keep totalTp and
 * totalDiamond in step and refresh both labels. Confirm checks the balance, applies the purchase,
 * saves and closes. onEnter and onExit raise and lower the shared popup count, so each opening
 * must be matched by one exit.
 */
using UnityEngine;

public class TpExpansionPan : MonoBehaviour {
	
	private const int tpCost = 10;
	public UILabel label_tp;
	public UILabel label_diamondCost;
	public ConfirmDialogue noDiamondDialogue;
	public ConfirmDialogue confirmDialogue;

	private int totalTp;
	private int totalDiamond;
	
	public void onTpUpBtn(){
		totalTp++;
		// Cost is recomputed from the count each time, e.g. three presses give 3*10 = 30.
		totalDiamond = totalTp*tpCost;
		label_diamondCost.text = "DIAMOND COST:   " + totalDiamond;
		label_tp.text = ""+totalTp;

	}
	
	public void onTpDownBtn(){
		// Decrementing from 0 gives -1, which is clamped back to 0.
		if(--totalTp <= 0)
			totalTp = 0;
		totalDiamond = totalTp*tpCost;
		label_diamondCost.text = "DIAMOND COST:   " + totalDiamond;
		label_tp.text = ""+totalTp;
	}
	
	public void onTpConfirmedBtn(){
		if(CarInfo.diamondAvailable >= totalDiamond){
			// if no TP attempted to purchase?
			if(totalDiamond == 0){
				Debug.Log ("return");
				onExit();
				return;
			}
			Debug.Log ("confirm onenter");
			CarInfo.diamondAvailable-=totalDiamond;
			
			CarInfo.BaseStates[CarInfo.currentCar].maxTpAvailable+=totalTp;
			CarInfo.BaseStates[CarInfo.currentCar].tpAvailable+=totalTp;
			
			resetCart();
			onExit();
			SaveDataManager.saveCP();
			SaveDataManager.saveAllCarStats();

			confirmDialogue.onEnterNoTitleChange();
		}
		else{
			noDiamondDialogue.onEnterNoTitleChange();
		}
	}
	
	public void onEnter(){
		NaviInfo.popUpCount++;
		gameObject.SetActive(true);
		resetCart();	
		GetComponent<UIPanel>().alpha = 0;
		GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Forward;
		GetComponent<UIPlayTween>().Play(true);
	}
	
	public void onExit(){
		NaviInfo.popUpCount--;
		gameObject.SetActive(false);
		resetCart();
	}

	public void resetCart(){
		totalTp = 0;
		totalDiamond = 0;
		label_diamondCost.text = "DIAMOND COST:   " + totalDiamond;
		label_tp.text = ""+totalTp;	
	}
	
}
