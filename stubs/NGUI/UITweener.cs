// Stand-in for NGUI's UITweener: runs from 0 to 1 (or back) over duration in Update, then disables itself and fires onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, PingPong }

	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor = 0f;
	float mDirection = 1f;
	bool mStarted = false;
	float mWait = 0f;
	[System.NonSerialized] List<System.Action> mOnce;

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		mStarted = false;
		enabled = true;
	}

	// Back to the start of the current direction (0 forward, 1 reverse); the delay counts again.
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	void Sample(float factor, bool isFinished) { OnUpdate(factor < 0f ? 0f : (factor > 1f ? 1f : factor), isFinished); }

	protected abstract void OnUpdate(float factor, bool isFinished);

	// Called once when this tween next finishes (UIPlayTween uses it).
	internal void AddFinishedOnce(System.Action a)
	{
		if (mOnce == null) mOnce = new List<System.Action>();
		mOnce.Add(a);
	}

	protected virtual void Update()
	{
		float dt = !ignoreTimeScale ? Time.deltaTime : (Time.timeScale > 0f ? Time.deltaTime / Time.timeScale : 1f / 60f);
		if (!mStarted) { mStarted = true; mWait = delay; }
		if (mWait > 0f) { mWait -= dt; return; }

		mFactor += mDirection * (duration > 0f ? dt / duration : 1f);
		if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -1f; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDirection = 1f; }
		}
		else if (duration <= 0f || (mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f))
		{
			mFactor = mDirection > 0f ? 1f : 0f;
			Sample(mFactor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
			if (mOnce != null && mOnce.Count > 0)
			{
				List<System.Action> once = mOnce;
				mOnce = null;
				foreach (System.Action a in once) a();
			}
			return;
		}
		Sample(mFactor, false);
	}
}
