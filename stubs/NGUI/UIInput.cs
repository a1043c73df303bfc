// Stand-in for NGUI's UIInput: holds the typed value and whether it has focus.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public string value = "";
	public bool isSelected = false;
}
