using UnityEngine;

/// <summary>
/// Name label over a car. On the player's car (flg_playerCar) it shows UserInfo.username for a
/// few seconds whenever showTag is called (CarHP calls it on each hit). OpponentCar clears
/// flg_playerCar; an opponent's tag shows the name of its car object, which PhotoCarInit sets to
/// the player's name, and stays up.
/// </summary>
public class NameTag : MonoBehaviour {
	public UILabel label;
	public bool flg_playerCar = true;

	public float showTime = 3f;

	private float showCountdown;
	private bool isOpponentTagSet = false;

	void Start () {
		showTag ();
	}

	void Update () {
		if (!flg_playerCar) {
			// OpponentCar clears flg_playerCar in its own Start, which may come after this tag's
			// Start, so the opponent's name is put up here.
			if (!isOpponentTagSet) {
				isOpponentTagSet = true;
				showTag ();
			}
			return;
		}
		if (showCountdown > 0) {
			showCountdown -= Time.deltaTime;
			if (showCountdown <= 0) {
				label.alpha = 0f;
			}
		}
	}

	public void showTag () {
		label.text = getCarName ();
		label.alpha = 1f;
		showCountdown = showTime;
	}

	private string getCarName () {
		if (flg_playerCar) {
			return UserInfo.username;
		}
		// The tag sits somewhere under the opponent's car object.
		Transform t = transform;
		while (t != null) {
			if (t.GetComponent<OpponentCar> () != null) {
				return t.name;
			}
			t = t.parent;
		}
		return string.Empty;
	}
}
