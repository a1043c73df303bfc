/*
 * Plays the attached particle system on a K press and stops it on an L press, polled each frame.
 */
using UnityEngine;

public class ParticlePlayback : MonoBehaviour {
    private ParticleSystem p;
    
    public ParticlePlayback(){
    }
    
    private void Start () {
        // Cached once here so that Update can call it without repeating the lookup.
        p = this.GetComponent<ParticleSystem>();
    }
    
    private void Update () {
        if (Input.GetKeyDown(KeyCode.K)) {
            p.Play();
        }
        if(Input.GetKeyDown(KeyCode.L)) {
            p.Stop();
        }
    }
}
