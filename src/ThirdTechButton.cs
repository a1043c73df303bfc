/*
 * Turns off its own object at startup unless CarInfo.selectedCar is 12; this is checked only once.
 */
using UnityEngine;

public class ThirdTechButton : MonoBehaviour {

	void Start () {
        if (CarInfo.selectedCar != 12) {
            gameObject.SetActive(false);
        }
	}
}
