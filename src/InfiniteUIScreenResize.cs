/*
 * On start, positions and scales the tech buttons and the meter widget using the mobile layout
 * values.
 */
using UnityEngine;

public class InfiniteUIScreenResize : MonoBehaviour{

	//BTNPos
	public Vector3[] btnPos_mobile;
    public Vector3 btnScale_mobile;
	public Vector3[] btnPos_web;
    public Vector3 btnScale_web;
	public Transform[] techBtns;

	//MeterPos
	public Vector3 meterWidgetScale_mobile;
	public float meterAnchorTop_mobile;
    public Vector3 meterWidgetScale_web;
    public float meterAnchorTop_web;
	public Transform meterWidget;

	// Use this for initialization
	void Start () {
		Vector3 btnScale = Vector3.one;
		Vector3[] btnPos = null;
	
			btnScale = btnScale_mobile;
            btnPos = btnPos_mobile;

		meterWidget.localPosition = new Vector3 (0, meterAnchorTop_mobile, 0);
		meterWidget.localScale = meterWidgetScale_mobile;

		// btnPos_mobile needs at least as many entries as techBtns, because button i takes
		// position i.
		for (int i = 0; i < techBtns.Length; i++) {
			techBtns[i].localScale = btnScale;
			techBtns[i].localPosition = btnPos[i];
		}
	}
}
