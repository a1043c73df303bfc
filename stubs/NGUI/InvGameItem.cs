// Stand-in for NGUI's inventory example InvGameItem: an instance of a database item with quality and level.
[System.Serializable]
public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary }

	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;
	public InvBaseItem baseItem;

	public InvGameItem(int id, InvBaseItem bi) { baseItem = bi; }

	public string name { get { return baseItem == null ? null : quality + " " + baseItem.name; } }
}
