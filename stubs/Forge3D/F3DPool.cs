// Stand-in for Forge3D Sci-Fi Effects' F3DPool: the audio clip list and one-shot audio sources.
using UnityEngine;

public class F3DPool : MonoBehaviour
{
    const float AudioLifetime = 5f;   // the pool despawns audio sources after this

    public static F3DPool instance;
    public AudioClip[] audioPoolItems;

    void Awake() { instance = this; }

    // A new object at position, under parent (may be null), with an AudioSource playing the clip.
    public AudioSource SpawnAudio(AudioClip clip, Vector3 position, Transform parent)
    {
        GameObject go = new GameObject("F3DAudio");
        go.transform.position = position;
        go.transform.parent = parent;
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.Play();
        Destroy(go, AudioLifetime);
        return source;
    }
}
