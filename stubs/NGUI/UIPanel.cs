// Stand-in for NGUI's UIPanel: holds its alpha, clip size and clip offset.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public float width = 0f;
	public float height = 0f;
	public Vector2 clipOffset;
}
