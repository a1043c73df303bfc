using UnityEngine;

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	// Immediately retrieves the item from the equipment
	protected override InvGameItem observedItem
	{
		// No equipment means the slot reads as empty.
		get { return (equipment != null) ? equipment.GetItem(slot) : null; }
	}

	// Attempt to replace the item with the specified item
	protected override InvGameItem Replace (InvGameItem item)
	{
		// With no equipment, the given item is returned unchanged and nothing is stored.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
