/*
 * Shows a car preview in the menus, loaded from Resources, and sets the camera pose for either the
 * single-player or the garage screen. FixedUpdate polls NaviInfo on each physics step. With no
 * popups open, it shows the model and reapplies the matching pose when the screen changes;
 * otherwise it hides the model. loadModel replaces the preview and keeps the previous Y rotation.
 */
using UnityEngine;

public class UICarModel : MonoBehaviour {

	private const int ModeSingle = 0;
	private const int ModeGarage = 1;

	private GameObject carmodel;

	public Camera cam;

	public Vector3 camposSingle;
	public Vector3 rotaSingle;


	public Vector3 camposGarage;
	public Vector3 rotaGarage;

	/// <summary>
	/// -1 means no screen has been shown yet.
	/// </summary>
	private int lastScreen = -1;
	/// <summary>
	/// Y rotation for the first model; later loads carry over the rotation of the model being
	/// replaced.
	/// </summary>
	private float currentfRota = 150;


	public static UICarModel instance;


	void FixedUpdate()
	{
		// Nothing happens until loadModel has created a model.
		if(carmodel==null)return;

		if(NaviInfo.isInGarage && NaviInfo.popUpCount <=0)
		{
			if(!carmodel.activeSelf || lastScreen!=ModeGarage)
			{
				lastScreen = ModeGarage;
				carmodel.SetActive(true);

				cam.transform.localPosition = camposGarage;
				cam.transform.localRotation = Quaternion.Euler(rotaGarage);
			}
		}
		else if(NaviInfo.isInSinglePlayer && NaviInfo.popUpCount <=0)
		{
			if(!carmodel.activeSelf || lastScreen!=ModeSingle)
			{
				lastScreen = ModeSingle;
				carmodel.SetActive(true);

				cam.transform.localPosition = camposSingle;
				cam.transform.localRotation = Quaternion.Euler(rotaSingle);
			}


		}
		else
		{
			if(carmodel.activeSelf)
				onExit();
		}
	}

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {
	}
	
	public void onEnterSingle()
	{
		lastScreen = ModeSingle;
		this.gameObject.SetActive(true);

		cam.transform.localPosition = camposSingle;
		cam.transform.localRotation = Quaternion.Euler(rotaSingle);

		loadModel(CarInfo.selectedCar);
	}

	public void onEnterGarage()
	{
		lastScreen = ModeGarage;
		this.gameObject.SetActive(true);

		cam.transform.localPosition = camposGarage;
		cam.transform.localRotation = Quaternion.Euler(rotaGarage);

		loadModel(CarInfo.currentCar);
	}

	public void onEnterLastScreen()
	{
		// Any value other than ModeSingle, including the initial -1, opens the garage view.
		if(lastScreen == ModeSingle)
			onEnterSingle();
		else 
			onEnterGarage();
	}

	public void onExit()
	{
		if(carmodel!=null)
			carmodel.SetActive(false);
	}

	/// <summary>
	/// Builds the resource path from the car index plus 1: car 0 loads "UI_CarModels/Car01" and car
	/// 9 loads "UI_CarModels/Car010". The new model is parented under this object.
	/// </summary>
	public void loadModel(int car)
	{
		if(carmodel!=null)
		{
			currentfRota = carmodel.transform.rotation.eulerAngles.y;
			Destroy(carmodel);
		}

		carmodel = Instantiate(Resources.Load("UI_CarModels/"+"Car0"+(car+1)), this.transform.position, Quaternion.Euler(new Vector3(0, currentfRota, 0))) as GameObject;
		carmodel.transform.parent = this.transform;
	}
}
