/*
 * Publishes the most recently started instance in a static field so other code can set its UILabel
 * text; instance stays null until Start runs.
 */
using UnityEngine;

public class TestGuiLabel : MonoBehaviour {
	public static TestGuiLabel instance;
	UILabel label;
	void Start () {
		instance = this;
		label = GetComponent<UILabel> ();
	}

	public void setText(string text){
		label.text = text;
	}
}
