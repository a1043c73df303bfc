// Stand-in for NGUI's TweenWidth: tweens the width of the UIWidget on its GameObject.
using UnityEngine;

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.width = (int)System.Math.Round(from + (to - from) * factor);
	}
}
