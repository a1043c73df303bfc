// Stand-in for NGUI's UIScrollBar: holds its value.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public float value = 0f;
}
