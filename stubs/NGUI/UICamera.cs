// Stand-in for NGUI's UICamera: no screen-space UI headless, so a UI raycast never hits.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static RaycastHit lastHit;
	public static GameObject hoveredObject;

	public static bool Raycast(Vector3 inPos, out RaycastHit hit)
	{
		hit = default(RaycastHit);
		return false;
	}
}
