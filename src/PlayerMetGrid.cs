/*
 * Fills a UI grid with one instantiated name node per entry in StageMaster.playerMet, then resets
 * the scroll view and bar to the start. Loading is skipped when the list is null or the grid
 * already has children, so repeated calls don't add duplicate rows.
 */
using UnityEngine;

public class PlayerMetGrid : MonoBehaviour {
	public GameObject Container;
	public UIGrid grid;
	public UIScrollView scrollview;
	public UIScrollBar bar;

	public void loadGrid(){
		if (StageMaster.playerMet != null && grid.GetChildList ().size == 0) {		
			for(int i=0; i < StageMaster.playerMet.Count; i++){
				addPlayerNameToGrid(StageMaster.playerMet[i]);
			}		
			scrollview.UpdatePosition();
			bar.value = 0;
		} else {
			Debug.Log("car add child,");
		}
		
	}
	
	void addPlayerNameToGrid(string name){
		GameObject playernode = (GameObject)Instantiate (Container);
		grid.AddChild (playernode.transform);
		playernode.GetComponent<PlayerNode>().setPlayerNode(name);	
		// Set after AddChild so each node ends at unit scale under the grid.
		playernode.transform.localScale = Vector3.one;	
	}


}
