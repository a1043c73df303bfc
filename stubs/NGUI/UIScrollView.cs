// Stand-in for NGUI's UIScrollView: nothing scrolls headless, so its calls are plain no-ops.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public void UpdatePosition() { }
	public void ResetPosition() { }
}
