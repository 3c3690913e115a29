/*
 * Drives the laptop inventory screen: photo and probe-data uploads, the battery in the camera, and
 * the batteries on charge. The UI only reflects state held in GlobalValues, GameController and
 * UploadData. Button handlers hand work to UploadData or GameController.startCameraOperation. Each
 * frame Update checks for a running camera operation: while one runs, it shows the operation
 * canvas with its progress; otherwise it shows the inventory canvas and refreshes everything
 * through updateButtons.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using UIWidgets;


public class LaptopInventoryUI : MonoBehaviour
{

	/// <summary>
	/// Source of upload progress, counts and bandwidth. updateButtons uses it on every call, even
	/// when the upload buttons are unassigned.
	/// </summary>
	public UploadData uploadData;
	public GameObject inventoryUICanvas, inventoryOperationUICanvas;


	[Header ("----- Buttons -----")]
	public Button uploadPhotosButton;
	public Button uploadProbeDataButton;
	public Button cameraBatteryButton;
	/// <summary>
	/// The charging arrays (buttons, texts, progress bars, images) are parallel and indexed by
	/// slot; updateButtons uses one index across all four, so they need the same length, and the
	/// upgrade switch reads index 1, so they need at least two entries.
	/// </summary>
	public Button[] chargingBatteriesButtons;

	[Header ("----- texts -----")]
	public Text uploadPhotosTitleText, uploadProbeDataTitleText;
	public Text uploadPhotosPriceText, uploadProbeDataPriceText, cameraBatteryText;
	public Text[] chargingBatteriesTexts;
	public Text cameraBatteryOperationText;


	[Header ("----- ProgressBar -----")]
	public Progressbar uploadPhotosProgress;
	public Progressbar uploadProbeDataProgress, cameraBatteryProgress;
	public Progressbar[] chargingBatteriesProgress;
	public Progressbar cameraBatteryOperationProgress;

	[Header ("----- Icons -----")]
	public Sprite chargingBatteryIcon, alertBatteryIcon, fullBatteryIcon;
	public Image cameraBatteryImage;
	public Image[] chargingBatteriesImages;

	[Header ("----- Bandwidth texts -----")]
	public Text bandwidthSpeedText;

	/// <summary>
	/// Refreshes once and selects a button when the screen opens, before the first Update.
	/// updateButtons calls the same helper again with false.
	/// </summary>
	void OnEnable ()
	{
		updateButtons ();

		Utils.selectFirstButton (this.gameObject, true);
	}


	public void startPhotosUpload ()
	{
		uploadData.startUploadingPhotos ();
	}

	public void startProbeDataUpload ()
	{
		uploadData.startUploadingProbeData ();
	}


	//----------------
	// battery handling

	public void chargeCameraBattery ()
	{
		// Hands the job to GameController. While it runs, Update swaps to the operation canvas.
		GameController.Instance.startCameraOperation (GameController.CameraInventoryOperation.REMOVING_BATTERY, 0);
	}

	/// <summary>
	/// The index is the charging slot, in the same order as chargingBatteriesButtons.
	/// </summary>
	public void useChargingBattery (int index)
	{
		GameController.Instance.startCameraOperation (GameController.CameraInventoryOperation.INSTALLING_BATTERY, index);
	}



	void updateButtons ()
	{

		if (uploadPhotosButton != null) {
			// Clickable only when the saved photos are worth something and no photo upload is
			// already running.
			uploadPhotosButton.interactable = ((GlobalValues.Instance.getTotalSavedPhotosMoney () > 0) && !uploadData.isUploadingPhoto ());

			if (uploadData.isUploadingPhoto ()) {
				uploadPhotosProgress.gameObject.SetActive (true);
				uploadPhotosTitleText.gameObject.SetActive (false);
				uploadPhotosProgress.Value = uploadData.uploadPhotoProgress;
				// The uploaded count is the starting count minus what is still saved. For example,
				// 10 at start and 4 left shows 6 uploaded.
				uploadPhotosPriceText.text = string.Format (LanguageManager.Instance.GetTextValue ("UI.Ingame.Laptop.UploadEarned"),
					(uploadData.initialPhotoCount - GlobalValues.Instance.savedPhotosMoney.Count), uploadData.currentPhotosEarnedMoney);
			} else {
				uploadPhotosProgress.gameObject.SetActive (false);
				uploadPhotosTitleText.gameObject.SetActive (true);
				uploadPhotosPriceText.text = string.Format (LanguageManager.Instance.GetTextValue ("UI.Ingame.Laptop.UploadValue"),
					GlobalValues.Instance.savedPhotosMoney.Count, GlobalValues.Instance.getTotalSavedPhotosMoney ());
			}


		}


		if (uploadProbeDataButton != null) {
			// Same rule as photos: there must be value to upload and no probe upload running.
			uploadProbeDataButton.interactable = ((GlobalValues.Instance.getTotalSavedProbeDataMoney () > 0) && !uploadData.isUploadingProbeData ());

			if (uploadData.isUploadingProbeData ()) {
				uploadProbeDataProgress.gameObject.SetActive (true);
				uploadProbeDataTitleText.gameObject.SetActive (false);
				uploadProbeDataProgress.Value = uploadData.uploadProbeDataProgress;
				uploadProbeDataPriceText.text = string.Format (LanguageManager.Instance.GetTextValue ("UI.Ingame.Laptop.UploadEarned"),
					(uploadData.initialProbeDataCount - GlobalValues.Instance.savedProbeDataMoney.Count), uploadData.currentProbeDataEarnedMoney);
			} else {
				uploadProbeDataProgress.gameObject.SetActive (false);
				uploadProbeDataTitleText.gameObject.SetActive (true);
				uploadProbeDataPriceText.text = string.Format (LanguageManager.Instance.GetTextValue ("UI.Ingame.Laptop.UploadValue"),
					GlobalValues.Instance.savedProbeDataMoney.Count, GlobalValues.Instance.getTotalSavedProbeDataMoney ());
			}

		}







		// Upgrade level 0 shows one charging slot and level 1 shows two; any other value leaves
		// the slots as they were.
		switch (GlobalValues.Instance.currentBatteryUpgrade) {
		case 0:
			chargingBatteriesButtons [0].gameObject.SetActive (true);
			chargingBatteriesButtons [1].gameObject.SetActive (false);
			break;
		case 1:
			chargingBatteriesButtons [0].gameObject.SetActive (true);
			chargingBatteriesButtons [1].gameObject.SetActive (true);
			break;
		}

		// cameraBattery pairs a slot index (Key) with a charge (Value); Key -1 means the camera
		// has no battery. The slot is shown 1-based, so Key 0 reads as battery 1.
		if (GameController.Instance.cameraBattery.Key != -1) {
			cameraBatteryButton.interactable = true;

			// A charge of 25 or more shows the full icon and anything lower the alert icon, so 24
			// already shows the alert.
			if (GameController.Instance.cameraBattery.Value >= 25) {
				cameraBatteryImage.sprite = fullBatteryIcon;
			} else {
				cameraBatteryImage.sprite = alertBatteryIcon;
			}

			//battery progress
			cameraBatteryProgress.Value = GameController.Instance.cameraBattery.Value;
			cameraBatteryText.text = string.Format (LanguageManager.Instance.GetTextValue ("UI.Ingame.Laptop.Battery.CameraUsing"),
				(GameController.Instance.cameraBattery.Key + 1));
		} else {
			cameraBatteryButton.interactable = false;
			cameraBatteryImage.sprite = alertBatteryIcon;
			cameraBatteryProgress.Value = 0;
			cameraBatteryText.text = LanguageManager.Instance.GetTextValue ("UI.Ingame.Laptop.Battery.Empty");
		}


		for (var i = 0; i < chargingBatteriesButtons.Length; i++) {
			if (GameController.Instance.chargingBatteries.ContainsKey (i)) {
				// A charged battery can only be installed when the camera slot is empty.
				chargingBatteriesButtons [i].interactable = (GameController.Instance.cameraBattery.Key == -1);
				chargingBatteriesProgress [i].enabled = true;
				chargingBatteriesProgress [i].Value = GameController.Instance.chargingBatteries [i];
				chargingBatteriesTexts [i].text = string.Format (LanguageManager.Instance.GetTextValue ("UI.Ingame.Laptop.Battery.Charging"), (i + 1));
				chargingBatteriesImages [i].sprite = chargingBatteryIcon;
			} else {
				chargingBatteriesButtons [i].interactable = false;
				chargingBatteriesProgress [i].Value = 0;
				chargingBatteriesTexts [i].text = LanguageManager.Instance.GetTextValue ("UI.Ingame.Laptop.Battery.Empty");
				chargingBatteriesProgress [i].enabled = false;
				chargingBatteriesImages [i].sprite = chargingBatteryIcon;
			}
		}

		//update bandwidth UI
		bandwidthSpeedText.text = string.Format (LanguageManager.Instance.GetTextValue ("UI.Ingame.Laptop.BandwidthSpeed"),
			((int)(1 / uploadData.getBandwithTime ())));

		Utils.selectFirstButton (this.gameObject, false);
	}

	void Update ()
	{
		// While an operation runs, the inventory canvas is hidden, so its buttons cannot start a
		// second operation.
		if (GameController.Instance.cameraInventoryOperation != GameController.CameraInventoryOperation.NONE) {
			inventoryUICanvas.SetActive (false);
			inventoryOperationUICanvas.SetActive (true);

			cameraBatteryOperationProgress.Value = GameController.Instance.cameraOperationPercent;
			switch (GameController.Instance.cameraInventoryOperation) {
			case GameController.CameraInventoryOperation.INSTALLING_BATTERY:
				cameraBatteryOperationText.text = LanguageManager.Instance.GetTextValue ("UI.Ingame.Laptop.Battery.Installing");
				break;
			case GameController.CameraInventoryOperation.REMOVING_BATTERY:
				cameraBatteryOperationText.text = LanguageManager.Instance.GetTextValue ("UI.Ingame.Laptop.Battery.Removing");
				break;
			}
		} else {
			inventoryUICanvas.SetActive (true);
			inventoryOperationUICanvas.SetActive (false);

			// When idle the whole inventory is refreshed every frame, so changes to the charge or
			// upload state appear at once.
			updateButtons ();
		}
	}
}
