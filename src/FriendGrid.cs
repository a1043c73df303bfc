using UnityEngine;

/// <summary>
/// Grid of players to invite; a node is selected while its child named "selected" (the check
/// mark) is showing.
/// </summary>
public class FriendGrid : MonoBehaviour {

	private const string SELECTED_MARK = "selected";

	public void unSelectAll() {
		foreach (Transform node in transform) {
			Transform mark = node.Find(SELECTED_MARK);
			if (mark != null) {
				mark.gameObject.SetActive(false);
			}
		}
	}
}
