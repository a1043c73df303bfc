using UnityEngine;

/// <summary>
/// Keeps one pickup on the road ahead of the player, inside the current checkpoint segment (the
/// next one once the player is near its end). When it is taken or left 20 units behind, the next
/// one is placed. Items: 0 bomb, 1 boost, 2 repair kit, 3 diamond. itemPrefabs[type] is used when
/// set (a child collider tagged "mapItem" holding MapItem); otherwise a plain object is built.
/// </summary>
public class MapItemManager : MonoBehaviour {

	public GameObject[] itemPrefabs;
	public NucBomb nucBomb;

	private Transform currentItem;
	private bool isRunning;

	// Chance of each type in per cent: bomb, boost, repair kit, diamond.
	private int[] typeWeights = {25, 35, 30, 10};

	/// <summary>
	/// Starts the pickups. The place is picked on the next physics step, once StageMaster has set
	/// the segment, and again each time the item is gone.
	/// </summary>
	public void placeSingleItemInRange(){
		isRunning = true;
	}

	public Transform getCurrentItem(){
		return currentItem;
	}

	void FixedUpdate(){
		if (!isRunning || PlayerCar.instance == null || StageMaster.current == null)
			return;
		float playerZ = PlayerCar.instance.transform.position.z;
		if (currentItem != null && currentItem.position.z < playerZ - 20)
			Destroy (currentItem.gameObject);
		if (currentItem == null)
			placeNow (playerZ);
	}

	void placeNow(float playerZ){
		float end = RaceInfo.currentCourseLength;
		float start = StageMaster.current.isMultiplayer ? 0 : end - StageMaster.infiniteSegmentLength;
		float from = Mathf.Max (start, playerZ + 100);
		float to = end - 50;
		if (from >= to) {
			if (StageMaster.current.isMultiplayer)
				return;
			from = end + 100;
			to = end + StageMaster.infiniteSegmentLength - 50;
		}

		int roll = Random.Range (0, 100);
		int type = 0;
		while (roll >= typeWeights [type]) {
			roll -= typeWeights [type];
			type++;
		}
		spawnItemAtPos (new Vector3 (Random.Range (-2, 3) * 3, 0, Random.Range (from, to)), type);
	}

	/// <summary>
	/// Puts an item of the type at pos; it replaces the current item.
	/// </summary>
	public void spawnItemAtPos(Vector3 pos, int type){
		if (currentItem != null)
			Destroy (currentItem.gameObject);

		GameObject root;
		MapItem item;
		if (itemPrefabs != null && type < itemPrefabs.Length && itemPrefabs [type] != null) {
			root = Instantiate (itemPrefabs [type], pos, Quaternion.identity) as GameObject;
			item = root.GetComponent<MapItem> ();
			for (int i = 0; item == null && i < root.transform.childCount; i++)
				item = root.transform.GetChild (i).GetComponent<MapItem> ();
		} else {
			root = new GameObject ("mapItem" + type);
			root.transform.position = pos;
			// The collider sits on a child: the side rays look for "mapItem" under a parent.
			GameObject col = new GameObject ("itemCollider");
			col.tag = "mapItem";
			col.transform.parent = root.transform;
			col.transform.localPosition = Vector3.zero;
			col.AddComponent<BoxCollider> ().size = new Vector3 (1.5f, 1.5f, 1.5f);
			item = col.AddComponent<MapItem> ();
		}
		item.type = type;
		item.manager = this;
		currentItem = root.transform;
	}

	public NucBomb getNucBomb(){
		if (nucBomb == null && PhotonMain.instance != null)
			nucBomb = PhotonMain.instance.nucBomb;
		if (nucBomb == null)
			nucBomb = gameObject.AddComponent<NucBomb> ();
		return nucBomb;
	}
}
