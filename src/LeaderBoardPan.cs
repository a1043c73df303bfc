/*
 * Opens and closes the leaderboard popup, keeping NaviInfo.popUpCount in step. On exit it reopens
 * the title pane when the popup was opened from the title.
 */
using UnityEngine;

public class LeaderBoardPan : MonoBehaviour {
    public LeaderGrid leaderGrid;

    public PanelEnter titlePane;
    private bool isFromTitle = false;

    public LeaderBoardPan()
    {
    }

    public void OnEnterFromTitle()
    {
        // OnEnter clears isFromTitle, so the flag must be set after the call and not before.
        OnEnter();
        isFromTitle = true;
    }

    public void OnEnter()
    {
        NaviInfo.popUpCount++;
        // Alpha starts at zero so the forward tween can bring the panel in.
        GetComponent<UIPanel>().alpha = 0;
        gameObject.SetActive(true);

        this.GetComponent<UIPlayTween>().playDirection = AnimationOrTween.Direction.Forward;
        this.GetComponent<UIPlayTween>().Play(true);
        leaderGrid.onEnterLeaderboard();

        isFromTitle = false;
    }

    public void OnExit()
    {
        NaviInfo.popUpCount--;
        gameObject.SetActive(false);

        if (isFromTitle)
        {
            titlePane.onEnter();
        }
    }
}
