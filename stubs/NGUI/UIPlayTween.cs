// Stand-in for NGUI's UIPlayTween: plays every tween on its target (and children), then fires its own onFinished.
using System.Collections.Generic;
using UnityEngine;
using AnimationOrTween;

public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public bool includeChildren = false;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay = false;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	int mActive = 0;
	int mPlay = 0;

	// Target defaults to this GameObject and is activated if inactive. playDirection Reverse inverts
	// forward; Toggle flips each tween. With no tween to play, onFinished fires at once.
	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!go.activeSelf) go.SetActive(true);
		if (playDirection == Direction.Reverse) forward = !forward;

		List<UITweener> tweens = new List<UITweener>();
		Collect(go.transform, tweens);
		int play = ++mPlay;
		mActive = tweens.Count;
		if (mActive == 0) { EventDelegate.Execute(onFinished); return; }
		foreach (UITweener tw in tweens)
		{
			bool fwd = playDirection != Direction.Toggle ? forward : (tw.tweenFactor <= 0f || (tw.tweenFactor < 1f && !tw.isForward));
			tw.Play(fwd);
			if (resetOnPlay) tw.ResetToBeginning();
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
