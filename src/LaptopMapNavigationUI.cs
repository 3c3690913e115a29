/*
 * Lets the player pan and zoom the laptop GPS map and choose which radar layer it shows. OnEnable
 * stops the GPS camera rig from following its target, resets every GPS camera to initialOrthoSize
 * and refreshes the radar label; OnDisable turns following back on. Each Update reads Rewired
 * actions for zoom and movement, keeps the orthographic size within min and max and the rig
 * position within ±maxMovePosition, then calls GameController.updateGPSCameras(false). The radar
 * type lives on GameController; setRadarType and switchRadarType change it and refresh the
 * legends.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using Rewired;

public class LaptopMapNavigationUI : MonoBehaviour
{

	public GameObject rootGPSCamera;
	public Camera[] GPSCameras;

	public GameObject loadingUI, radarTypeButtons;
	public Text radarTypeText;

	public GameObject reflectivityLegend,velocityLegend;

	/// <summary>
	/// Filled in OnEnable; Update loops over it, so it is only valid while the component is
	/// enabled.
	/// </summary>
	HeatmapRender[] heatmapRenders;


	private Rewired.Player rewiredPlayer;
	void Awake ()
	{
		rewiredPlayer = ReInput.players.GetPlayer (0);
	}


	public float movementSensitivity = 0.001f; 		// How sensitive it with mouse drag
	public float zoomSensitivity = 50.0f; 			// How sensitive the zoom is

	/// <summary>
	/// These are orthographic sizes in world units. Each frame, zoom changes the size by the input
	/// times zoomSensitivity.
	/// </summary>
	public int initialOrthoSize = 2000;
	public int minOrthoSize = 500;
	public int maxOrthoSize = 5000;
	public int maxMovePosition = 5000;

	void OnEnable ()
	{
		heatmapRenders = GameController.Instance.heatmapRenders;
		rootGPSCamera.GetComponent<FollowObject> ().enabled = false;

		foreach (var cam in GPSCameras) {
			cam.orthographicSize = initialOrthoSize;
		}
		GameController.Instance.updateGPSCameras (false);
		radarTypeButtons.SetActive (false);

		updateRadarType ();
	}


	void updateRadarType ()
	{
		// Without a GPS upgrade there is no radar label and no legend.
		if (GlobalValues.Instance.currentGPSUpgrade == 0) {
			radarTypeText.text = string.Empty;
			reflectivityLegend.SetActive (false);
			velocityLegend.SetActive (false);
		} else {
			switch (GameController.Instance.radarType) {
			case HeatmapRender.RadarType.REFLECTIVITY:
				radarTypeText.text = LanguageManager.Instance.GetTextValue ("UI.Ingame.Laptop.RadarType.Reflectivity");
				reflectivityLegend.SetActive (true);
				velocityLegend.SetActive (false);
				break;
			case HeatmapRender.RadarType.VELOCITY:
				radarTypeText.text = LanguageManager.Instance.GetTextValue ("UI.Ingame.Laptop.RadarType.Velocity");
				reflectivityLegend.SetActive (false);
				velocityLegend.SetActive (true);
				break;
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
		float rightTrigger = 0f;

		if (rewiredPlayer.GetButton ("Map Zoom Out")) {
			rightTrigger = 1;
		}

		// Zoom In is checked after Zoom Out, so holding both gives -1, which zooms in.
		if (rewiredPlayer.GetButton ("Map Zoom In")) {
			rightTrigger = -1;
		}

		//	check for heatmap loading
		foreach (var hm in heatmapRenders) {
			// loadingUI follows only the heatmap of the current radar type; if none matches, it
			// keeps its last state.
			if (hm.radarType == GameController.Instance.radarType && GlobalValues.Instance.currentGPSUpgrade > 0) {
				loadingUI.SetActive (hm.isLoading);
			}
		}



		// scroll wheel or right trigger
		rightTrigger -= rewiredPlayer.GetAxisRaw ("Map Zoom");



		// newSize ends up as the last camera's size; 500 survives only if GPSCameras is empty. For
		// example, size 2000 with input 1 and sensitivity 50 becomes 2050, and is never allowed
		// past 5000.
		float newSize = 500;
		foreach (var cam in GPSCameras) {
			newSize = cam.orthographicSize = Mathf.Max (
				minOrthoSize, Mathf.Min (
					maxOrthoSize, cam.orthographicSize + (rightTrigger * zoomSensitivity)
				));
		}
		GameController.Instance.updateGPSCameras (false);

	



		float rightStickUpDown = rewiredPlayer.GetAxisRaw ("Map Move Horizontal");
		float rightStikLeftRight = rewiredPlayer.GetAxisRaw ("Map Move Vertical");

		// increase move speed for the controller
		if (GlobalValues.Instance.inputMode == InputControl.eInputState.MouseKeyboard) {
			if (!rewiredPlayer.GetButton ("Snap")) {
				rightStickUpDown = 0;
				rightStikLeftRight = 0;
			} else {
				rightStickUpDown = -rightStickUpDown;
				rightStikLeftRight = -rightStikLeftRight;
			}
		} else {
			rightStickUpDown = rightStickUpDown * 5f;
			rightStikLeftRight = rightStikLeftRight * 5f;
		}


		// We dont need to get the UP and RIGHT vector since
		// the world is oriented this way
		if (rightStickUpDown != 0 || rightStikLeftRight != 0) {
			// The step grows with zoom: at size 2000 and sensitivity 0.001, one unit of input
			// moves 2 world units, so a zoomed-out map pans faster. The horizontal axis moves x
			// and the vertical axis moves z.
			rootGPSCamera.transform.position = new Vector3 (
				rootGPSCamera.transform.position.x + rightStickUpDown * (newSize * movementSensitivity),
				rootGPSCamera.transform.position.y,
				rootGPSCamera.transform.position.z + rightStikLeftRight * (newSize * movementSensitivity));




			// Each of x and z is clamped separately to ±maxMovePosition; y is never changed.
			rootGPSCamera.transform.position = new Vector3 (Mathf.Max (-maxMovePosition, Mathf.Min (maxMovePosition, rootGPSCamera.transform.position.x)),
				rootGPSCamera.transform.position.y,
				Mathf.Max (-maxMovePosition, Mathf.Min (maxMovePosition, rootGPSCamera.transform.position.z)));
		}
	}

	public void setRadarType (int index)
	{
		// The int is cast directly to the enum, so button indexes must match the RadarType values.
		GameController.Instance.radarType = (HeatmapRender.RadarType)index;
		GameController.Instance.updateGPSCameras (false);

		updateRadarType ();
	}


	public void switchRadarType ()
	{
		switch (GameController.Instance.radarType) {
		case HeatmapRender.RadarType.REFLECTIVITY:
			GameController.Instance.radarType = HeatmapRender.RadarType.VELOCITY;
			break;
		case HeatmapRender.RadarType.VELOCITY:
			GameController.Instance.radarType = HeatmapRender.RadarType.REFLECTIVITY;
			break;
		}

		GameController.Instance.updateGPSCameras (false);
		updateRadarType ();
	}

	void OnDisable ()
	{
		// Following is only restored when the rig actually has a FollowObject.
		if(rootGPSCamera.GetComponent<FollowObject> () != null) {
			rootGPSCamera.GetComponent<FollowObject> ().enabled = true;
			GameController.Instance.updateGPSCameras ();
		}
	}

}
