using UnityEngine;

/// <summary>
/// Course choice between the single-player car select and the load. onEnter shows the panel (the
/// car select's start button, and LoadingScreen's back button for a ranked match, call it). A
/// course button sets RaceInfo.CourseSelected and RaceInfo.isSinglePlayer and starts the load:
/// 0 infinite run and 2 infinite online through the car select's single-player start, 1 ranked
/// PvP through LoadingScreen.LoadFreePvp (the free "freePvp" lobby, no bet).
/// </summary>
public class CourseSelectHelper : MonoBehaviour {
	public LoadingScreen loadingScreen;
	public SinglePlayerPane singlePlayerPane;

	public void onEnter () {
		singlePlayerPane.onSinglePlayerExit ();
		gameObject.SetActive (true);
	}

	public void onInfiniteRunBtn () {
		startSinglePlayer (0);
	}

	public void onRankedPvpBtn () {
		RaceInfo.CourseSelected = 1;
		RaceInfo.isSinglePlayer = false;
		gameObject.SetActive (false);
		loadingScreen.GetComponent<PlayTweenPlayer> ().onEnter ();
		loadingScreen.LoadFreePvp ();
	}

	public void onInfiniteOnlineBtn () {
		startSinglePlayer (2);
	}

	public void onBackBtn () {
		gameObject.SetActive (false);
		singlePlayerPane.onSinglePlayerEnter ();
	}

	private void startSinglePlayer (int course) {
		RaceInfo.CourseSelected = course;
		RaceInfo.isSinglePlayer = true;
		gameObject.SetActive (false);
		// onStartButton opens the loading screen and calls LoadingScreen.LoadSinglePlayer.
		singlePlayerPane.onStartButton ();
	}
}
