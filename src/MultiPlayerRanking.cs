/*
 * Shows one name row per player in the race, hides the extra rows, and fills the names in order
 * from PhotonMain.ranking.
 */
using UnityEngine;

public class MultiPlayerRanking : MonoBehaviour {
	public UILabel[] list_displayName;

	// Use this for initialization
	void Start () {
		updateRankingDisplay();
		fillInDisplayName();
	}

	//start counting this after racecountdown
	void updateRankingDisplay(){

		// A row is active only when its index is below RaceInfo.totalPlayer; for example, 3
		// players and 6 labels show rows 0 to 2.
		for(int i=0; i <list_displayName.Length; i++){
			if(i<RaceInfo.totalPlayer){
				list_displayName[i].transform.parent.gameObject.SetActive(true);
			}else{
				list_displayName[i].transform.parent.gameObject.SetActive(false);
			}
		}
	}

	void fillInDisplayName(){
		// Names are left unset while there is no ranking, and rows past the ranking's length keep
		// their text.
		if(PhotonMain.ranking ==null){
			return;
		}
		for(int i=0; i <RaceInfo.totalPlayer; i++){
			if(i<PhotonMain.ranking.Count){
				list_displayName[i].text = PhotonMain.ranking[i];
			}
		}
	}
}
