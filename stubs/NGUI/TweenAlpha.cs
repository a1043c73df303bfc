// Stand-in for NGUI's TweenAlpha: fades the UIWidget (or else UIPanel) on its GameObject.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		float value = from + (to - from) * factor;
		UIWidget w = GetComponent<UIWidget>();
		UIPanel p = GetComponent<UIPanel>();
		if (w != null) w.alpha = value;
		else if (p != null) p.alpha = value;
	}
}
