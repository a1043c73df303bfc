/*
 * When resetTitleScreen is set, Awake hides the single-player and garage panels by zeroing their
 * alpha and activates the title panel's object, so the screen opens on the title.
 */
using UnityEngine;

public class TitleScreenHelper : MonoBehaviour {

	void Awake() {
        if (!resetTitleScreen) { return; }

        singlePlayer.alpha = 0;
        garage.alpha = 0;
        title.gameObject.SetActive(true);
    }

    public bool resetTitleScreen = false;

    public UIPanel singlePlayer;
    public UIPanel garage;
    public UIPanel title;
}
