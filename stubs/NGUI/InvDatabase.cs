// Stand-in for NGUI's inventory example InvDatabase: one database's item kinds; ids are database << 16 | id16, every database here 0.
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> mAll = new List<InvDatabase>();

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
		if (id >> 16 != 0) return null;
		foreach (InvDatabase db in list)
			foreach (InvBaseItem item in db.items)
				if (item != null && item.id16 == id) return item;
		return null;
	}
}
