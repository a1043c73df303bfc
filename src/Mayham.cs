using UnityEngine;

/// <summary>
/// Results of the last single-player run, kept for the finish screen.
/// </summary>
public class Mayham : MonoBehaviour
{
	// 0 (S) best ... 4 lowest; index into the rank letters.
	public static int rank;
	public static int carDestroyCount;
	public static int heliDestroyCount;
	public static int policeDestroyCount;
}
