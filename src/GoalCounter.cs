/*
 * Counts goals and shows the total on the first child's label, replaying its fade and scale tweens
 * from the start on each goal.
 */
using UnityEngine;

public class GoalCounter : MonoBehaviour {
	private int goal;

	private TweenAlpha tA;
	private TweenScale tS;
	private UILabel label;


	void Awake(){
		tA = transform.GetChild (0).GetComponent<TweenAlpha>();
		tS = transform.GetChild (0).GetComponent<TweenScale>();
		label = transform.GetChild (0).GetComponent<UILabel>();
	}

	public void addGoalCount(){
		goal ++;
		label.text = string.Empty + goal;
		tA.ResetToBeginning ();
		tA.PlayForward();
		tS.ResetToBeginning ();
		tS.PlayForward();
	}
}
