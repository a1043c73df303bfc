// Stand-in for NGUI's UIGrid: keeps its children in order and lays them out in cells as localPosition.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	[System.NonSerialized] List<Transform> mOrder;

	// Children keep the engine's order, except where AddChild(trans, index) placed them.
	void Sync()
	{
		if (mOrder == null) mOrder = new List<Transform>();
		mOrder.RemoveAll(t => t == null || t.parent != transform);
		foreach (Transform child in transform)
			if (!mOrder.Contains(child)) mOrder.Add(child);
	}

	public void AddChild(Transform trans) { AddChild(trans, int.MaxValue); }

	public void AddChild(Transform trans, int index)
	{
		if (trans == null) return;
		Sync();
		trans.parent = transform;
		mOrder.Remove(trans);
		mOrder.Insert(index < 0 ? 0 : (index > mOrder.Count ? mOrder.Count : index), trans);
		Reposition();
	}

	// The active children, in order.
	public BetterList<Transform> GetChildList()
	{
		Sync();
		BetterList<Transform> list = new BetterList<Transform>();
		foreach (Transform t in mOrder)
			if (t.gameObject.activeSelf) list.Add(t);
		return list;
	}

	// Horizontal fills rows of maxPerLine (0 = one row) left to right; Vertical fills columns downwards.
	public void Reposition()
	{
		BetterList<Transform> list = GetChildList();
		for (int i = 0; i < list.size; ++i)
		{
			int a = maxPerLine > 0 ? i % maxPerLine : i;
			int b = maxPerLine > 0 ? i / maxPerLine : 0;
			float x = arrangement == Arrangement.Horizontal ? a * cellWidth : b * cellWidth;
			float y = arrangement == Arrangement.Horizontal ? -b * cellHeight : -a * cellHeight;
			list[i].localPosition = new Vector3(x, y, list[i].localPosition.z);
		}
	}
}
