/*
 * Each physics step, flashes the warning below 20 HP and otherwise hides it.
 */
using UnityEngine;

public class HealthWarning : MonoBehaviour {
	public TweenAlpha twennAlpha;
	public UIWidget widget;

	void FixedUpdate(){
		if (CarHP.currentHp < 20) {
			twennAlpha.enabled = true;
		} else {
			widget.alpha = 0;
			twennAlpha.enabled = false;
		}
	}
}
