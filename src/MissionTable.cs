using UnityEngine;

/// <summary>
/// Fetches its UITable and discards it; nothing else runs.
/// </summary>
public class MissionTable : MonoBehaviour {

	// Use this for initialization
	void Start () {
		UITable table = GetComponent<UITable>();

	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
