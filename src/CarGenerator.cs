/*
 * Spawns and recycles NPC traffic, police cars and roadblocks ahead of the player car; the static
 * instance points at the last generator to run Awake. NPC cars form a fixed pool built from
 * npcParent's children in Awake. FixedUpdate counts the active ones with getNpcCarCount, which
 * also records an inactive car in availableCar. Once a timer passes an interval that depends on
 * speed, it picks a lane and a distance ahead and passes that car to resetCarParameters with a
 * speed taken from a rotating table. Police cars come from listPoliceCar one at a time, gated by
 * heat level. A positive npcCoolDown pauses both NPC and police spawning, and Update maps keys to
 * police actions.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarGenerator:MonoBehaviour {

	//INPUT FIELDS
	public PoliceCarV2[] listPoliceCar;
	public BetterList<Car> listNpcCar;
	public Transform npcParent;
	Car availableCar;

	public GameObject[] list_cars;

	public bool generate;//for testing only

	public static CarGenerator instance;

	/// <summary>
	/// Base NPC speeds, read in turn through speedCursor; Awake starts the cursor at a random index
	/// and each spawn adds between -3 and +3.
	/// </summary>
	private int[] npcCarSpeed = {10,50,30,40,60,45,70,35,55,35};
	private float timeCount;
	private int maxNPC_CarOnScreen = 30;
	private float genInterval;
	public AnimationCurve spawnRateCurve;
	public AnimationCurve carSpeedCurve;
	private int speedCursor;
	private int totalNPC_Car;
	private int deltaGenPos;
	private int maxGenPos;
	private Vector3 lastSpawnPos;
	public PlayerTurnV2 playerTurn;

	public float npcCoolDown;

	public GameObject[] list_roadblockSet;
	private BetterList<float[]> list_roadBlockPos;

	void Awake ()
	{
		speedCursor = Random.Range (0, npcCarSpeed.Length);
		instance = this;
		setupVariables ();
		listNpcCar=new BetterList<Car> ();
		// The pool is fixed at this point; children added to npcParent later are never used.
		for (int i = 0; i < npcParent.childCount; i++) {
			listNpcCar.Add (npcParent.GetChild (i).GetComponent<Car> ());
		}
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.N)) {
			generatePolice ();
		}

		if (Input.GetKeyDown (KeyCode.W)) {
			
			foreach (PoliceCarV2 car in instance.getListActivePolicecar()) {
				car.onWreck ();
			}
		}

		if (Input.GetKeyDown (KeyCode.M)) {
			firePoliceMaingun (); 
		}
	}

	void FixedUpdate ()
	{
		// Counts down on every physics step even while generation is off, so a cooldown runs out
		// in real time.
		npcCoolDown -= Time.deltaTime;
		if(playerTurn == null || !generate || npcCoolDown>0){
			return;
		}
		
		// Also sets availableCar; when the count is below the pool size at least one car is
		// inactive, so availableCar is non-null when it is used below.
		totalNPC_Car = getNpcCarCount ();
		if(totalNPC_Car>=listNpcCar.size){
			return;
		}

		Vector3 playerPos = PlayerCar.instance.transform.position;
		float futureZpos = playerPos.z + 80;

		float currentSpeed = PlayerCar.instance.getSpeed ();

		timeCount += Time.deltaTime;
		// The curve is sampled at a tenth of the speed, so speed 100 samples at 10; maxGenPos
		// truncates the same value to an int.
		genInterval = spawnRateCurve.Evaluate (currentSpeed * 0.1f);
		maxGenPos = (int)(currentSpeed * 0.1f);

		if (timeCount >= genInterval) {
			timeCount = 0;
			float futureXPos = playerTurn.getLanePos ();


			// Cycles from 0 to maxGenPos - 1, each step adding 10 units; at speed 50 (maxGenPos 5)
			// successive spawns land 10, 20, 30, 40 and then 0 units beyond the 80-unit base.
			deltaGenPos += 1;
			if (deltaGenPos >= maxGenPos) {
				deltaGenPos = 0;
			}

			float lastZpos = futureZpos + (deltaGenPos * 10);

			// In 40% of spawns the car goes in the player's lane; if the last spawn used that
			// lane, it shifts 3 units toward the centre, so -6 becomes -3, and middle lanes go +3
			// with 40% chance, otherwise -3.
			if (Random.value < 0.4f) {
				//generate at other lane
				if (lastSpawnPos.x != futureXPos) {
					lastSpawnPos = new Vector3 (futureXPos, 0, lastZpos);
				} else {
					if (futureXPos < -5) {
						lastSpawnPos = new Vector3 (futureXPos + 3, 0, lastZpos);
					} else if (futureXPos > 5) {
						lastSpawnPos = new Vector3 (futureXPos - 3, 0, lastZpos);
					} else {
						lastSpawnPos = (Random.value < 0.4f) ? new Vector3 (futureXPos + 3, 0, lastZpos) : new Vector3 (futureXPos - 3, 0, lastZpos);
					}
				}
			} else {
				//generate anywhere possible
				int carLanePos = Random.Range (-2, 3) * 3;
				// Lanes are -6, -3, 0, 3 and 6 because the int Range excludes 3; a repeat of the
				// last lane is rerolled only once, so a repeat can still occur.
				if (carLanePos == lastSpawnPos.x) {
					carLanePos = Random.Range (-2, 3) * 3;
				}
				lastSpawnPos = new Vector3 (carLanePos, 0, lastZpos);
			}
				

			float minSpeed = npcCarSpeed [speedCursor];
			// The int Range gives -3 to 3, so base speed 30 yields 27 to 33.
			float toSetCarSpeed = minSpeed + Random.Range (-3, 4);

			availableCar.setSpeed (toSetCarSpeed);
			availableCar.resetCarParameters(lastSpawnPos);

			speedCursor++;
			if (speedCursor >= npcCarSpeed.Length) {
				speedCursor = 0;
			}
		}
	}

	/// <summary>
	/// Creates a new car from the first prefab instead of using the pool, and advances speedCursor
	/// although the given speed is what gets applied.
	/// </summary>
	public void generateNpcCar_photon(float _speed , Vector3 _spawnPos)
	{
		totalNPC_Car += 1;
		GameObject tempCar = Instantiate (list_cars [0], _spawnPos, Quaternion.identity) as GameObject;
		Car car = tempCar.GetComponent<Car> ();
		car.setSpeed (_speed);
		speedCursor++;
		if (speedCursor >= npcCarSpeed.Length) {
			speedCursor = 0;
		}
	}

	public void generatePolice ()
	{
		if (npcCoolDown > 0) {
			return;
		}
		int activeCount = 0;
		foreach (PoliceCarV2 police in listPoliceCar) {
			if (police.gameObject.activeSelf) {
				activeCount++;
			}
		}
	
		// With no active police a spawn is always allowed, one active needs heat 3 or more, two
		// need 4 or more, and three block it.
		switch (activeCount) {
		case 0:
			{
				break;
			}
		case 1:
			{
				if (HeatDisplay.current.getHeatLevel () < 3) {
					return;
				}
				break;
			}
		case 2:
			{
				if (HeatDisplay.current.getHeatLevel () < 4) {
					return;
				}
				break;
			}
		case 3:
			{
				return;
			}
		}
		
		// Only the first inactive police car is reset on each call.
		foreach (PoliceCarV2 police in listPoliceCar) {
			if (!police.gameObject.activeSelf) {
				police.resetCarParameters ();
				break;
			}
		}
	}

	public void firePoliceMaingun ()
	{
		// Only the first active police car fires.
		foreach (PoliceCarV2 police in listPoliceCar) {
			if (police.gameObject.activeSelf) {
				police.fireBackGun ();
				return;
			}
		}
	}

	void setupVariables ()
	{
		list_roadBlockPos = new BetterList<float[]> ();
		// Entry i holds candidate X positions for list_roadblockSet[i]; generateRoadblock indexes
		// both with the same i, so the two lists must line up.
		list_roadBlockPos.Add (new float[]{-6, -3 ,0, 2.4f}); //0
		list_roadBlockPos.Add (new float[]{-5, -1.5f}); //1
	}

	public void generateRoadblock(){
		float futureZpos = PlayerCar.instance.transform.position.z + 100;

		int i = Random.Range (0, list_roadblockSet.Length);
		float[] positions = list_roadBlockPos [i];
		float posx = positions [Random.Range (0, positions.Length)];

		GameObject temp = Instantiate (list_roadblockSet [i], new Vector3 (posx, 0, futureZpos), Quaternion.identity) as GameObject;
	}

	public void generateCarAtPos (Vector3 _pos , float _speed)
	{
		GameObject tempCar = Instantiate (list_cars [0], _pos, Quaternion.identity) as GameObject;
		Car car = tempCar.GetComponent<Car> ();
		car.setSpeed (_speed);
	}

	public void onNPC_Destroyed ()
	{
		totalNPC_Car -= 1;
	}

	public int getNpcCarCount ()
	{
		// Ends as the last inactive car in pool order, or null when every car is active.
		availableCar = null;
		int count = 0;
		foreach(Car car in listNpcCar){
			if(car.gameObject.activeSelf){
				count++;
			}else{
				availableCar = car;
			}
		}
		return count;
	}

	public List<Car> getListActiveNpcCar(){
		List<Car> temp = new List<Car> ();
		foreach(Car car in listNpcCar){
			if(car.gameObject.activeSelf){
				temp.Add (car);
			}
		}
		return temp;
	}

	public List<PoliceCarV2> getListActivePolicecar(){
		List<PoliceCarV2> temp = new List<PoliceCarV2> ();
		foreach(PoliceCarV2 car in listPoliceCar){
			if(car.gameObject.activeSelf){
				temp.Add (car);
			}
		}
		return temp;
	}

	/// <summary>
	/// Stops NPC spawning and police generation until FixedUpdate counts the value down past zero.
	/// </summary>
	public void setNapCooldown(float time){
		npcCoolDown = time;
	}

	public bool isNpcCoolingDown(){
		return npcCoolDown > 0;
	}
}
