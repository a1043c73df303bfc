using UnityEngine;

/// <summary>
/// The +/- of one tech in ShopMenu's cart. tech is the cart index, which is the tech id of
/// RaceInfo.techInventory (0 turbo, 1 shock, 2 rocket, 3 shield, 4 main gun, 5 back gun, 6 repair).
/// </summary>
public class ShopBtn : MonoBehaviour {

	public ShopMenu shopMenu;
	public int tech;
	public UILabel labelCount;
	public UILabel labelOwned;

	/// <summary>
	/// Shows the count in the cart and the count owned; refreshTotal also redraws the shop's
	/// total (ShopMenu redraws it itself after clearing the cart).
	/// </summary>
	public void updateButton(bool refreshTotal) {
		labelCount.text = "" + shopMenu.list_shoppingCart[tech];
		labelOwned.text = "OWNED: " + RaceInfo.techInventory[tech];
		if (refreshTotal) {
			shopMenu.updatePriceTag();
		}
	}

	public void onPlus() {
		shopMenu.list_shoppingCart[tech]++;
		updateButton(true);
	}

	public void onMinus() {
		if (shopMenu.list_shoppingCart[tech] > 0) {
			shopMenu.list_shoppingCart[tech]--;
		}
		updateButton(true);
	}
}
