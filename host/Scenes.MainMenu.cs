// The "Main Menu" scene: the camera with its image effects, the menu music, the input switcher, and the canvas with
// MainUIMenu and its panels (main, single player and online buttons, player properties, back button, exit and error
// dialogs, about, welcome, settings, customize with its character and car preview, image gallery, missions and free
// roaming menus, network menu), and the EventSystem. Static texts carry their localization keys (LocalizedText).
using SmartLocalization.Editor;
using UIWidgets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Host
{
	public static partial class Scenes
	{
		// The menu soundtrack: silent blank tracks, each as long as its track (seconds).
		static readonly float[] menuTrackLengths = { 150f, 180f, 210f };

		/// <summary>
		/// Builds the scene top-down: the camera first, so its Camera can be handed to MainUIMenu,
		/// then the music, the canvas carrying MainUIMenu, every screen and dialog wired to
		/// MainUIMenu's fields and handler methods, the scenery at the root, and the EventSystem
		/// that lets the UI Buttons receive pointer clicks. The third argument of Make.Go is the
		/// starting active state: the main screen, MainButtons, the player properties and the
		/// settings panel start active, while the extra button groups, the back button and the
		/// dialogs start hidden.
		/// </summary>
		[Scene("Main Menu")]
		static void MainMenu()
		{
			GameObject camera = Make.Go("Main Camera");
			camera.tag = "MainCamera";
			Camera mainCamera = camera.AddComponent<Camera>();
			camera.AddComponent<AudioListener>();
			// Image effects run in the order their components were added, so this sequence fixes
			// the post-processing chain from sun shafts through contrast and colour correction to
			// bloom and tonemapping.
			camera.AddComponent<SunShafts>();
			camera.AddComponent<SunShafts>();
			camera.AddComponent<ContrastStretch>();
			camera.AddComponent<ColorCorrectionCurves>();
			camera.AddComponent<BloomOptimized>();
			camera.AddComponent<Tonemapping>();

			GameObject music = Make.Go("MenuMusic");
			AudioSource musicSource = music.AddComponent<AudioSource>();
			// With playOnAwake off, the AudioSource stays silent when the scene loads until a
			// script plays it.
			musicSource.playOnAwake = false;
			MenuMusic menuMusic = music.AddComponent<MenuMusic>();
			// There is one clip per entry of menuTrackLengths, so adding a length adds a track.
			menuMusic.soundtrack = new AudioClip[menuTrackLengths.Length];
			// AudioClip.Create takes a sample count, a channel count and a sample rate: mono at
			// 100 samples per second, so seconds × 100 samples lasts exactly that many seconds,
			// e.g. 150 s becomes 15000 samples; the names run MenuTrack1 to MenuTrack3 from i + 1,
			// and streaming is off.
			for (int i = 0; i < menuTrackLengths.Length; i++)
				menuMusic.soundtrack[i] = AudioClip.Create("MenuTrack" + (i + 1), (int)(menuTrackLengths[i] * 100), 1, 100, false);

			Make.Go("InputControl").AddComponent<InputControl>();

			// The canvas also carries MainUIMenu, so the menu component and its root Canvas share
			// one GameObject and every panel below is a child of it.
			GameObject canvasObject = Make.Go("Canvas", null, true, true);
			canvasObject.AddComponent<Canvas>();
			Transform canvas = canvasObject.transform;
			MainUIMenu menu = canvasObject.AddComponent<MainUIMenu>();
			// Handing over the Camera here gives MainUIMenu its reference before any of its own
			// Start code runs.
			menu.mainCamera = mainCamera;

			// The main screen
			menu.MainMenu = Make.Go("MainMenu", canvas, true, true);
			Transform main = menu.MainMenu.transform;
			menu.MainButtons = Make.Go("MainButtons", main, true, true);
			Transform buttons = menu.MainButtons.transform;
			// Each entry button is stored on MainUIMenu and clicks straight into one of its show
			// or play methods; the method groups are bound to this menu instance, so the handlers
			// act on the component built above.
			menu.SinglePlayerButton = LabeledButton(buttons, "SinglePlayerButton", "UI.Menu.SinglePlayer", menu.showSinglePlayerMenu);
			menu.NetworkButton = LabeledButton(buttons, "NetworkButton", "UI.Menu.Online", menu.showNetworkMenu);
			menu.GalleryButton = LabeledButton(buttons, "GalleryButton", "UI.Menu.Gallery", menu.showImageGallery);
			menu.CustomizeButton = LabeledButton(buttons, "CustomizeButton", "UI.Menu.Customize", menu.showCustomizeMenu);
			menu.SettingsButton = LabeledButton(buttons, "SettingsButton", "UI.Menu.Settings", menu.showSettingsMenu);
			menu.AboutButton = LabeledButton(buttons, "AboutButton", "UI.Menu.About", menu.showAbout);
			menu.ExitButton = LabeledButton(buttons, "ExitButton", "UI.Menu.Exit", menu.showExitDialog);

			// The single player and online button groups share the main screen with MainButtons
			// but start inactive, so of these groups only MainButtons shows at first.
			menu.SinglePlayerButtons = Make.Go("SinglePlayerButtons", main, false, true);
			menu.MissionButton = LabeledButton(menu.SinglePlayerButtons.transform, "MissionButton", "UI.Menu.Missions", menu.playMissions);
			// Only the first button of each group is kept in a MainUIMenu field; the other buttons
			// of the group are wired but not stored.
			LabeledButton(menu.SinglePlayerButtons.transform, "FreeRoamingButton", "UI.Menu.FreeRoaming", menu.playFreeRoaming);

			menu.OnlineModeButtons = Make.Go("OnlineModeButtons", main, false, true);
			menu.OnlineVersusButton = LabeledButton(menu.OnlineModeButtons.transform, "OnlineVersusButton", "UI.Menu.Network.Versus", menu.playOnlineVersus);
			LabeledButton(menu.OnlineModeButtons.transform, "OnlineFreeRoamingButton", "UI.Menu.Network.FreeRoaming", menu.playOnlineFreeRoaming);
			LabeledButton(menu.OnlineModeButtons.transform, "InviteFriendsButton", "UI.Menu.Network.InviteFriends", menu.InviteFriends);

			menu.OnlineRoomsButtons = Make.Go("OnlineRoomsButtons", main, false, true);
			menu.PublicOnlineGameButton = LabeledButton(menu.OnlineRoomsButtons.transform, "PublicOnlineGameButton", "UI.Menu.Network.PublicGame", menu.PlayOnlinePublicGame);
			LabeledButton(menu.OnlineRoomsButtons.transform, "CreatePrivateGameButton", "UI.Menu.Network.CreatePrivateGame", menu.CreateOnlinePrivateGame);
			LabeledButton(menu.OnlineRoomsButtons.transform, "JoinPrivateGameButton", "UI.Menu.Network.JoinPrivateGame", menu.JoinOnlinePrivateGame);

			// Label returns the Text, and MainUIMenu holds these two as GameObjects, hence
			// .gameObject.
			menu.betaText = Label(main, "BetaText", localizedKey: "UI.Menu.Beta").gameObject;
			menu.debugText = Label(main, "DebugText", localizedKey: "UI.Menu.Debug").gameObject;
			menu.PlayerProperties = PlayerProperties(main);

			// The back button hangs off the canvas, not the main screen, so deactivating the main
			// screen does not hide it; it starts inactive through LabeledButton's last argument.
			menu.BackButton = LabeledButton(canvas, "BackButton", "UI.Menu.Back", menu.showMainMenu, false);

			// Dialogs
			menu.ExitDialog = Make.Go("ExitDialog", canvas, false, true);
			Label(menu.ExitDialog.transform, "ExitDialogText", localizedKey: "UI.Menu.Exit.Question");
			// Both answers call exitGame with a flag captured by the lambda; only the No button is
			// stored, in ExitNoDialogButton.
			LabeledButton(menu.ExitDialog.transform, "ExitYesDialogButton", "UI.Menu.Yes", () => menu.exitGame(true));
			menu.ExitNoDialogButton = LabeledButton(menu.ExitDialog.transform, "ExitNoDialogButton", "UI.Menu.No", () => menu.exitGame(false));

			menu.ErrorDialog = Make.Go("ErrorDialog", canvas, false, true);
			Label(menu.ErrorDialog.transform, "ErrorTitle", localizedKey: "UI.Menu.Error");
			// Make.Text adds no LocalizedText, so errorText, like the version and info texts
			// below, holds whatever MainUIMenu writes into it, while the title next to it comes
			// from its key.
			menu.errorText = Make.Text(menu.ErrorDialog.transform, "ErrorText");
			menu.ErrorDialogButton = LabeledButton(menu.ErrorDialog.transform, "ErrorDialogButton", "UI.Menu.OK", menu.closeErrorDialog);

			menu.AboutMenu = Make.Go("AboutMenu", canvas, false, true);
			Label(menu.AboutMenu.transform, "AboutTitle", localizedKey: "UI.Menu.About");
			Label(menu.AboutMenu.transform, "AboutText", localizedKey: "UI.Menu.About.Credits");
			menu.creditVersionText = Make.Text(menu.AboutMenu.transform, "CreditVersionText");

			menu.WelcomeMenu = Make.Go("WelcomeMenu", canvas, false, true);
			Label(menu.WelcomeMenu.transform, "WelcomeTitle", localizedKey: "UI.Menu.Welcome.Title");
			Label(menu.WelcomeMenu.transform, "WelcomeText", localizedKey: "UI.Menu.Welcome.Text");
			menu.welcomeVersionText = Make.Text(menu.WelcomeMenu.transform, "WelcomeVersionText");

			menu.PlayfabInfoObject = Make.Go("PlayfabInfo", canvas, false, true);
			menu.PlayfabInfoText = Make.Text(menu.PlayfabInfoObject.transform, "PlayfabInfoText");
			// SteamTest is an empty inactive object; MainUIMenu gets only the GameObject.
			menu.SteamTest = Make.Go("SteamTest", canvas, false, true);

			// Panels. The settings panel is active as the scene opens (MainUIMenu.Start finds its SettingsUIMenu
			// among the active children, then hides it).
			menu.SettingsMenu = SettingsMenu(canvas);
			// CustomizeMenu, ImageGallery and FreeRoamingMenu are built inactive; the last three
			// builders also receive the menu, and FreeRoamingMenu stores it as mainUIMenu.
			menu.CustomizeMenu = CustomizeMenu(canvas);
			menu.ImageGallery = ImageGallery(canvas);
			menu.MissionsMenu = MissionsMenu(canvas, menu);
			menu.FreeRoamingMenu = FreeRoamingMenu(canvas, menu);
			menu.NetworkMenu = NetworkMenu(canvas, menu);
			// The scenery goes to the scene root, outside the canvas.
			MenuScenery();

			Make.Go("EventSystem").AddComponent<EventSystem>();
		}

		/// <summary>A Text whose text is the localized text of its key, set each time it is enabled.</summary>
		static Text Label(Transform parent, string name, string localizedKey)
		{
			Text text = Make.Child<Text>(parent, name);
			text.gameObject.AddComponent<LocalizedText>().localizedKey = localizedKey;
			return text;
		}

		/// <summary>
		/// Makes a button through Make.Button with onClick as its handler and the given starting
		/// active state, then puts a localized Label named name + "Text" inside it, e.g. ExitButton
		/// gets ExitButtonText; callers get the GameObject and fetch the Button from it when they
		/// need the component, as the settings tabs do.
		/// </summary>
		static GameObject LabeledButton(Transform parent, string name, string localizedKey, UnityEngine.Events.UnityAction onClick, bool active = true)
		{
			Button button = Make.Button(parent, name, onClick, active);
			Label(button.transform, name + "Text", localizedKey);
			return button.gameObject;
		}

		/// <summary>A dropdown with its caption text, under a row holding the row's label.</summary>
		static Dropdown LabeledDropdown(Transform parent, string name, string localizedKey)
		{
			// For name "VolumeDropdown" this builds VolumeDropdownRow holding VolumeDropdownLabel
			// and the VolumeDropdown itself, whose caption is VolumeDropdownValue; callers reach
			// the row again through the dropdown's transform.parent, as FreeRoamingMenu does to
			// add backgrounds.
			GameObject row = Make.Go(name + "Row", parent, true, true);
			Label(row.transform, name + "Label", localizedKey);
			Dropdown dropdown = Make.Child<Dropdown>(row.transform, name);
			// captionText is the Text the Dropdown writes the selected option into, so the chosen
			// value shows in VolumeDropdownValue and its kin.
			dropdown.captionText = Make.Text(dropdown.transform, name + "Value");
			return dropdown;
		}

		/// <summary>
		/// Everything under PlayerProperties belongs to OnlineAuthentication: the loading group
		/// starts active, and the level, XP, name and reward groups start inactive, each with the
		/// Text it fills; the player count text, XP progress bar and sparks particles sit directly
		/// under the root.
		/// </summary>
		static GameObject PlayerProperties(Transform parent)
		{
			GameObject properties = Make.Go("PlayerProperties", parent, true, true);
			Transform t = properties.transform;
			OnlineAuthentication authentication = properties.AddComponent<OnlineAuthentication>();
			authentication.playerPropertiesLoading = Make.Go("PlayerPropertiesLoading", t, true, true);
			authentication.playerPropertiesLoadingText = Make.Text(authentication.playerPropertiesLoading.transform, "PlayerPropertiesLoadingText");
			authentication.playerLevel = Make.Go("PlayerLevel", t, false, true);
			authentication.playerLevelText = Make.Text(authentication.playerLevel.transform, "PlayerLevelText");
			authentication.playerXP = Make.Go("PlayerXP", t, false, true);
			authentication.playerXPText = Make.Text(authentication.playerXP.transform, "PlayerXPText");
			authentication.playerName = Make.Go("PlayerName", t, false, true);
			authentication.playerNameText = Make.Text(authentication.playerName.transform, "PlayerNameText");
			authentication.rewardNotification = Make.Go("RewardNotification", t, false, true);
			authentication.rewardText = Make.Text(authentication.rewardNotification.transform, "RewardText");
			authentication.onlinePlayersCountText = Make.Text(t, "OnlinePlayersCountText");
			authentication.progressbar = Make.Child<Progressbar>(t, "XPProgressbar");
			authentication.sparks = Make.Child<ParticleSystem>(t, "Sparks");
			return properties;
		}

		/// <summary>
		/// Holds a title, the general settings on SettingsUIMenu and the control bindings on
		/// SettingsControls, all built active.
		/// </summary>
		static GameObject SettingsMenu(Transform parent)
		{
			GameObject settingsMenu = Make.Go("SettingsMenu", parent, true, true);
			Label(settingsMenu.transform, "SettingsTitle", localizedKey: "UI.Menu.Settings");

			Transform general = Make.Go("GeneralSettings", settingsMenu.transform, true, true).transform;
			SettingsUIMenu settings = general.gameObject.AddComponent<SettingsUIMenu>();
			settings.volumeDropdown = LabeledDropdown(general, "VolumeDropdown", "UI.Menu.Settings.Volume");
			settings.sensitivityDropdown = LabeledDropdown(general, "SensitivityDropdown", "UI.Menu.Settings.Sensitivity");
			settings.qualityDropdown = LabeledDropdown(general, "QualityDropdown", "UI.Menu.Settings.Quality");
			settings.vibrationDropdown = LabeledDropdown(general, "VibrationDropdown", "UI.Menu.Settings.Vibration");
			settings.radioWarningsDropdown = LabeledDropdown(general, "RadioWarningsDropdown", "UI.Menu.Settings.RadioWarnings");
			settings.crosshairDropdown = LabeledDropdown(general, "CrosshairDropdown", "UI.Menu.Settings.Crosshair");
			settings.handsTransparencyDropdown = LabeledDropdown(general, "HandsTransparencyDropdown", "UI.Menu.Settings.Hands");
			// The radio directory row copies LabeledDropdown's row layout by hand because it holds
			// an InputField, whose textComponent must be set for typed text to show.
			GameObject directoryRow = Make.Go("RadioDirectoryRow", general, true, true);
			Label(directoryRow.transform, "RadioDirectoryLabel", localizedKey: "UI.Menu.Settings.RadioDirectory");
			settings.radioDirectoryInputField = Make.Child<InputField>(directoryRow.transform, "RadioDirectoryInputField");
			settings.radioDirectoryInputField.textComponent = Make.Text(settings.radioDirectoryInputField.transform, "RadioDirectoryText");
			// selectedObject points at the volume dropdown, the first row of the panel.
			settings.selectedObject = settings.volumeDropdown.gameObject;

			// The controls: one tab per category, each showing its rows of actions.
			Transform controlsPanel = Make.Go("ControlsSettings", settingsMenu.transform, true, true).transform;
			SettingsControls controls = controlsPanel.gameObject.AddComponent<SettingsControls>();
			// Tab buttons call selectCategory with 0, 1 and 2 in array order (Walk, Car, Camera),
			// the same order as the three row groups below; the lambdas capture controls, so they
			// act on this panel's SettingsControls.
			controls.categoryButtons = new[] {
				LabeledButton(controlsPanel, "WalkCategoryButton", "UI.Menu.Settings.Controls.Walk", () => controls.selectCategory(0)).GetComponent<Button>(),
				LabeledButton(controlsPanel, "CarCategoryButton", "UI.Menu.Settings.Controls.Car", () => controls.selectCategory(1)).GetComponent<Button>(),
				LabeledButton(controlsPanel, "CameraCategoryButton", "UI.Menu.Settings.Controls.Camera", () => controls.selectCategory(2)).GetComponent<Button>()
			};
			// Every row is a Label directly under the controls panel, alongside the tab buttons;
			// Walk gets four rows, Car six and Camera three.
			controls.walkRows = ControlRows(controlsPanel, "UI.Menu.Settings.Controls.Move", "UI.Menu.Settings.Controls.Interact", "UI.Menu.Settings.Controls.ToggleUI", "UI.Menu.Settings.Controls.Pause");
			controls.CarRows = ControlRows(controlsPanel, "UI.Menu.Settings.Controls.CarHorn", "UI.Menu.Settings.Controls.ToggleCarLight", "UI.Menu.Settings.Controls.ToggleSirenLight", "UI.Menu.Settings.Controls.CarTurnSignals", "UI.Menu.Settings.Controls.ShowCarCommands", "UI.Menu.Settings.Controls.ShowCarFMRadioControls");
			controls.CameraRows = ControlRows(controlsPanel, "UI.Menu.Settings.Controls.ToggleCamera", "UI.Menu.Settings.Controls.Snap", "UI.Menu.Settings.Controls.Zoom");
			return settingsMenu;
		}

		/// <summary>One row per action, named Control and the key's last part.</summary>
		static GameObject[] ControlRows(Transform parent, params string[] localizedKeys)
		{
			GameObject[] rows = new GameObject[localizedKeys.Length];
			// Each row name is "Control" plus the text after the key's last dot, so
			// "UI.Menu.Settings.Controls.Move" gives ControlMove; a key with no dot yields -1 + 1
			// = 0 and keeps the whole key, and no keys give an empty array.
			for (int i = 0; i < localizedKeys.Length; i++)
				rows[i] = Label(parent, "Control" + localizedKeys[i].Substring(localizedKeys[i].LastIndexOf('.') + 1), localizedKeys[i]).gameObject;
			return rows;
		}

		static GameObject CustomizeMenu(Transform parent)
		{
			// The preview's Start, which builds the body and the truck, cannot run before this
			// menu is first activated, since the menu starts inactive.
			GameObject customizeMenu = Make.Go("CustomizeMenu", parent, false, true);
			Label(customizeMenu.transform, "CustomizeTitle", localizedKey: "UI.Menu.Customize");

			GameObject preview = Make.Go("CharacterAndCarPreview", customizeMenu.transform);
			CharacterAndCarUpdator updator = preview.AddComponent<CharacterAndCarUpdator>();
			// Both gender prefabs come from Prefabs.CharacterBody and the updator copies one under
			// characterPosition, while the truck is created once here by Prefabs.Truck under the
			// preview.
			updator.characterMalePrefab = Prefabs.CharacterBody(PlayerBody.Gender.MALE);
			updator.characterFemalePrefab = Prefabs.CharacterBody(PlayerBody.Gender.FEMALE);
			updator.characterPosition = Make.Go("CharacterPosition", preview.transform).transform;
			updator.truckController = Prefabs.Truck(preview.transform);
			updator.paintNoPatternMaterial = Make.Blank<Material>("PaintNoPattern");
			updator.paintMilitaryPatternMaterial = Make.Blank<Material>("PaintMilitaryPattern");
			updator.paintPoliceBlackWhitePatternMaterial = Make.Blank<Material>("PaintPoliceBlackWhitePattern");
			updator.paintPoliceRedBluePatternMaterial = Make.Blank<Material>("PaintPoliceRedBluePattern");
			CustomizeRows(customizeMenu.transform, updator);
			return customizeMenu;
		}

		static GameObject ImageGallery(Transform parent)
		{
			GameObject galleryObject = Make.Go("ImageGallery", parent, false, true);
			Transform t = galleryObject.transform;
			UIWidgetsSamples.ImageGallery gallery = galleryObject.AddComponent<UIWidgetsSamples.ImageGallery>();
			Label(t, "ImageGalleryTitle", localizedKey: "UI.Menu.Gallery");

			// The tiles of the snapshots, with the order and delete-all controls.
			gallery.tileViewUICanvas = Make.Go("TileView", t, true, true);
			Transform tileView = gallery.tileViewUICanvas.transform;
			gallery.orderByDropdown = LabeledDropdown(tileView, "OrderByDropdown", "UI.Menu.ImageGallery.OrderBy");
			LabeledButton(tileView, "DeleteAllButton", "UI.Menu.ImageGallery.DeleteAll", gallery.deleteAllImageDialog);
			// ImageGalleryTiles and the gallery point at each other through imageGallery and
			// imageGalleryTiles; the single ImageTile built inside Tiles becomes DefaultItem.
			GameObject tilesObject = Make.Go("ImageGalleryTiles", tileView, true, true);
			UIWidgetsSamples.ImageGalleryTiles tiles = tilesObject.AddComponent<UIWidgetsSamples.ImageGalleryTiles>();
			tiles.imageGallery = gallery;
			tiles.Container = Make.Go("Tiles", tilesObject.transform, true, true).transform;
			UIWidgetsSamples.ImageGalleryComponentItem tile = Make.Child<UIWidgetsSamples.ImageGalleryComponentItem>(tiles.Container, "ImageTile");
			tile.Tiles = tiles;
			// The tile's own GameObject carries its Background Image, while Icon, Name and Score
			// are children.
			tile.Background = tile.gameObject.AddComponent<Image>();
			tile.Icon = Make.Image(tile.transform, "ImageTileIcon");
			tile.Name = Make.Text(tile.transform, "ImageTileName");
			tile.Score = Make.Text(tile.transform, "ImageTileScore");
			tiles.DefaultItem = tile;
			gallery.imageGalleryTiles = tiles;
			gallery.selectedObject = tilesObject;

			gallery.deleteAllDialogUICanvas = Make.Go("DeleteAllDialog", t, false, true);
			Transform deleteAll = gallery.deleteAllDialogUICanvas.transform;
			// Here the delete-all question is the label of a dropdown, unlike the plain Label of
			// the single delete dialog.
			gallery.deleteAllDropdown = LabeledDropdown(deleteAll, "DeleteAllDropdown", "UI.Menu.ImageGallery.DeleteAll.Question");
			LabeledButton(deleteAll, "DeleteAllYesButton", "UI.Menu.Yes", () => gallery.deleteAllImage(true));
			// As in the exit dialog, Yes and No call deleteAllImage with true and false, and only
			// the No button is stored, as deleteAllDialogButton.
			gallery.deleteAllDialogButton = LabeledButton(deleteAll, "DeleteAllNoButton", "UI.Menu.No", () => gallery.deleteAllImage(false));

			// One snapshot full screen, with its buttons and the delete dialog.
			gallery.fullScreenImageUICanvas = Make.Go("FullScreenImage", t, false, true);
			Transform fullScreen = gallery.fullScreenImageUICanvas.transform;
			gallery.fullScreenImage = Make.Image(fullScreen, "FullScreenImageView");
			gallery.fullScreenName = Make.Text(fullScreen, "FullScreenName");
			gallery.fullScreenScore = Make.Text(fullScreen, "FullScreenScore");
			// The close button is stored twice, as fullScreenSelectedObject and as the first of
			// the four fullScreenButtons, so both fields refer to the same GameObject.
			gallery.fullScreenSelectedObject = LabeledButton(fullScreen, "CloseFullScreenButton", "UI.Menu.Back", gallery.closeFullScreen);
			gallery.fullScreenButtons = new[] {
				gallery.fullScreenSelectedObject,
				LabeledButton(fullScreen, "SaveImageButton", "UI.Menu.ImageGallery.Save", gallery.saveImageDialog),
				LabeledButton(fullScreen, "ShareImageButton", "UI.Menu.ImageGallery.Share", gallery.shareImageDialog),
				LabeledButton(fullScreen, "DeleteImageButton", "UI.Menu.ImageGallery.Delete", gallery.deleteImageDialog)
			};

			gallery.deleteDialogUICanvas = Make.Go("DeleteDialog", t, false, true);
			Transform delete = gallery.deleteDialogUICanvas.transform;
			Label(delete, "DeleteDialogText", localizedKey: "UI.Menu.ImageGallery.Delete.Question");
			LabeledButton(delete, "DeleteYesButton", "UI.Menu.Yes", () => gallery.deleteImage(true));
			// The two answers call deleteImage with true or false; the No button is kept as
			// deleteDialogButton.
			gallery.deleteDialogButton = LabeledButton(delete, "DeleteNoButton", "UI.Menu.No", () => gallery.deleteImage(false));
			return galleryObject;
		}

		static GameObject FreeRoamingMenu(Transform parent, MainUIMenu menu)
		{
			GameObject freeRoamingObject = Make.Go("FreeRoamingMenu", parent, false, true);
			Transform t = freeRoamingObject.transform;
			// The FreeRoamingMenu component shares the panel's GameObject and keeps the MainUIMenu
			// passed in.
			FreeRoamingMenu freeRoaming = freeRoamingObject.AddComponent<FreeRoamingMenu>();
			freeRoaming.mainUIMenu = menu;
			Label(t, "FreeRoamingTitle", localizedKey: "UI.Menu.FreeRoaming");
			freeRoaming.weatherDropdown = LabeledDropdown(t, "WeatherDropdown", "UI.Menu.FreeRoaming.Weather");
			freeRoaming.timeOfDayDropdown = LabeledDropdown(t, "TimeOfDayDropdown", "UI.Menu.FreeRoaming.TimeOfDay");
			freeRoaming.startingMoneyDropdown = LabeledDropdown(t, "StartingMoneyDropdown", "UI.Menu.FreeRoaming.StartingMoney");
			// The transform.parent of a LabeledDropdown is its row, so each background Image is
			// added inside the starting money or fuel row, next to its label and dropdown.
			freeRoaming.startingMoneyBackground = Make.Image(freeRoaming.startingMoneyDropdown.transform.parent, "StartingMoneyBackground");
			freeRoaming.fuelDropdown = LabeledDropdown(t, "FuelDropdown", "UI.Menu.FreeRoaming.Fuel");
			freeRoaming.fuelbackground = Make.Image(freeRoaming.fuelDropdown.transform.parent, "FuelBackground");
			freeRoaming.gameModeDropdown = LabeledDropdown(t, "GameModeDropdown", "UI.Menu.FreeRoaming.GameMode");
			// The weather dropdown, the first row, is the panel's selectedObject; the start button
			// is not stored and only calls startGame.
			freeRoaming.selectedObject = freeRoaming.weatherDropdown.gameObject;
			LabeledButton(t, "StartFreeRoamingButton", "UI.Menu.Start", freeRoaming.startGame);
			return freeRoamingObject;
		}
	}
}
