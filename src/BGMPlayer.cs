using UnityEngine;

/// <summary>
/// Race music on the parent of the "miscSound" object. TutorialManager mutes it while an in-race
/// tip is up and resets it afterwards; reset gives back the volume the source started with.
/// </summary>
public class BGMPlayer : MonoBehaviour {
	private AudioSource source;
	private float defaultVolume = 1f;

	void Awake () {
		source = GetComponent<AudioSource> ();
		if (source != null) {
			defaultVolume = source.volume;
		}
	}

	public void muteVolume () {
		if (source != null) {
			source.volume = 0f;
		}
	}

	public void resetVolume () {
		if (source != null) {
			source.volume = defaultVolume;
		}
	}
}
