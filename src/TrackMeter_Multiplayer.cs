/*
 * Draws race progress on a vertical meter with mini-car sprites for the player and opponents,
 * replacing TrackMeter in multiplayer stages. Opponents register through addMiniCar, which claims
 * an inactive sprite from a fixed pool. Each physics step then moves the player, the tracked
 * opponents and the item icon, spins airborne cars, toggles their spike, shield and boost icons
 * and reports player HP changes. Multiplayer stages use the whole course, course 0 uses only its
 * last 2000 units with off-window opponents parked out of view, and any other course shows just
 * the player and item.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackMeter_Multiplayer : MonoBehaviour {
	
	public MapItemManager itemManager;
	public Transform itemIcon_unknown;
	public Transform itemIcon_known;
	
	float startPos = -210f;
	float endPos = 200f;
	float meterLength;

	/// <summary>
	/// Opponents currently drawn; an entry leaves the list when its car is destroyed.
	/// </summary>
	List<MiniCar> list_miniCar;
	public Transform[] opponentMiniCars;
	
	public Transform playerMiniCar;
	
	public GameObject playerSpike;
	public GameObject playerShield;
	public GameObject playerBoost;
	
	/// <summary>
	/// Last HP seen as a whole number. It starts at 0, so a nonzero HP triggers onHpChange on the
	/// first step.
	/// </summary>
	int playerLocalHp;
	
	/// <summary>
	/// Pairs an opponent's transform and OpponentCar with its meter sprite, whose children 0, 1 and
	/// 2 must be the spike, shield and boost icons.
	/// </summary>
	public class MiniCar{
		public Transform transform;
		public OpponentCar opponent;
		public Transform sprite;
		public GameObject boost;
		public GameObject spike;
		public GameObject shield;
		public MiniCar(Transform _transform, Transform _sprite){
			transform = _transform;
			opponent = transform.GetComponent<OpponentCar>();
			
			sprite = _sprite;
			spike = sprite.GetChild(0).gameObject;
			shield = sprite.GetChild(1).gameObject;
			boost = sprite.GetChild(2).gameObject;
			
			sprite.gameObject.SetActive(true);
		}
	}
	
	public static TrackMeter_Multiplayer instance;
	/// <summary>
	/// Hiding every pool sprite here marks them all free, because addMiniCar treats an inactive
	/// sprite as available. Setting instance in Awake lets opponents register before Start.
	/// </summary>
	void Awake(){
		foreach(Transform _t in opponentMiniCars){
			_t.gameObject.SetActive(false);
		}
		list_miniCar = new List<MiniCar>();
		instance = this;
	}
	
	public bool showPreciseItemLoc;
	void Start(){
		meterLength = endPos-startPos;
		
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
	
	int opponentMinicarListCursor;
	void FixedUpdate () {	
		
		if(PlayerCar.instance==null){
			return;
		}
			
		Vector3 playerPos = PlayerCar.instance.transform.position;
		if(StageMaster.current.isMultiplayer){
			playerMiniCar.localPosition = new Vector3(playerPos.x*6.666f, 
			                                         startPos+meterLength*getPercentDone(playerPos.z), 
			                                         playerMiniCar.localPosition.z);
			
			// An airborne car spins at 360 degrees per second and snaps upright on landing.
			if(!PlayerCar.instance.isGrounded())
				playerMiniCar.transform.Rotate(Vector3.forward*Time.deltaTime*360);
			else{
				playerMiniCar.transform.rotation = Quaternion.identity;
			}
			
			playerSpike.SetActive(PlayerCar.instance.getTireState());
			playerShield.SetActive(PlayerCar.instance.getShield());
			playerBoost.SetActive(PlayerCar.instance.isInvinceable ());
			//do hp
			if(playerLocalHp != (int)CarHP.currentHp){
				 
				// The cast truncates, so HP 75.6 and 75.2 count as the same value and only
				// whole-point changes notify the sprite.
				playerLocalHp = (int)CarHP.currentHp;
				playerMiniCar.GetComponent<MiniCarSprite>().onHpChange();
			}

			for(int i=0; i< list_miniCar.Count; i++){
				MiniCar mCar = list_miniCar[i];
				// A destroyed opponent compares equal to null under Unity's object equality;
				// hiding its sprite returns the slot to the pool.
				if(mCar.transform == null){
					mCar.sprite.gameObject.SetActive(false);
					list_miniCar.Remove(mCar);
				}
				else{
					mCar.sprite.localPosition = new Vector3(mCar.transform.position.x*6.666f, 
					                                     startPos+meterLength*getPercentDone(mCar.transform.position.z), 
					                                     mCar.sprite.localPosition.z);
				
					if(!mCar.opponent.isGrounded)
						mCar.sprite.transform.Rotate(Vector3.forward*Time.deltaTime*360);
					else
						mCar.sprite.transform.rotation = Quaternion.identity;
				
					mCar.spike.SetActive(mCar.opponent.isFlatTire);
					mCar.shield.SetActive(mCar.opponent.isShielded);
					mCar.boost.SetActive(mCar.opponent.isInvinceable);
				}
			}
			
			
			Transform item =  itemManager.getCurrentItem();
			if(item!=null){
				if(showPreciseItemLoc){
					// In multiplayer the icons keep their own z rather than the player sprite's.
					itemIcon_known.localPosition = new Vector3(item.position.x*6.666f, 
					                                   startPos+meterLength*getPercentDone(item.position.z), 
					                                   itemIcon_known.localPosition.z);
				}
				else{
					itemIcon_unknown.localPosition = new Vector3(0, 
					                                             startPos+meterLength*getPercentDone(item.position.z), 
					                                             itemIcon_unknown.localPosition.z);
				}
				
			}
			
			
		}
		else if(RaceInfo.CourseSelected == 0){
		
			// For a course length of 6000 the window is 4000 to 6000.
			float startZ = RaceInfo.currentCourseLength-2000f;
			float endZ =RaceInfo.currentCourseLength;
			
			playerMiniCar.localPosition = new Vector3(playerPos.x*6.666f, 
			                                          startPos+meterLength*getPercentDone(startZ,endZ,playerPos.z), 
			                                          playerMiniCar.localPosition.z);
			
			if(!PlayerCar.instance.isGrounded())
				playerMiniCar.transform.Rotate(Vector3.forward*Time.deltaTime*360);
			else
				playerMiniCar.transform.rotation = Quaternion.identity;
			
			playerSpike.SetActive(PlayerCar.instance.getTireState());
			playerShield.SetActive(PlayerCar.instance.getShield());
			playerBoost.SetActive(PlayerCar.instance.isInvinceable ());
			//do hp
			if(playerLocalHp != (int)CarHP.currentHp){
				playerLocalHp = (int)CarHP.currentHp;
				playerMiniCar.GetComponent<MiniCarSprite>().onHpChange();
			}
			
			
			for(int i=0; i< list_miniCar.Count; i++){
				MiniCar mCar = list_miniCar[i];
				if(mCar.transform == null){
					mCar.sprite.gameObject.SetActive(false);
					list_miniCar.Remove(mCar);
				}
				else{
					// Bounds are strict, so a car exactly at startZ or endZ counts as outside.
					if(mCar.transform.position.z < endZ && mCar.transform.position.z > startZ){
						
						if(!mCar.opponent.isGrounded)
							mCar.sprite.transform.Rotate(Vector3.forward*Time.deltaTime*360);
						else
							mCar.sprite.transform.rotation = Quaternion.identity;
						
						mCar.sprite.localPosition = new Vector3(mCar.transform.position.x*6.666f, 
						                                        startPos+meterLength*getPercentDone(startZ,endZ,mCar.transform.position.z), 
						                                        mCar.sprite.localPosition.z);
						
						mCar.spike.SetActive(mCar.opponent.isFlatTire);
						mCar.shield.SetActive(mCar.opponent.isShielded);
						mCar.boost.SetActive(mCar.opponent.isInvinceable);
					}
					else{
						// Cars outside the window are parked at x -1000, off the meter, and their
						// spin and icons are left as they were.
						mCar.sprite.localPosition = new Vector3(-1000, 0, mCar.sprite.localPosition.z);
					}
				}
			}
			
			Transform item =  itemManager.getCurrentItem();
			if(item!=null){
				if(showPreciseItemLoc){
					itemIcon_known.localPosition = new Vector3(item.position.x*6.666f,
					                                           startPos+meterLength*getPercentDone(startZ,endZ,item.position.z), 
					                                           playerMiniCar.localPosition.z);
				}
				else{
					itemIcon_unknown.localPosition = new Vector3(0,
					                                             startPos+meterLength*getPercentDone(startZ,endZ,item.position.z), 
					                                             playerMiniCar.localPosition.z);
				}
			}
		}
		else{
			// Other courses measure the whole course from z 0 and draw no opponents, spin, icons
			// or HP.
			playerMiniCar.localPosition = new Vector3(playerPos.x*6.666f, 
			                                         startPos+meterLength*getPercentDone(playerPos.z), 
			                                         playerMiniCar.localPosition.z);
			
			Transform item =  itemManager.getCurrentItem();
			if(item!=null){
				if(showPreciseItemLoc){
					itemIcon_known.localPosition = new Vector3(item.position.x*6.666f, 
					                                   startPos+meterLength*getPercentDone(item.position.z), 
					                                   playerMiniCar.localPosition.z);
				}
				else{
					itemIcon_unknown.localPosition = new Vector3(0, 
					                                             startPos+meterLength*getPercentDone(item.position.z), 
					                                             playerMiniCar.localPosition.z);
				}
			}
		}
	}
	
	/// <summary>
	/// Same mapping as the range form with a window from 0 to the course length, e.g. z 3000 of
	/// 6000 gives 0.5 and y -5.
	/// </summary>
	float getPercentDone(float deltaZ){
		return deltaZ/RaceInfo.currentCourseLength;
	}
	
	float getPercentDone(float startZ, float EndZ, float CurrentZ){
		return (CurrentZ-startZ)/(EndZ-startZ);
	}

	/// <summary>
	/// Takes the first inactive pool sprite. When all are active the opponent is only logged and
	/// never drawn.
	/// </summary>
	public void addMiniCar(Transform _transform){
		Transform sprite = null;
		foreach(Transform _t in opponentMiniCars){
			if(!_t.gameObject.activeSelf){
				sprite = _t;
				sprite.gameObject.SetActive(true);
				list_miniCar.Add(new MiniCar(_transform, sprite));
				return;
			}
		}
		Debug.Log("no free mini car");
	}
}
