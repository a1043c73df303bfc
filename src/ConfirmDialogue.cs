using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Generic confirm/info popup: a message, a yes/no button set and a single OK button set. The
/// screen that owns the dialogue puts its "yes" method into yesDelegates (e.g.
/// ShopMenu.onPurchaseConfirmed); the yes button calls onYes, no and OK call onExit.
/// </summary>
public class ConfirmDialogue : MonoBehaviour {

	public const int BUTTONSET_OK = 0;
	public const int BUTTONSET_YESNO = 1;

	public UILabel labelMessage;
	public GameObject yesNoButtons;
	public GameObject okButton;
	public List<EventDelegate> yesDelegates = new List<EventDelegate>();

	public bool isActive {
		get { return gameObject.activeSelf; }
	}

	/// <summary>
	/// Shows a question with the yes/no set; a caller wanting a plain notice switches to the OK set
	/// right after (StatsPanel.onUnlockButtonClick).
	/// </summary>
	public void onEnter(string message) {
		labelMessage.text = message;
		changeButtonSet(BUTTONSET_YESNO);
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Shows the dialogue with the text and buttons it already has (set up by the scene).
	/// </summary>
	public void onEnterNoTitleChange() {
		gameObject.SetActive(true);
	}

	public void onExit() {
		gameObject.SetActive(false);
	}

	public void changeButtonSet(int set) {
		okButton.SetActive(set == BUTTONSET_OK);
		yesNoButtons.SetActive(set != BUTTONSET_OK);
	}

	/// <summary>
	/// Closes first, so a yes method may open this dialogue again with a new message.
	/// </summary>
	public void onYes() {
		onExit();
		EventDelegate.Execute(yesDelegates);
	}
}
