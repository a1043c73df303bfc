using UnityEngine;

/// <summary>
/// Finish panel of the race scene. StageMaster only keeps a reference to it (mFinishPan) and calls
/// nothing on it; the finish and wreck banners are CheckPointText objects.
/// </summary>
public class FinishPan : MonoBehaviour {
}
