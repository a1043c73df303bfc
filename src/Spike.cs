/*
 * Lets other code remove this spike's game object from the scene.
 */
using UnityEngine;

public class Spike : MonoBehaviour {
	
	public void Destroy(){
		Destroy( gameObject );
	}
	
}
