using UnityEngine;

/// <summary>
/// Shows and hides a panel through the UIPlayTween on the same object: forward on enter, reverse
/// on exit, and the object is switched off once the reverse tween has finished.
/// </summary>
public class PlayTweenPlayer : MonoBehaviour {

	private bool isExiting;
	private bool isListening;

	public void onEnter() {
		isExiting = false;
		gameObject.SetActive(true);
		UIPlayTween tween = getTween();
		if (tween != null) {
			tween.playDirection = AnimationOrTween.Direction.Forward;
			tween.Play(true);
		}
	}

	public void onExit() {
		UIPlayTween tween = getTween();
		// An inactive panel cannot play its tween, so it just stays off.
		if (tween == null || !gameObject.activeInHierarchy) {
			isExiting = false;
			gameObject.SetActive(false);
			return;
		}
		isExiting = true;
		tween.playDirection = AnimationOrTween.Direction.Forward;
		tween.Play(false);
	}

	/// <summary>
	/// onFinished of the UIPlayTween; hides the panel when the finished tween was the reverse one.
	/// </summary>
	public void onTweenFinished() {
		if (isExiting) {
			isExiting = false;
			gameObject.SetActive(false);
		}
	}

	private UIPlayTween getTween() {
		UIPlayTween tween = GetComponent<UIPlayTween>();
		if (tween != null && !isListening) {
			isListening = true;
			EventDelegate.Add(tween.onFinished, new EventDelegate(this, "onTweenFinished"));
		}
		return tween;
	}
}
