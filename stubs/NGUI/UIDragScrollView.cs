// Stand-in for NGUI's UIDragScrollView: holds the scroll view it drags.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
