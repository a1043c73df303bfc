// Stand-in for NGUI's UIPlayTween: plays every tween on its object (and children), then fires its own onFinished.
using System.Collections.Generic;
using UnityEngine;
using AnimationOrTween;

public class UIPlayTween : MonoBehaviour
{
	public bool includeChildren = false;
	public Direction playDirection = Direction.Forward;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	int mActive = 0;
	int mPlay = 0;

	// Activates its object if inactive; playDirection Reverse inverts forward. With no tween to play, onFinished fires at once.
	public void Play(bool forward)
	{
		if (!gameObject.activeSelf) gameObject.SetActive(true);
		if (playDirection == Direction.Reverse) forward = !forward;

		List<UITweener> tweens = new List<UITweener>();
		Collect(transform, tweens);
		int play = ++mPlay;
		mActive = tweens.Count;
		if (mActive == 0) { EventDelegate.Execute(onFinished); return; }
		foreach (UITweener tw in tweens)
		{
			tw.Play(forward);
			tw.AddFinishedOnce(() => OnTweenFinished(play));
		}
	}

	void Collect(Transform t, List<UITweener> list)
	{
		list.AddRange(t.gameObject.GetComponents<UITweener>());
		if (!includeChildren) return;
		foreach (Transform child in t) Collect(child, list);
	}

	void OnTweenFinished(int play)
	{
		if (play != mPlay || mActive <= 0) return;
		if (--mActive == 0) EventDelegate.Execute(onFinished);
	}
}
