/*
 * Runs the shop screen. A seven-slot cart of item counts is priced against a matching price table
 * and checked against available CP. On confirmation, the counts are added to the tech inventory by
 * the same index and saved. Entering and leaving the shop change a shared pop-up counter and
 * refresh the buttons and the total label. A separate radar item is bought with diamonds.
 */
using UnityEngine;

public class ShopMenu : MonoBehaviour {
    
	#region CONSTANT
	public const int priceRocket = 1000;
	public const int priceRepair = 400;
	public const int priceShield = 1000;
	public const int priceShockwave = 600;
	public const int priceTurbo = 1200;
	public const int priceMainGun = 400;
	public const int priceBackGun = 500;
	#endregion
	
	public ConfirmDialogue noEnoughCpDialogue;
	public ConfirmDialogue purchaseConfirmDialogue;
	
	public UILabel labelCost;
	public ShopBtn[] listBtn;
	public int[] list_shoppingCart;
	private int[] list_itemPrice;
	
	public AssultTechButton[] listGarageAssultBtn;
	public AssultTechMenu assultTechMenu;
	public ConfirmDialogue radarPurchaseDialogue;
	
	private void Awake(){
		list_shoppingCart = new int[7];
		// The slot order (turbo, shockwave, shield, rocket, repair, back gun, main gun) must match
		// the cart slots and the inventory indices used at purchase.
		list_itemPrice = new int[7] { 
			priceTurbo, priceShockwave, priceShield, 
			priceRocket, priceRepair, priceBackGun, priceMainGun
			};
	}

	public void onExit(){
		NaviInfo.popUpCount--;
		clearShoppingCart();
		updatePriceTag();
		assultTechMenu.updateBtnInventory();
		gameObject.SetActive(false);
	}
	
	public void onEnterShop(){
		NaviInfo.popUpCount++;
		TutorialManager.instance.onEnterShop();
		gameObject.SetActive(true);
		foreach(ShopBtn button in listBtn){
			button.updateButton(false);
		}
		updatePriceTag();
	}
	
	public void onBuyBtnClick(){
		if(CarInfo.cpAvailable < getTotalPrice()){
			noEnoughCpDialogue.onEnter("NOT ENOUGH CP, GET MORE?");
		}else{
			purchaseConfirmDialogue.onEnter("CONFIRM PURCHASE: \n" + CpDisplay.getNumberWithCommas(getTotalPrice()) + "CP");
		}
	}
	
	public void onPurchaseConfirmed(){
		for(int i = 0; i < list_shoppingCart.Length; i++){
			RaceInfo.techInventory[i] += list_shoppingCart[i];
		}
		// The CP is deducted before the cart is cleared because the total is read from the cart;
		// clearing it first would charge nothing.
		CarInfo.cpAvailable -= getTotalPrice();
		clearShoppingCart();
		SaveDataManager.saveInventory();
		SaveDataManager.saveCP();
	}
	
	public int getTotalPrice(){
		int total_price = 0;
		for(int i = 0; i < list_itemPrice.Length; i++){
			// For example, one turbo and two rockets give 1200 + 2 × 1000 = 3200.
			total_price += list_itemPrice[i] * list_shoppingCart[i];
		}
		return total_price; 
	}
	
	public void clearShoppingCart(){
		list_shoppingCart = new int[7];
		foreach(ShopBtn button in listBtn){
			button.updateButton(false);
		}
		updatePriceTag();
	}

	public void updatePriceTag(){
		labelCost.text = "TOTAL:    " + CpDisplay.getNumberWithCommas(getTotalPrice()) + "CP";
	}
	
	public void onAttemptRadarPurchage(){
		radarPurchaseDialogue.onEnterNoTitleChange();
	}
	
	public void onPurchaseRadarYesBtn(){
		// Exactly 35 diamonds is enough and leaves zero; otherwise nothing is spent and the
		// dialogue stays open.
		if(CarInfo.diamondAvailable >= 35){
			CarInfo.diamondAvailable -= 35;
			SaveDataManager.saveItemRadar();
			SaveDataManager.saveCP();
			radarPurchaseDialogue.onExit();
		}else{
			TutorialManager.instance.onErrorMessage("Not enough diamond to purchase this item.");
		}
	}
}
