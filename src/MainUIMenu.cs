/*
 * Runs the main menu scene. On start it leaves any Photon room, lobby and connection, applies
 * saved settings and the cursor mode, then reopens the submenu that matches GlobalValues.gameType,
 * so coming back from a game lands where the player left off. Each show or play method toggles
 * panel GameObjects and records in selectedButton which main button to highlight again later.
 * Focus is handed to a control only in Controller input mode. showMainMenu is the shared back path
 * used by Cancel, the back button and the dialogs; it steps back one level based on which panels
 * are still active, then resets game settings and disconnects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Steamworks;
using UnityStandardAssets.ImageEffects;

public class MainUIMenu : MonoBehaviour {
	public GameObject OnlineModeButtons;
	public GameObject OnlineRoomsButtons;
	public GameObject SinglePlayerButtons;
	public GameObject MainButtons;
	public GameObject SinglePlayerButton;
	public GameObject NetworkButton;
	public GameObject GalleryButton;
	public GameObject SettingsButton;
	public GameObject CustomizeButton;
	public GameObject ExitButton;
	public GameObject AboutButton;
	public GameObject ErrorDialogButton;
	public GameObject ExitNoDialogButton;
	public GameObject PublicOnlineGameButton;
	public GameObject OnlineVersusButton;
	public GameObject MissionButton;
	public GameObject MainMenu;
	public GameObject ExitDialog;
	public GameObject ErrorDialog;
	public GameObject NetworkMenu;
	public GameObject MissionsMenu;
	public GameObject FreeRoamingMenu;
	public GameObject AboutMenu;
	public GameObject WelcomeMenu;
	public GameObject PlayerProperties;
	public GameObject BackButton;
	public GameObject ImageGallery;
	public GameObject SettingsMenu;
	public GameObject CustomizeMenu;
	public GameObject PlayfabInfoObject;
	public GameObject SteamTest;
	public Text PlayfabInfoText;
	public Text errorText;
	public Text creditVersionText;
	public Text welcomeVersionText;
	/// <summary>
	/// Main-level button to reselect when showMainMenu returns to the top level; null skips the
	/// selection.
	/// </summary>
	private GameObject selectedButton;
	public GameObject betaText;
	public GameObject debugText;

	public string gameSceneName = "test";

	public Camera mainCamera;
	private SunShafts primarySunshafts;
	private SunShafts secondarySunshafts;
	/// <summary>
	/// Filled in by disableSunshafts so that enableSunshafts turns back on only the effects that
	/// were on before; both start true.
	/// </summary>
	private bool isPrimarySunshaftsEnabled = true;
	private bool isSecondarySunshaftsEnabled = true;

	void Awake() {
		
	}

	// Use this for initialization
	void Start () {
		if(GlobalValues.Instance.isDebug) {
			PhotonNetwork.logLevel = PhotonLogLevel.ErrorsOnly;
		}

		// The room is left before the lobby and connection are dropped, so the menu always starts
		// offline.
		if(PhotonNetwork.connected && PhotonNetwork.inRoom) {
			PhotonNetwork.LeaveRoom(true);
		}

		// The modded flag is worked out once per menu load and is later read by
		// PlayOnlinePublicGame.
		GlobalValues.Instance.moddedGame = isModded();

		PhotonNetwork.LeaveLobby();
		PhotonNetwork.Disconnect();
		PhotonNetwork.offlineMode = false;
		PhotonNetwork.NetworkStatisticsReset();

		// Needs at least two SunShafts components on the camera, with indices 0 and 1 as fixed
		// roles; with fewer, the indexing throws.
		primarySunshafts = mainCamera.GetComponents<SunShafts>()[0];
		secondarySunshafts = mainCamera.GetComponents<SunShafts>()[1];

		// Any other input mode leaves the cursor as it was.
		switch(GlobalValues.Instance.inputMode) {
			case InputControl.eInputState.MouseKeyboard:
				Cursor.lockState = CursorLockMode.None;
				Cursor.visible = true;
				break;
			case InputControl.eInputState.Controller:
				Cursor.lockState = CursorLockMode.Locked;
				Cursor.visible = false;
				break;
		}

		betaText.SetActive(GlobalValues.Instance.isBeta());
		debugText.SetActive(GlobalValues.Instance.isDebug);

		// Settings are applied while the panel is still active, because GetComponentInChildren
		// without includeInactive finds only components on active objects; the panel is hidden
		// afterwards.
		SettingsMenu.GetComponentInChildren<SettingsUIMenu>().LoadAndApply();
		SettingsMenu.SetActive(false);

		Fader.UnFade(Color.black, 3f);

		selectedButton = SinglePlayerButton;

		creditVersionText.text = String.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.About.Version"), Application.version);
		welcomeVersionText.text = String.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.About.Version"), Application.version);

		// Restores the submenu for the last game type, so returning from a mission reopens the
		// missions list.
		if(GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION) {
			playMissions();
		} else if(GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_FREE_ROAMING) {
			playFreeRoaming();
		} else if(GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_VERSUS || GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING) {
			showNetworkMenu();
		} else {
			showMainMenu();
		}

		// Errors handed over from another scene are shown once here and then cleared, so reloading
		// the menu does not show them again. This comes after the submenu is restored, as showMainMenu
		// closes the error dialog.
		if(GlobalValues.Instance.mainMenuError != null && GlobalValues.Instance.mainMenuError.Length > 0) {
			showErrorDialog(GlobalValues.Instance.mainMenuError);
			GlobalValues.Instance.mainMenuError = String.Empty;
		}

		resetGameSettings();

		// Only the presence of the key is tested, so the welcome text shows once, on first launch.
		if(!PlayerPrefs.HasKey(PlayerPrefsManager.WELCOME_TEXT_SHOWN)) {
			showWelcomeText();

			PlayerPrefs.SetInt(PlayerPrefsManager.WELCOME_TEXT_SHOWN, 1);
		}
	}

	private void Update() {
		if(Input.GetButtonDown("Cancel")) {
			// While the gallery is open it gets the first chance at Cancel; cancelInput returning
			// true means it handled the press, and the menu does not step back.
			if(!ImageGallery.gameObject.GetActive() || !ImageGallery.GetComponent<UIWidgetsSamples.ImageGallery>().cancelInput()) {
				showMainMenu();
			}
		}
	}

	/// <summary>
	/// Mouse users get no forced selection, so no button shows a highlight under the cursor.
	/// </summary>
	public static void selectUIObject(GameObject selectedObject) {
		if(EventSystem.current != null && GlobalValues.Instance.inputMode == InputControl.eInputState.Controller) {
			EventSystem.current.SetSelectedGameObject(selectedObject);
		}
	}

	/// <summary>
	/// Called with the dialog's answer: true quits, false closes the dialog and returns to the
	/// menu.
	/// </summary>
	public void exitGame(bool exit) {
		ExitDialog.SetActive(false);

		if(exit) {
			Application.Quit();
		} else {
			showMainMenu();
		}
	}

	public void showExitDialog() {
		selectedButton = ExitButton;

		MainMenu.SetActive(false);
		ExitDialog.SetActive(true);

		selectUIObject(ExitNoDialogButton);
	}

	public void showAbout() {
		selectedButton = AboutButton;

		MainMenu.SetActive(false);
		AboutMenu.SetActive(true);
		BackButton.SetActive(true);

		selectUIObject(BackButton);
	}

	public void showWelcomeText() {
		MainMenu.SetActive(false);
		WelcomeMenu.SetActive(true);
		BackButton.SetActive(true);

		selectUIObject(BackButton);
	}

	/// <summary>
	/// selectedButton is left unchanged here, so closing the dialog reselects the button that led
	/// to it.
	/// </summary>
	public void showErrorDialog(string text) {
		errorText.text = text;
		ErrorDialog.SetActive(true);
		MainMenu.SetActive(false);

		selectUIObject(ErrorDialogButton);
	}

	public void closeErrorDialog() {
		ErrorDialog.SetActive(false);
		showMainMenu();
	}

	/// <summary>
	/// Outside debug, three gates are checked in order and the first failure shows its error and
	/// stops. When the player is not connected, authentication is also restarted, so a later
	/// attempt can pass.
	/// </summary>
	public void showNetworkMenu() {
		selectedButton = NetworkButton;

		if(!GlobalValues.Instance.isDebug) {
			if(!SteamManager.Initialized || !isLegit()) {
				showErrorDialog(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.SteamError"));

				return;
			} else if(!GlobalValues.Instance.isPlayerConnected) {
				showErrorDialog(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.OnlineNotConnected"));

				OnlineAuthentication.Instance.authenticate();

				return;
			} else if(!isLastVersion()) {
				showErrorDialog(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.NewVersion"));

				return;
			}
		}

		BackButton.SetActive(true);

		MainButtons.SetActive(false);
		OnlineRoomsButtons.SetActive(false);
		OnlineModeButtons.SetActive(true);

		selectUIObject(OnlineVersusButton);
	}

	public void showNetworkRoomsMenu() {
		selectedButton = NetworkButton;

		BackButton.SetActive(true);

		MainButtons.SetActive(false);
		OnlineModeButtons.SetActive(false);
		OnlineRoomsButtons.SetActive(true);

		selectUIObject(PublicOnlineGameButton);
	}

	public void showSinglePlayerMenu() {
		selectedButton = SinglePlayerButton;

		if(!GlobalValues.Instance.isDebug) {
			if(!SteamManager.Initialized || !isLegit()) {
				showErrorDialog(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.SteamError"));

				return;
			}
		}

		BackButton.SetActive(true);

		MainButtons.SetActive(false);
		SinglePlayerButtons.SetActive(true);

		selectUIObject(MissionButton);
	}

	/// <summary>
	/// Settings, customize and gallery panels cover the scene, so sun shafts are switched off; no
	/// control is selected for them.
	/// </summary>
	public void showSettingsMenu() {
		SettingsMenu.SetActive(true);
		MainMenu.SetActive(false);
		BackButton.SetActive(true);

		selectedButton = SettingsButton;

		disableSunshafts();
	}

	public void showCustomizeMenu() {
		CustomizeMenu.SetActive(true);
		MainMenu.SetActive(false);
		BackButton.SetActive(true);

		selectedButton = CustomizeButton;

		disableSunshafts();
	}

	public void showImageGallery() {
		ImageGallery.SetActive(true);
		MainMenu.SetActive(false);
		BackButton.SetActive(true);

		selectedButton = GalleryButton;

		disableSunshafts();
	}

	/// <summary>
	/// Only turns effects on. An effect whose flag is false is left as it is.
	/// </summary>
	private void enableSunshafts() {
		if(isPrimarySunshaftsEnabled) {
			primarySunshafts.enabled = true;
		}

		if(isSecondarySunshaftsEnabled) {
			secondarySunshafts.enabled = true;
		}
	}

	/// <summary>
	/// Must alternate with enableSunshafts: the flags copy the live state, so a second call in a
	/// row would store false and keep both effects off.
	/// </summary>
	private void disableSunshafts() {
		isPrimarySunshaftsEnabled = primarySunshafts.enabled;
		isSecondarySunshaftsEnabled = secondarySunshafts.enabled;

		primarySunshafts.enabled = false;
		secondarySunshafts.enabled = false;
	}

	/// <summary>
	/// Does nothing while the gallery reports canGoBack. Otherwise it closes every overlay, then
	/// steps back one level: from the room panel to the room-type buttons, from room-type to online
	/// mode, from missions or free roaming to the single-player buttons, else to the top level.
	/// </summary>
	public void showMainMenu() {
		if(!ImageGallery.GetComponent<UIWidgetsSamples.ImageGallery>().canGoBack()) {
			ExitDialog.SetActive(false);
			ErrorDialog.SetActive(false);
			ImageGallery.SetActive(false);
			SettingsMenu.SetActive(false);
			CustomizeMenu.SetActive(false);
			AboutMenu.SetActive(false);
			WelcomeMenu.SetActive(false);
			MainMenu.SetActive(true);
			SteamTest.SetActive(false);

			// These activeInHierarchy checks must come before NetworkMenu, MissionsMenu and
			// FreeRoamingMenu are closed below, or every back press would jump straight to the top
			// level.
			if(NetworkMenu.activeInHierarchy) {
				BackButton.SetActive(true);

				MainButtons.SetActive(false);
				OnlineModeButtons.SetActive(false);
				OnlineRoomsButtons.SetActive(true);
				SinglePlayerButtons.SetActive(false);

				selectUIObject(PublicOnlineGameButton);
			} else if(OnlineRoomsButtons.activeInHierarchy) {
				BackButton.SetActive(true);

				MainButtons.SetActive(false);
				OnlineModeButtons.SetActive(true);
				OnlineRoomsButtons.SetActive(false);
				SinglePlayerButtons.SetActive(false);

				selectUIObject(OnlineVersusButton);
			} else if(MissionsMenu.activeInHierarchy || FreeRoamingMenu.activeInHierarchy) {
				BackButton.SetActive(true);

				MainButtons.SetActive(false);
				OnlineModeButtons.SetActive(false);
				OnlineRoomsButtons.SetActive(false);
				SinglePlayerButtons.SetActive(true);
				
				selectUIObject(MissionButton);
			} else {
				BackButton.SetActive(false);

				MainButtons.SetActive(true);
				OnlineModeButtons.SetActive(false);
				OnlineRoomsButtons.SetActive(false);
				SinglePlayerButtons.SetActive(false);

				if(selectedButton != null) {
					selectUIObject(selectedButton);
				}
			}

			enableSunshafts();

			MissionsMenu.SetActive(false);
			FreeRoamingMenu.SetActive(false);
			NetworkMenu.SetActive(false);

			// Every back step resets the game settings and drops the Photon connection, even
			// within the online submenus.
			resetGameSettings();

			PhotonNetwork.Disconnect();
			PhotonNetwork.offlineMode = false;
		}
	}

	/// <summary>
	/// Sets the values a new game starts from: missionIndex -1 means no mission is chosen, with
	/// 1000 starting money and fuel and damage on.
	/// </summary>
	private void resetGameSettings() {
		GlobalValues.Instance.missionIndex = -1;
		GlobalValues.Instance.gameMode = GlobalValues.GameMode.PHOTO;
		GlobalValues.Instance.timeOfDay = GlobalValues.TimeOfDay.EMPTY;
		GlobalValues.Instance.weather = GlobalValues.Weather.EMPTY;
		GlobalValues.Instance.moneyAtStart = 1000f;
		GlobalValues.Instance.carFuel = true;
		GlobalValues.Instance.carDamages = true;
		GlobalValues.Instance.savedPhotosMoney = new List<SafeFloat>();
		GlobalValues.Instance.savedProbeDataMoney = new List<SafeFloat>();

		TeamExtensions.resetTeam(PhotonNetwork.player);
	}

	/// <summary>
	/// Setting gameType here lets Start reopen this submenu when the scene loads again.
	/// </summary>
	public void playMissions() {
		selectedButton = SinglePlayerButton;

		MainMenu.SetActive(false);
		MissionsMenu.SetActive(true);
		BackButton.SetActive(true);

		GlobalValues.Instance.gameType = GlobalValues.GameType.SINGLEPLAYER_MISSION;

		selectUIObject(MissionsMenu.GetComponent<MissionsMenu>().selectedObject);

		disableSunshafts();
	}

	public void playFreeRoaming() {
		selectedButton = SinglePlayerButton;

		MainMenu.SetActive(false);
		FreeRoamingMenu.SetActive(true);
		BackButton.SetActive(true);

		GlobalValues.Instance.gameType = GlobalValues.GameType.SINGLEPLAYER_FREE_ROAMING;

		selectUIObject(FreeRoamingMenu.GetComponent<FreeRoamingMenu>().selectedObject);

		disableSunshafts();
	}

	/// <summary>
	/// Only records the mode; the room choice made next decides whether the game is public or
	/// private.
	/// </summary>
	public void playOnlineVersus() {
		GlobalValues.Instance.gameType = GlobalValues.GameType.ONLINE_VERSUS;

		showNetworkRoomsMenu();
	}

	public void playOnlineFreeRoaming() {
		GlobalValues.Instance.gameType = GlobalValues.GameType.ONLINE_FREE_ROAMING;

		showNetworkRoomsMenu();
	}

	/// <summary>
	/// Modded builds are blocked from public games only, and only outside debug; creating and
	/// joining private games skip this check.
	/// </summary>
	public void PlayOnlinePublicGame() {
		if(!GlobalValues.Instance.isDebug && GlobalValues.Instance.moddedGame) {
			showErrorDialog(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.OnlineModdedPublic"));
			return;
		}

		GlobalValues.Instance.onlineMode = GlobalValues.OnlineMode.PLAY_PUBLIC;

		MainMenu.SetActive(false);
		NetworkMenu.SetActive(true);

		selectUIObject(NetworkMenu.GetComponent<NetworkUIMenu>().getSelectObject());

		disableSunshafts();
	}

	public void CreateOnlinePrivateGame() {
		GlobalValues.Instance.onlineMode = GlobalValues.OnlineMode.CREATE_PRIVATE;

		MainMenu.SetActive(false);
		NetworkMenu.SetActive(true);

		selectUIObject(NetworkMenu.GetComponent<NetworkUIMenu>().getSelectObject());

		disableSunshafts();
	}

	public void JoinOnlinePrivateGame() {
		GlobalValues.Instance.onlineMode = GlobalValues.OnlineMode.JOIN_PRIVATE;

		MainMenu.SetActive(false);
		NetworkMenu.SetActive(true);

		selectUIObject(NetworkMenu.GetComponent<NetworkUIMenu>().getSelectObject());

		disableSunshafts();
	}

	/// <summary>
	/// Hides both online button groups while the invite panel is shown; showMainMenu hides it
	/// again.
	/// </summary>
	public void InviteFriends() {
		SteamTest.SetActive(true);
		OnlineModeButtons.SetActive(false);
		OnlineRoomsButtons.SetActive(false);
	}

	public void launchGame() {
		Fader.Fade("Loading", Color.black, 1f);
	}

	/// <summary>
	/// Turns the two-character sequence backslash-n into a real line break, so a text like "a\nb"
	/// displays on two lines.
	/// </summary>
	public void SetInitialInfoText(string text) {
    	PlayfabInfoText.text = text.Replace("\\n", "\n");
		PlayfabInfoObject.SetActive(true);
	}

	public void reportBug() {
		SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/app/STEAM_APP_ID/discussions/1/");
	}

	public void sendSuggestion() {
		SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com/app/STEAM_APP_ID/discussions/0/");
	}

	public void openDiscord() {
		Application.OpenURL("https://discord.gg/DISCORD_INVITE_CODE");
	}

	/// <summary>
	/// Exact string comparison: any difference from the newest version, older or not, counts as out
	/// of date.
	/// </summary>
	private bool isLastVersion() {
		return Application.version == GlobalValues.Instance.GetNewestVersion();
	}

	/// <summary>
	/// Where the genuine check is unavailable, the build counts as not modded.
	/// </summary>
	private bool isModded() {
		if(Application.genuineCheckAvailable) {
			return !Application.genuine;
		}

		return false;
	}

	private bool isLegit() {
		return GlobalValues.Instance.isDebug || DirSearch(getExePath());
    }

	/// <summary>
	/// Walks subdirectories depth first and returns false at the first file whose path contains one
	/// of the listed names. Files directly in sDir itself are not checked, only those in its
	/// subdirectories. An exception, such as being denied access, is logged and that subtree
	/// passes.
	/// </summary>
	private bool DirSearch(string sDir) {
		try {
			foreach(string d in Directory.GetDirectories(sDir)) {
				foreach(string f in Directory.GetFiles(d)) {
					if(f.Contains("SmartSteamEmu.ini") || f.Contains("SmartSteamEmu.txt") || f.Contains("SmartSteamEmu64.dll") || f.Contains("steam_appid.txt") || f.Contains("SteamUserID.cfg")) {
						return false;
					}
				}

				if(!DirSearch(d)) {
					return false;
				}
			}
		}
		catch(System.Exception excpt) {
			Debug.Log(excpt.Message);
		}

		return true;
	}

	/// <summary>
	/// dataPath points to the game's data folder. On Windows its parent holds the executable, and
	/// on macOS two levels up leaves the .app bundle. Other platforms keep dataPath unchanged.
	/// </summary>
	private string getExePath() {
		string path = Application.dataPath;

		if(Application.platform == RuntimePlatform.OSXPlayer) {
            path += "/../../";
        } else if(Application.platform == RuntimePlatform.WindowsPlayer) {
            path += "/..";
        }

        UnityEngine.Debug.Log(path);

		return path;
	}
}
