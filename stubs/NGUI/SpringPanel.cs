// Stand-in for NGUI's SpringPanel: moves a panel to the target position at once, keeping its clip area in place.
using UnityEngine;

public static class SpringPanel
{
	public static void Begin(GameObject go, Vector3 pos, float strength)
	{
		Vector3 delta = pos - go.transform.localPosition;
		go.transform.localPosition = pos;
		UIPanel panel = go.GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset = new Vector2(panel.clipOffset.x - delta.x, panel.clipOffset.y - delta.y);
	}
}
