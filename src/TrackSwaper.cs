/*
 * Recycles four building blocks along the track in 100-unit steps: each updateBuilding call moves
 * one block 100 units past the furthest.
 */
using UnityEngine;

public class TrackSwaper : MonoBehaviour {

	public Transform[] buildingBlocks;
	public float buildingPos = 200;

	public void updateBuilding(Transform tran){
		buildingPos +=100;
		tran.position = new Vector3(0, 0, buildingPos);
	}

	public void resetTrackPos(int posZ){
		// With posZ 0 the blocks sit at -100, 0, 100 and 200.
		buildingPos = posZ + 200;
		//reset building blocks position
		buildingBlocks[0].position = new Vector3(0,0,buildingPos-300);
		buildingBlocks[1].position = new Vector3(0,0,buildingPos-200);
		buildingBlocks[2].position = new Vector3(0,0,buildingPos-100);
		buildingBlocks[3].position = new Vector3(0,0,buildingPos);
	}

}
