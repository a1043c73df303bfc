/*
 * Keeps a looping engine sound in step with the player car's gear. Each new gear below 6 sets a
 * pitch from list_pitch and picks one of three clips by gear band.
 */
using UnityEngine;

public class GearSFXPitch : MonoBehaviour {

	public float[] list_pitch;
	public AudioClip[] listGearSFX;
	private AudioSource audio;
	private int gearCursor;
	/// <summary>
	/// Starts at -1 so that the first Update with any gear counts as a change.
	/// </summary>
	private int SFXGear = -1;
		
	void Start(){
		audio = GetComponent<AudioSource> ();
		audio.clip = listGearSFX [0];
		audio.loop = true;
		audio.Play ();
		audio.pitch = list_pitch[0];
	}

	void Update () {
		if (PlayerCar.instance == null) {
			return ;
		}
		int c_gear = PlayerCar.instance.getGear();
		if (c_gear != SFXGear && c_gear < 6) {
			
			SFXGear = c_gear;
			audio.pitch = list_pitch [c_gear];
			//recalculate clip:
			AudioClip nextClip = getAudioClip();
			// Gears in one band share a clip, so the loop restarts only when the band changes;
			// shifting from 2 to 3 keeps clip 1 playing.
			if(audio.clip != nextClip){
				audio.Stop ();
				audio.clip = nextClip;
				audio.loop = true;
				audio.Play();
			}
		}
	}

	private AudioClip getAudioClip(){
		switch (SFXGear) {
		case 0:
			return listGearSFX [0];
		case 1:
			return listGearSFX [0];
		case 2:
			return listGearSFX [1];
		case 3:
			return listGearSFX [1];
		case 4:
			return listGearSFX [1];
		case 5:
			return listGearSFX [2];
		case 6:
			return listGearSFX [2];
		default:
			return null;
		}
	}

	/// <summary>
	/// Moves its own cursor, clamped to list_pitch, without changing SFXGear.
	/// </summary>
	public void upGear(){
		if (++gearCursor < list_pitch.Length) {
			audio.pitch = list_pitch [gearCursor];
		} else {
			gearCursor = list_pitch.Length - 1;
		}
	}

	public void downGear(){
		if (--gearCursor >= 0) {
			audio.pitch = list_pitch [gearCursor];
		} else {
			gearCursor = 0;
		}
	}
}
