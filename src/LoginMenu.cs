using UnityEngine;
using System.Collections;

/// <summary>
/// The account form (user name, password, e-mail for registering, a message line) and the
/// server login. At first launch it logs in with the saved account and falls back to the form
/// when the server refuses it.
/// </summary>
public class LoginMenu : MonoBehaviour {

	private const string registerAddress = "http://www.zenvatro.example/rushhour/index.php?";
	private const string loginAddress = "http://www.zenvatro.example/rushhour/login.php?";

	public static string playstoreAddress = "http://www.zenvatro.example/";

	public TitleScreenManager titleScreen;
	public UIInput inputUsername;
	public UIInput inputPassword;
	public UIInput inputEmail;
	public UILabel labelMessage;

	private bool isBusy;

	/// <summary>
	/// Shows the form. The title panel stays closed until a login succeeds.
	/// </summary>
	public void onEnter() {
		isBusy = false;
		inputUsername.value = UserInfo.username;
		inputPassword.value = string.Empty;
		labelMessage.text = "PLEASE LOG IN OR REGISTER A NEW ACCOUNT.";
		gameObject.SetActive(true);
	}

	public void onExit() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// First launch with a saved account: logs it in again without showing the form.
	/// </summary>
	public void doNormalLoginRutine(TitleScreenManager t) {
		titleScreen = t;
		if (UserInfo.username.Equals(string.Empty)) {
			showFormInsteadOfTitle("PLEASE LOG IN OR REGISTER A NEW ACCOUNT.");
			return;
		}
		isBusy = true;
		titleScreen.StartCoroutine(PostLogin(UserInfo.username, UserInfo.password, true));
	}

	public void onLoginBtn() {
		if (isBusy || !hasFormInput()) {
			return;
		}
		isBusy = true;
		labelMessage.text = "LOGGING IN...";
		titleScreen.StartCoroutine(PostLogin(inputUsername.value.Trim(), inputPassword.value, false));
	}

	public void onRegisterBtn() {
		if (isBusy || !hasFormInput()) {
			return;
		}
		isBusy = true;
		labelMessage.text = "REGISTERING...";
		titleScreen.StartCoroutine(PostRegister(inputUsername.value.Trim(), inputPassword.value, inputEmail.value.Trim()));
	}

	private bool hasFormInput() {
		if (inputUsername.value.Trim().Equals(string.Empty) || inputPassword.value.Equals(string.Empty)) {
			labelMessage.text = "PLEASE ENTER A USER NAME AND A PASSWORD.";
			return false;
		}
		return true;
	}

	IEnumerator PostRegister(string name, string pass, string email) {
		string hash = MD5.Md5Sum(name + pass + Queries.getSecretKey());
		string post_url = registerAddress + "username=" + WWW.EscapeURL(name) + "&email=" + WWW.EscapeURL(email) + "&hash=" + hash;
		WWWForm form = new WWWForm();
		form.AddField("password", pass);

		WWW hs_post = new WWW(post_url, form);
		yield return hs_post;

		if (hs_post.error != null) {
			Debug.Log("register error " + hs_post.error);
			isBusy = false;
			labelMessage.text = "UNABLE TO REACH THE SERVER, PLEASE TRY AGAIN LATER.";
		} else if (hs_post.text.Equals("register success")) {
			labelMessage.text = "REGISTERED, LOGGING IN...";
			yield return PostLogin(name, pass, false);
		} else {
			isBusy = false;
			labelMessage.text = "REGISTRATION FAILED: " + hs_post.text;
		}
	}

	/// <summary>
	/// savedAccount: the start-up login, the form is not showing.
	/// </summary>
	IEnumerator PostLogin(string name, string pass, bool savedAccount) {
		string hash = MD5.Md5Sum(name + pass + Queries.getSecretKey());
		string post_url = loginAddress + "username=" + WWW.EscapeURL(name) + "&hash=" + hash;
		WWWForm form = new WWWForm();
		form.AddField("password", pass);

		WWW hs_post = new WWW(post_url, form);
		yield return hs_post;
		isBusy = false;

		if (hs_post.error != null) {
			Debug.Log("login error " + hs_post.error);
			if (savedAccount) {
				// Offline: the saved account keeps playing; the server is asked again next start.
				TutorialManager.instance.onErrorMessage("UNABLE TO REACH THE SERVER, PLAYING OFFLINE.");
			} else {
				labelMessage.text = "UNABLE TO REACH THE SERVER, PLEASE TRY AGAIN LATER.";
			}
		} else if (hs_post.text.Equals("true")) {
			onLoginSuccess(name, pass, savedAccount);
		} else if (hs_post.text.Equals("false")) {
			if (savedAccount) {
				showFormInsteadOfTitle("THE SAVED ACCOUNT WAS REFUSED, PLEASE LOG IN AGAIN.");
			} else {
				labelMessage.text = "LOGIN FAILED: WRONG USER NAME OR PASSWORD.";
			}
		} else {
			if (savedAccount) {
				showFormInsteadOfTitle(hs_post.text);
			} else {
				labelMessage.text = hs_post.text;
			}
		}
	}

	private void onLoginSuccess(string name, string pass, bool savedAccount) {
		Debug.Log("successfully login " + name);
		UserInfo.username = name;
		UserInfo.password = pass;
		PhotonNetwork.playerName = name;
		SaveDataManager.saveUser();

		titleScreen.StartCoroutine(titleScreen.inboxGrid.checkForMessage(UserInfo.username));
		if (savedAccount) {
			return;
		}
		// Same as TitleScreenManager.Start for a known user: the title panel.
		onExit();
		titleScreen.mTitlePan.onEnter();
	}

	private void showFormInsteadOfTitle(string message) {
		titleScreen.mTitlePan.onExit();
		onEnter();
		labelMessage.text = message;
	}
}
