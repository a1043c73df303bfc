/*
 * Shows checkpoint feedback as a bonus time or a message label that tweens in with a sound, then
 * tweens back out.
 */
using UnityEngine;

public class CheckPointText : MonoBehaviour
{
	public UILabel labelBonus;

	public UILabel labelMain;

	public UIPlayTween playTween;

	public TweenAlpha alphaLabel;

	public TweenAlpha alphaBG;

	public TweenWidth widthBG;

	public AudioSource sound;

	public void onEnter(float _time)
	{
		if (labelBonus != null)
		{
			var minutes = (int)(_time / 60f);
			var seconds = (int)(_time % 60f);
			// Hundredths are the last two digits of the time in hundredths; 75.34 gives minutes 1,
			// seconds 15, hundredths 34, shown "+1:15:34".
			var hundredths = (int)(_time * 100f) % 100;
			var hundredthsText = (hundredths >= 10) ? (string.Empty + hundredths) : ("0" + hundredths);
			var minutesText = string.Empty + minutes;
			var secondsText = (seconds >= 10) ? (string.Empty + seconds) : ("0" + seconds);
			var bonusText = "+" + minutesText + ":" + secondsText + ":" + hundredthsText;
			// Under a minute, the minutes field is dropped, so 15.34 shows "+15:34".
			if (minutes == 0)
			{
				bonusText = "+" + secondsText + ":" + hundredthsText;
			}
			labelBonus.text = bonusText;
		}
		// On entry, the background tweens start at once and the label fades in 0.2 s later; onExit
		// reverses that order.
		alphaBG.delay = 0f;
		widthBG.delay = 0f;
		alphaLabel.delay = 0.2f;
		playTween.playDirection = AnimationOrTween.Direction.Forward;
		playTween.Play(true);
		sound.Play();
	}

	/// <summary>
	/// Sets the main label instead of the bonus time, then runs the same tween and sound steps as
	/// the timed overload.
	/// </summary>
	public void onEnter(string text)
	{
		labelMain.text = text;
		alphaBG.delay = 0f;
		widthBG.delay = 0f;
		alphaLabel.delay = 0.2f;
		playTween.playDirection = AnimationOrTween.Direction.Forward;
		playTween.Play(true);
		sound.Play();
	}

	public void onExit()
	{
		alphaBG.delay = 0.4f;
		widthBG.delay = 0.4f;
		alphaLabel.delay = 0f;
		playTween.playDirection = AnimationOrTween.Direction.Reverse;
		playTween.Play(true);
	}

	/// <summary>
	/// Exits only after a forward play, so finishing the reverse play does not start another exit.
	/// </summary>
	public void onFinish()
	{
		if (playTween.playDirection == AnimationOrTween.Direction.Forward)
		{
			onExit();
		}
	}
}
