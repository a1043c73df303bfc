using UnityEngine;

/// <summary>
/// A pickup on the collider tagged "mapItem". The player's rays call Activate: 0 bomb (the nuke),
/// 1 boost (5 s of invincible speed-up), 2 repair kit (full repair), 3 diamond (+1, saved). The
/// item then disappears with its parent object.
/// </summary>
public class MapItem : MonoBehaviour {

	public const float BoostTime = 5f;

	public int type;
	public MapItemManager manager;
	private bool isTaken;

	public void Activate(){
		if (isTaken || PlayerCar.instance == null)
			return;
		isTaken = true;

		switch (type) {
		case 0:
			if (manager != null)
				manager.getNucBomb ().onBombTriggered (true);
			break;
		case 1:
			PlayerCar.instance.setInvinceableCooldown (BoostTime);
			break;
		case 2:
			PlayerCar.instance.onRepairButtonClick ();
			break;
		case 3:
			CarInfo.diamondAvailable++;
			SaveDataManager.saveCP ();
			break;
		}

		Destroy ((transform.parent != null) ? transform.parent.gameObject : gameObject);
	}
}
