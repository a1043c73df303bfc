/*
 * Shows a message form for one recipient and posts the typed text to the web server. onEnter
 * resets the form and opens it. onSendBtn rejects blank text and starts PostMessage, and isSending
 * blocks further sends until a reply arrives.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Message form to one player (from the inbox "REPLY" or the players-met "SEND"); sends the text
/// through the web server. Build it active: Awake registers the instance and hides the form.
/// </summary>
public class ReplyPan : MonoBehaviour {

	private const string sendAddress = "http://www.zenvatro.example/rushhour/sendMsg.php?";

	public static ReplyPan instance;

	public UILabel labelReceiver;
	public UILabel labelButton;
	public UILabel labelResult;
	public UIInput inputContent;

	private string receiver;
	private bool isSending;

	void Awake() {
		instance = this;
		gameObject.SetActive(false);
	}

	public void onEnter(string username, string buttonText) {
		receiver = username;
		isSending = false;
		labelReceiver.text = "TO: " + username.ToUpper();
		labelButton.text = buttonText;
		labelResult.text = string.Empty;
		inputContent.value = string.Empty;
		gameObject.SetActive(true);
	}

	public void onSendBtn() {
		if (isSending) {
			return;
		}
		// Trim makes a message of only spaces count as empty.
		if (inputContent.value.Trim().Equals(string.Empty)) {
			labelResult.text = "PLEASE WRITE A MESSAGE.";
			return;
		}
		isSending = true;
		labelResult.text = "SENDING...";
		StartCoroutine(PostMessage(inputContent.value));
	}

	public void onExit() {
		gameObject.SetActive(false);
	}

	IEnumerator PostMessage(string content) {
		// MD5 of username, password and the Queries key, joined in that order and sent as
		// lowercase hex.
		string hash = MD5.Md5Sum(UserInfo.username + UserInfo.password + Queries.getSecretKey());
		string post_url = sendAddress + "sender=" + WWW.EscapeURL(UserInfo.username) + "&receiver=" + WWW.EscapeURL(receiver)
			+ "&content=" + WWW.EscapeURL(content) + "&hash=" + hash;

		WWW hs_post = new WWW(post_url);
		yield return hs_post;
		// Cleared before the reply is read, so any outcome lets the player send again.
		isSending = false;

		if (hs_post.error != null) {
			Debug.Log("send message error " + hs_post.error);
			labelResult.text = "UNABLE TO REACH THE SERVER, PLEASE TRY AGAIN LATER.";
		} else if (hs_post.text.Equals("success")) {
			labelResult.text = "MESSAGE SENT.";
			// Only a reply of exactly "success" clears the input; any other reply text is shown as
			// the reason.
			inputContent.value = string.Empty;
		} else {
			labelResult.text = "MESSAGE NOT SENT: " + hs_post.text;
		}
	}
}
