/*
 * Turns emission of the particle system on the first child on at a rate of 300, and off again to
 * zero after a given delay.
 */
using UnityEngine;
using System.Collections;

public class HitSpark : MonoBehaviour {

    private ParticleSystem effect;

	// Use this for initialization
	void Awake () {
        effect = transform.GetChild(0).GetComponent<ParticleSystem>();
	}
	
	public void turnON() {
        effect.emissionRate = 300;
    }

    public void turnOffInSec(float t) {
        // Each call starts its own coroutine, so a pending timer can switch emission off after a
        // later turnON.
        StartCoroutine(deactivate(t));
    }

    IEnumerator deactivate(float time) {
        yield return new WaitForSeconds(time);
        effect.emissionRate = 0;
    }
}
