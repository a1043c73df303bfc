/*
 * Handles the pause menu buttons: it moves the highlight to the pressed button, resumes play by
 * restoring the time scale, and quits to the title screen, counting a ranked loss in multiplayer.
 */
using UnityEngine;

public class PauseMenuButton : MonoBehaviour {
	public UISprite highlight;
	public UIPlayTween highlightPlayTween;
	public TweenPosition highlightTweenpos;
	
	public UIPlayTween playPauseMenu;
	
	public void onResumeBtnClickStart()
	{
		// The highlight tweens from wherever it is now to this button's local position.
		highlightTweenpos.from = highlightTweenpos.transform.localPosition;
		highlightTweenpos.to = this.transform.localPosition;
		highlightPlayTween.Play(true);
		playPauseMenu.Play(true);
	}
	
	public void onResumeBtn()
	{
		this.gameObject.SetActive(false);
		// Setting timeScale back to 1 restarts time-based updates for resumed play.
		Time.timeScale = 1;
	}
	
	public void onQuitBtn()
	{
        if (StageMaster.current.isMultiplayer)
        {
            RaceInfo.rankedLoss += 1;
            SaveDataManager.saveWinLossRatio();
        }
		
		// Time.timeScale carries over between scenes, so it is reset before the title screen
		// loads.
		Time.timeScale = 1;
		NaviInfo.nextScreen = (int)EnumScreen.SINGLE_MENU;	
		Application.LoadLevel("TitleScreen");
	}
	
	public void enterPauseMenu()
	{
		playPauseMenu.playDirection = AnimationOrTween.Direction.Forward;
		playPauseMenu.Play(true);
	}
	public void exitPauseMenu()
	{
		
		playPauseMenu.playDirection = AnimationOrTween.Direction.Reverse;
		playPauseMenu.Play(true);
	}
}
