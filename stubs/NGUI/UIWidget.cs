// Stand-in for NGUI's UIWidget: holds its color (alpha is color.a), width and depth.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int depth = 0;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}
