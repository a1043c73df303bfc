using UnityEngine;

/// <summary>
/// Empty component with no state or per-frame behaviour.
/// </summary>
public class LevelMaster : MonoBehaviour
{
    public LevelMaster()
    {

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
