// Stand-in for NGUI's inventory example UIItemSlot: shows the observed item's name on its label.
using UnityEngine;

public abstract class UIItemSlot : MonoBehaviour
{
	public UILabel label;

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);

	protected virtual void Update()
	{
		InvGameItem item = observedItem;
		if (label != null) label.text = item != null ? item.name : "";
	}
}
