using UnityEngine;

// This script is an example of how items can be added to the player's inventory and easily equipped.
// The item in this instance is always part of the item database. Once the item has been picked,
// its level is randomized, as well as the quality. All of the other data is inherited from the
// database (color, icon, name, etc). The last thing we do is ask the player to equip the item in question.

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;
		var databaseItems = InvDatabase.list[0].items;
		// Random.Range(0, 0) returns 0, so an empty list has to return here before it is indexed.
		if (databaseItems.Count == 0) return;

		int maxQuality = 12;
		int index = Random.Range(0, databaseItems.Count);
		InvBaseItem baseItem = databaseItems[index];

		// The item's position in the first database's list serves as its ID here.
		InvGameItem item = new InvGameItem(index, baseItem);
		item.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
		// The upper bound is exclusive, so every index from 0 to Count - 1 can be picked.
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
		equipment.Equip(item);
	}
}
