/*
 * Adds a looping audio source in Awake for a number-counting sound and offers play, stop and
 * status calls through a static instance.
 */
using UnityEngine;

public class UISfx : MonoBehaviour {

	public static UISfx instance;
	AudioSource sourceNumberCounting;
	public AudioClip clipNumberCounting;

	void Awake()
	{
		instance = this;
		// The clip is copied in Awake, so clipNumberCounting must already be assigned by then.
		sourceNumberCounting = this.gameObject.AddComponent<AudioSource>();
		sourceNumberCounting.playOnAwake = false;
		sourceNumberCounting.clip = clipNumberCounting;
		sourceNumberCounting.loop = true;
		sourceNumberCounting.volume = 0.6f;
	}

	public void playNumberCounting()
	{
		sourceNumberCounting.Play();
	}

	public void stopNumberCounting()
	{
		sourceNumberCounting.Stop();
	}

	public bool isPlayingNumCounting()
	{
		return sourceNumberCounting. isPlaying;
	}
}
