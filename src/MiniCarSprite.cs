using UnityEngine;

/// <summary>
/// The player's marker on the progress map. TrackMeter_Multiplayer calls onHpChange when the whole
/// HP changes: the sprite goes from white at full HP to red and half faded when empty.
/// </summary>
public class MiniCarSprite : MonoBehaviour {
	private UISprite sprite;

	public void onHpChange () {
		if (sprite == null) {
			sprite = GetComponent<UISprite> ();
			if (sprite == null) {
				return;
			}
		}
		float ratio = (CarHP.maxHP > 0) ? CarHP.currentHp / CarHP.maxHP : 0f;
		if (ratio < 0) {
			ratio = 0;
		} else if (ratio > 1) {
			ratio = 1;
		}
		sprite.color = new Color (1f, ratio, ratio, 0.5f + 0.5f * ratio);
	}
}
