/*
 * Start either saves or loads depending on isSaving; load logs the int list stored under "myInt"
 * through ES2 when that key exists.
 */
using UnityEngine;

public class TestSaveLoad : MonoBehaviour {

	void Start () {
        if (isSaving) {
            save();
        }
        else {
            load();
        }
	}

    public bool isSaving=false;

    public void save() {
    }

    public void load() {

        if (ES2.Exists("myInt")) {
            Debug.Log(ES2.LoadList<int>("myInt"));
        }
    }
}
