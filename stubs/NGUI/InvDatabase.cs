// Stand-in for NGUI's inventory example InvDatabase: the item kinds of one database; ids are databaseID << 16 | id16.
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> mAll = new List<InvDatabase>();

	public int databaseID = 0;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	// The enabled databases.
	public static InvDatabase[] list
	{
		get
		{
			mAll.RemoveAll(db => db == null);
			return mAll.ToArray();
		}
	}

	void OnEnable() { if (!mAll.Contains(this)) mAll.Add(this); }
	void OnDisable() { mAll.Remove(this); }

	public static InvBaseItem FindByID(int id)
	{
		int dbID = id >> 16, itemID = id & 0xFFFF;
		foreach (InvDatabase db in list)
		{
			if (db.databaseID != dbID) continue;
			foreach (InvBaseItem item in db.items)
				if (item != null && item.id16 == itemID) return item;
		}
		return null;
	}
}
