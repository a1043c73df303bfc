using UnityEngine;

/// <summary>
/// Opens and closes the garage: the stats page with the 3D car model in its garage pose.
/// </summary>
public class GarageManager : MonoBehaviour {

	public StatsPanel statsPanel;
	public PanelEnter titlePan;

	/// <summary>
	/// Opens the garage over the title panel, which it closes.
	/// </summary>
	public void onEnter() {
		if (titlePan.gameObject.activeSelf) {
			titlePan.onExit();
		}
		gameObject.SetActive(true);
		NaviInfo.isInGarage = true;
		UIPlayTween tween = GetComponent<UIPlayTween>();
		if (tween != null) {
			tween.playDirection = AnimationOrTween.Direction.Forward;
			tween.Play(true);
		}
		statsPanel.gameObject.SetActive(true);
		statsPanel.resetStatsCurrent();
		statsPanel.setUICarModel(true);
		if (TutorialManager.instance != null) {
			TutorialManager.instance.onEnterGarage();
		}
	}

	/// <summary>
	/// Back button: closes the garage and returns to the title panel.
	/// </summary>
	public void onExit() {
		onExit_NoFollowup();
		titlePan.onEnter();
	}

	/// <summary>
	/// Closes the garage only; the caller opens the next screen.
	/// </summary>
	public void onExit_NoFollowup() {
		if (NaviInfo.isInGarage) {
			statsPanel.setUICarModel(false);
		}
		NaviInfo.isInGarage = false;
		gameObject.SetActive(false);
	}
}
