using UnityEngine;

/// <summary>
/// Shield sound hooks are called from elsewhere. They currently play nothing.
/// </summary>
public class CarMiscSFX : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void playShieldOn ()
	{
	}

	public void playShieldHit ()
	{
	}

	public void playShieldOff ()
	{
	}
}
