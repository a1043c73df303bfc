// Stand-in for NGUI's UIGrid: keeps its children in order and lays them out downwards, one a row (as this game's grids are set).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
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

	public void Reposition()
	{
		BetterList<Transform> list = GetChildList();
		for (int i = 0; i < list.size; ++i)
			list[i].localPosition = new Vector3(0f, -i * cellHeight, list[i].localPosition.z);
	}
}
