/*
 * Draws single-player race progress on a vertical meter. Each physics step places the player
 * sprite and the current item icon by mapping world z to a fraction of the course and world x to a
 * scaled sideways offset. In multiplayer stages Start hands the job to the TrackMeter_Multiplayer
 * component and turns itself off. Course 2 measures only the last 2000 units of the course, while
 * other courses measure from z 0 to the course length.
 */
using UnityEngine;
 
public class TrackMeter : MonoBehaviour {

	public MapItemManager itemManager;
	public Transform itemIcon_unknown;
	public Transform itemIcon_known;
	
	/// <summary>
	/// The meter spans local y -210 to 200, so meterLength is 410 and halfway maps to y -5.
	/// </summary>
	float startPos = -210f;
	float endPos = 200f;
	float meterLength;

	public Transform playerSprite;
	public Transform opponentSprite0;
	public Transform opponentSprite1;
	public Transform opponentSprite2;
	public Transform opponentSprite3;
	int localOpponentCount;
	public bool showPreciseItemLoc;

	void Start(){
		
		if(StageMaster.current.isMultiplayer){
			gameObject.GetComponent<TrackMeter_Multiplayer>().enabled = true;
			this.enabled = false;
		}
		else{
			meterLength = endPos-startPos;
			localOpponentCount = 0;
			resetSprites();
			
			// The saved item-radar setting decides which icon is shown: the known one follows the
			// item's x, the unknown one stays centred.
			showPreciseItemLoc = SaveDataManager.getItemRadar();
			if(showPreciseItemLoc){
				itemIcon_known.gameObject.SetActive(true);
				itemIcon_unknown.gameObject.SetActive(false);
			}
			else{
				itemIcon_known.gameObject.SetActive(false);
				itemIcon_unknown.gameObject.SetActive(true);
			}
		}
	}
	
	void FixedUpdate () {	
		if(PlayerCar.instance==null){
			return;
		}
		Vector3 playerPos = PlayerCar.instance.transform.position;
		if(RaceInfo.CourseSelected == 2){
			float endZ = RaceInfo.currentCourseLength;
			// For a course length of 5000 the window is 3000 to 5000, and z 4000 maps to 0.5.
			float startZ = endZ - 2000;
			playerSprite.localPosition = new Vector3(playerPos.x*6.666f, 
			                                         startPos+meterLength*getPercentDone(startZ,endZ,playerPos.z), 
			                                         playerSprite.localPosition.z);
			Transform item =  itemManager.getCurrentItem();
			if(item!=null){
				if(showPreciseItemLoc){
					itemIcon_known.localPosition = new Vector3(item.position.x*6.666f,
					                                   startPos+meterLength*getPercentDone(startZ,endZ,item.position.z), 
					                                   playerSprite.localPosition.z);
				}
				else{
					// Pinning x to 0 reveals only how far ahead the item is, not its lane.
					itemIcon_unknown.localPosition = new Vector3(0,
					                                           startPos+meterLength*getPercentDone(startZ,endZ,item.position.z), 
					                                           playerSprite.localPosition.z);
				}
			}
		}
		else{
			playerSprite.localPosition = new Vector3(playerPos.x*6.666f, 
			                                         startPos+meterLength*getPercentDone(playerPos.z), 
			                                         playerSprite.localPosition.z);
			
			Transform item =  itemManager.getCurrentItem();
			if(item!=null){
				if(showPreciseItemLoc){
					itemIcon_known.localPosition = new Vector3(item.position.x*6.666f, 
					                                   startPos+meterLength*getPercentDone(item.position.z), 
					                                   playerSprite.localPosition.z);
				}
				else{
					itemIcon_unknown.localPosition = new Vector3(0, 
					                                             startPos+meterLength*getPercentDone(item.position.z), 
					                                             playerSprite.localPosition.z);
				}
				
			}
		}
	}
	
	/// <summary>
	/// Assumes the course starts at z 0. A z past the length gives more than 1 and places the
	/// sprite beyond endPos, and a zero length gives an infinite or NaN float.
	/// </summary>
	float getPercentDone(float deltaZ){
		return deltaZ/RaceInfo.currentCourseLength;
	}
	
	float getPercentDone(float startZ, float EndZ, float CurrentZ){
		return (CurrentZ-startZ)/(EndZ-startZ);
	}
	
	/// <summary>
	/// Shows the first localOpponentCount sprites of the first three. Counts outside 0 to 3 leave
	/// them unchanged, and sprite 3 is never touched here.
	/// </summary>
	void reActivateOpponentSprite(){//assuming the opponent always appear in order 0,1,2,3, therefore no need to adjust sprite missing in the middle
		switch(localOpponentCount){
		case 0:
			opponentSprite0.gameObject.SetActive(false);
			opponentSprite1.gameObject.SetActive(false);
			opponentSprite2.gameObject.SetActive(false);
			break;
			
		case 1:
			opponentSprite0.gameObject.SetActive(true);
			opponentSprite1.gameObject.SetActive(false);
			opponentSprite2.gameObject.SetActive(false);
			break;
			
		case 2:
			opponentSprite0.gameObject.SetActive(true);
			opponentSprite1.gameObject.SetActive(true);
			opponentSprite2.gameObject.SetActive(false);
			break;
			
		case 3:
			opponentSprite0.gameObject.SetActive(true);
			opponentSprite1.gameObject.SetActive(true);
			opponentSprite2.gameObject.SetActive(true);
			break;
		}
	}

	void resetSprites(){
		opponentSprite0.gameObject.SetActive(false);
		opponentSprite1.gameObject.SetActive(false);
		opponentSprite2.gameObject.SetActive(false);
		opponentSprite3.gameObject.SetActive(false);
	}
}
