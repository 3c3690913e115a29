// The game level ("test", MainUIMenu.gameSceneName; LoadingUI.nextScene): the GameController object with what the
// code expects beside it (PhotonView, Scores, StaticObjectPool, ChatWindow, ScoreEventWindow, Tutorial, PauseUIMenu,
// PunTeams, UploadData), the UniStorm sky, sun, terrain, crows, GPS and map cameras with the radar meshes, heatmaps,
// lightning, the photo camera, the spawner roots of each game type (player and car spawners, home, cows), the car
// respawners, the HUD canvas (clock, money, health, scores, objectives, messages, score tabs, chat, quick chat), the
// tutorial pop-up, the pause menu with its settings panel, the loading camera and the EventSystem.
using UIWidgets;
using UIWidgetsSamples;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DigitalRuby.ThunderAndLightning;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The car prefab that the car spawners spawn (by its name, from Resources).</summary>
		const string CarPrefabName = "CarTornado";

		static readonly string[] tutorialNames = { "FreeRoaming", "Photo", "Car", "Pod" };

		/// <summary>
		/// Each name becomes one TutorialValues entry whose sprite is made by Make.Blank under
		/// "Tutorial" plus the name, so "Photo" gives "TutorialPhoto". Index 0 also becomes the
		/// free-roaming tutorial's name, so reordering the array changes which tutorial free
		/// roaming uses.
		/// </summary>
		[Scene(Level)]
		static void GameLevel()
		{
			GameObject controllerObject = Make.Go("GameController");
			controllerObject.AddComponent<PhotonView>();
			GameController controller = controllerObject.AddComponent<GameController>();
			// The warning colour is an orange-yellow: full red, 80% green and no blue. The
			// critical colour is pure red.
			controller.timerWarningColor = new Color(1f, 0.8f, 0f);
			controller.timerCriticalColor = Color.red;

			// The sky, the light and the ground.
			GameObject sky = Make.Go("UniStorm");
			controller.unistorm = sky.AddComponent<UniStormWeatherSystem_C>();
			// The lightning light is a child of the UniStorm object, so it moves with that object.
			controller.unistorm.lightningLight = Make.Go("LightningLight", sky.transform).AddComponent<Light>();
			// The weather system is created disabled, so Unity does not run its Update until
			// something enables it.
			controller.unistorm.enabled = false;
			GameObject sun = Make.Go("Sun");
			// A pitch of 50° aims the directional light 50 degrees down from the horizon, and the
			// yaw of -30° turns it about the vertical axis. Only rotation affects a directional
			// light, so its position is not set.
			sun.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
			controller.sunLight = sun.AddComponent<Light>();
			controller.sunLight.type = LightType.Directional;
			sun.AddComponent<LensFlare>().flare = Make.Blank<Flare>("SunFlare");
			controller.terrain = LevelTerrainTiles();
			controller.crowFlock = Make.Go("Crows").AddComponent<FlockController>();
			controller.ambientSound = Make.Go("AmbientSound").AddComponent<AudioSource>();
			controller.ambientSound.volume = 0.5f;
			controller.ambientSound.loop = true;
			GameObject hail = Make.Go("HailSound");
			hail.AddComponent<AudioSource>().loop = true;
			// The looping AudioSource and the AudioFadeIn sit on the same object. The controller
			// keeps only the AudioFadeIn reference.
			controller.hailSound = hail.AddComponent<AudioFadeIn>();
			Radio(controller);

			// Map limits, the parents of tornadoes and their warnings, the lightning bolt and the photo camera.
			Transform limits = Make.Go("MapLimits").transform;
			controller.northLimit = Make.Go("NorthLimit", limits);
			controller.eastLimit = Make.Go("EastLimit", limits);
			controller.southLimit = Make.Go("SouthLimit", limits);
			controller.westLimit = Make.Go("WestLimit", limits);
			controller.tornadoParent = Make.Go("Tornados").transform;
			controller.tornadoWarningsParent = Make.Go("TornadoWarnings").transform;
			GameObject lightning = Make.Go("Lightning");
			controller.lightning = lightning.AddComponent<LightningBoltPrefabScript>();
			// Both ends of the bolt are children of the Lightning object, so moving that object
			// moves both ends together.
			controller.lightning.Source = Make.Go("LightningSource", lightning.transform);
			controller.lightning.Destination = Make.Go("LightningDestination", lightning.transform);
			controller.snapshotScript = Make.Go("Snapshot", null, false).AddComponent<Snapshot>();

			// The GPS: the map camera follows the player; its cameras see the roads and the radar meshes.
			GameObject mapCamera = Make.Go("MapCamera");
			// 1000 units above the origin with a 90° pitch, the map camera looks straight down.
			// The GPS cameras and radar meshes made below are its children and move with it.
			mapCamera.transform.position = new Vector3(0f, 1000f, 0f);
			mapCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			mapCamera.AddComponent<FollowObject>();
			controller.mapCamera = mapCamera;
			// Index 0 is the pixelated camera that sees every layer; index 1 renders only the
			// MinimapRoads layer.
			controller.GPSCameras = new[] { GPSCamera(mapCamera.transform, "GPSCamera", true), GPSCamera(mapCamera.transform, "MinimapRoadsCamera", false) };
			controller.RadarReflectivityMesh = Make.Go("RadarReflectivityMesh", mapCamera.transform).AddComponent<MeshRenderer>();
			controller.RadarVelocityMesh = Make.Go("RadarVelocityMesh", mapCamera.transform).AddComponent<MeshRenderer>();
			Transform heatmaps = Make.Go("Heatmaps").transform;
			// One heatmap per radar type, stored as reflectivity then velocity. Names come from
			// the enum value, giving HeatmapREFLECTIVITY and HeatmapVELOCITY.
			controller.heatmapRenders = new[] { Heatmap(heatmaps, HeatmapRender.RadarType.REFLECTIVITY), Heatmap(heatmaps, HeatmapRender.RadarType.VELOCITY) };

			// Where players, cars and cows appear, one root per game type; GameController turns on the one in use.
			GameObject cow = Make.Go("Cow");
			// One cow object is the entity prefab for all three free-roaming roots built below. A
			// change made to it here reaches every cow spawner.
			EngineLoop.MakeTemplate(cow);
			cow.AddComponent<Animal>();
			// The collider is 0.8 wide, 1.5 high and 2 long along the cow's local axes.
			cow.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1.5f, 2f);
			controller.spawnersFreeRoaming = FreeRoamingSpawners("SpawnersFreeRoaming", cow);
			controller.spawnersDebug = FreeRoamingSpawners("SpawnersDebug", cow);
			// The mission count comes from the GlobalValues prefab in Resources. If the prefab is
			// missing, Resources.Load returns null and GetComponent throws. An empty
			// missionsValues leaves spawnersMissions empty and builds no mission roots.
			MissionValues[] missions = Resources.Load<GameObject>("GlobalValues").GetComponent<GlobalValues>().missionsValues;
			controller.spawnersMissions = new GameObject[missions.Length];
			for (int i = 0; i < missions.Length; i++)
			{
				// Root names count from 1 while the array counts from 0: missions[2] gets
				// SpawnersMission3, stored in spawnersMissions[2].
				GameObject root = Make.Go("SpawnersMission" + (i + 1), null, false);
				// Each mission's layout sits 100 units further along x. For i = 2, the player
				// spawner is at (200, 0, 0) and any car spawner is 6 units further, at (206, 0,
				// 0).
				PlayerSpawnerAt(root.transform, "PlayerSpawner", 1, new Vector3(100f * i, 0f, 0f));
				// Only missions with hasCar get a car spawner; the others get a player spawner
				// alone.
				if (missions[i].hasCar)
					CarSpawnerAt(root.transform, "CarSpawner", 1, new Vector3(100f * i + 6f, 0f, 0f), false);
				controller.spawnersMissions[i] = root;
			}
			controller.spawnersOnlineVersus = OnlineVersusSpawners();
			controller.spawnersOnlineFreeRoaming = FreeRoamingSpawners("SpawnersOnlineFreeRoaming", cow);
			// This call takes the online free-roaming root, so it must come after that root is
			// built on the line above.
			OnlineFreeRoamingPlaces(controller.spawnersOnlineFreeRoaming);
			LevelTornadoes(controller);
			MissionTornadoes(controller);
			// There are two respawner roots, each holding one car respawner with isRespawner set:
			// one at (20, 0, 10) and one at (-500, 0, 300), local to their roots.
			controller.carRespawners1Root = Make.Go("CarRespawners1");
			CarSpawnerAt(controller.carRespawners1Root.transform, "CarRespawner", 1, new Vector3(20f, 0f, 10f), true);
			controller.carRespawners2Root = Make.Go("CarRespawners2");
			CarSpawnerAt(controller.carRespawners2Root.transform, "CarRespawner", 1, new Vector3(-500f, 0f, 300f), true);
			CarZones();

			// The camera and text shown until the match starts.
			controller.loadingUICamera = Make.Go("LoadingUICamera");
			controller.loadingUICamera.AddComponent<Camera>();
			// The loading canvas is a child of the loading camera object, so it belongs to that
			// camera's hierarchy.
			GameObject loadingCanvas = Make.Go("LoadingCanvas", controller.loadingUICamera.transform, true, true);
			loadingCanvas.AddComponent<Canvas>();
			controller.loadingUIText = Make.Text(loadingCanvas.transform, "LoadingUIText");

			// Every UI helper below parents its objects under this one canvas. Unity UI draws
			// later siblings over earlier ones, so the call order sets the stacking: the tutorial
			// and pause menu, made last, draw over the HUD and the messages.
			Transform canvas = Make.Go("Canvas", null, true, true).transform;
			canvas.gameObject.AddComponent<Canvas>();
			Hud(canvas, controller);
			ScoreViews(canvas, controllerObject, controller);
			OnlineParts(canvas, controller);
			Messages(canvas, controllerObject, controller);
			SnapshotCamera(canvas, controller);
			// These four menu roots get false as the third argument, unlike the HUD roots. They
			// are on the controller before LaptopMenus and HomeMenus run below.
			controller.laptopUIObject = Make.Go("Laptop", canvas, false, true);
			controller.generalStoreUIObject = Make.Go("GeneralStore", canvas, false, true);
			controller.homeMenuUIObject = Make.Go("HomeMenu", canvas, false, true);
			controller.homeRepairMenuUIObject = Make.Go("HomeRepairMenu", canvas, false, true);
			LevelTutorial(canvas, controllerObject.AddComponent<Tutorial>());
			PauseMenu(canvas, controllerObject.AddComponent<PauseUIMenu>());

			controllerObject.AddComponent<StaticObjectPool>();
			controllerObject.AddComponent<PunTeams>();
			controllerObject.AddComponent<UploadData>();
			LaptopMenus(controller);
			HomeMenus(controller);
			Houses();
			LevelMap(controller);

			// Buttons, dropdowns and input fields receive pointer and navigation events only when
			// the scene has an EventSystem.
			Make.Go("EventSystem").AddComponent<EventSystem>();
		}

		/// <summary>
		/// Makes one square orthographic camera that renders into its own texture instead of the
		/// screen. When pixelated is true, the camera keeps Unity's default culling mask and gets
		/// the Pixelation component; otherwise, it sees only the MinimapRoads layer.
		/// </summary>
		static Camera GPSCamera(Transform parent, string name, bool pixelated)
		{
			Camera camera = Make.Go(name, parent).AddComponent<Camera>();
			camera.orthographic = true;
			// Orthographic size is half the view height, so 500 covers 1000 world units. On the
			// square 256 by 256 target, that is also 1000 units wide, about 3.9 units per pixel.
			camera.orthographicSize = 500f;
			// Each call makes a new render texture with a 16-bit depth buffer, so the two GPS
			// cameras never share a target.
			camera.targetTexture = new RenderTexture(256, 256, 16);
			if (pixelated)
				camera.gameObject.AddComponent<Assets.Pixelation.Scripts.Pixelation>();
			else
				camera.cullingMask = 1 << LayerMask.NameToLayer("MinimapRoads");
			return camera;
		}

		static HeatmapRender Heatmap(Transform parent, HeatmapRender.RadarType radarType)
		{
			HeatmapRender heatmap = Make.Go("Heatmap" + radarType, parent).AddComponent<HeatmapRender>();
			heatmap.radarType = radarType;
			// Both heatmaps start disabled, so Unity runs none of their updates until they are
			// enabled.
			heatmap.enabled = false;
			return heatmap;
		}

		/// <summary>Free roaming: the start spawners (player index 1) at the player's home, the respawn point (index 0), and cows around.</summary>
		static GameObject FreeRoamingSpawners(string name, GameObject cow)
		{
			// All positions below are local to this root, so the three free-roaming layouts match,
			// relative to wherever each root sits.
			GameObject root = Make.Go(name, null, false);
			PlayerSpawnerAt(root.transform, "PlayerSpawner", 1, new Vector3(0f, 0f, 0f));
			// The respawner uses player index 0 and sits 4 units along z from the start spawner.
			// The car spawner sits 6 units along x.
			PlayerSpawnerAt(root.transform, "PlayerRespawner", 0, new Vector3(0f, 0f, 4f));
			CarSpawnerAt(root.transform, "CarSpawner", 1, new Vector3(6f, 0f, 0f), false);

			GameObject homeObject = Make.Go("Home", root.transform);
			// The home is at (-15, 0, 10) in the root. The house is its child at the home's
			// origin, so the zones below are placed in house-local space.
			homeObject.transform.localPosition = new Vector3(-15f, 0f, 10f);
			homeObject.AddComponent<PhotonView>();
			Home home = homeObject.AddComponent<Home>();
			GameObject houseObject = Make.Go("House", homeObject.transform);
			houseObject.AddComponent<AudioSource>();
			home.combinedHouse = houseObject.AddComponent<House>();
			// The house starts with nobody home and a repair price of 500.
			home.combinedHouse.peopleAtHome = false;
			home.combinedHouse.repairPrice = 500;
			HomeZoneAt(houseObject.transform, Home.HomeInteraction.Rest, new Vector3(7f, 0f, -10f));
			// The rest and repair zones are 4 units apart along z, both 7 units along x from the
			// house.
			HomeZoneAt(houseObject.transform, Home.HomeInteraction.Repair, new Vector3(7f, 0f, -6f));

			EntitySpawner cows = Make.Go("CowSpawner", root.transform).AddComponent<EntitySpawner>();
			cows.transform.localPosition = new Vector3(300f, 0f, -200f);
			cows.entityPrefabs = new[] { cow };
			// Eight cows come from the one cow template, with a spawn radius of 80 around (300, 0,
			// -200) in root space.
			cows.entityCount = 8;
			cows.spawnRadius = 80f;
			return root;
		}

		static void PlayerSpawnerAt(Transform root, string name, int playerIndex, Vector3 position)
		{
			PlayerSpawner spawner = Make.Go(name, root).AddComponent<PlayerSpawner>();
			spawner.transform.localPosition = position;
			spawner.playerIndex = playerIndex;
			spawner.team = PunTeams.Team.none;
			// Each player spawner gets the result of its own Prefabs.TornadoControllerTemplate()
			// call.
			spawner.tornadoControllerPrefab = Prefabs.TornadoControllerTemplate();
		}

		static void CarSpawnerAt(Transform root, string name, int playerIndex, Vector3 position, bool isRespawner)
		{
			CarSpawner spawner = Make.Go(name, root).AddComponent<CarSpawner>();
			spawner.transform.localPosition = position;
			spawner.playerIndex = playerIndex;
			spawner.team = PunTeams.Team.none;
			spawner.isRespawner = isRespawner;
			// Resources.Load runs once per spawner. It returns null when no CarTornado asset is in
			// a Resources folder, which leaves carPrefab null.
			spawner.carPrefab = Resources.Load<GameObject>(CarPrefabName);
		}

		/// <summary>The in-game HUD (GameController.ingameUI): clock, money, health, invincibility, tornado category, crosshair.</summary>
		static void Hud(Transform canvas, GameController controller)
		{
			GameObject hud = Make.Go("IngameUI", canvas, true, true);
			Transform t = hud.transform;
			// ingameUI is an array of one element: the whole HUD under this single object.
			controller.ingameUI = new[] { hud };
			controller.GameTimerUIObject = Make.Go("GameTimer", t, true, true);
			controller.GameTimerLabelText = Make.Text(controller.GameTimerUIObject.transform, "GameTimerLabel");
			controller.moneyUIObject = Make.Go("Money", t, true, true);
			controller.moneyLabelText = Make.Text(controller.moneyUIObject.transform, "MoneyLabel");
			controller.healthUIObject = Make.Go("Health", t, true, true);
			controller.healthLabelText = Make.Text(controller.healthUIObject.transform, "HealthLabel");
			// The invincibility and tornado-category groups get false as the third argument,
			// unlike the clock, money and health groups.
			controller.invincibleTimeUIObject = Make.Go("InvincibleTime", t, false, true);
			controller.invincibleTimeTitleText = Label(controller.invincibleTimeUIObject.transform, "InvincibleTimeTitle", "UI.Ingame.Invincible");
			controller.invincibleTimeLabelText = Make.Text(controller.invincibleTimeUIObject.transform, "InvincibleTimeLabel");
			controller.tornadoCategoryUIObject = Make.Go("TornadoCategory", t, false, true);
			controller.tornadoCategoryLabelText = Make.Text(controller.tornadoCategoryUIObject.transform, "TornadoCategoryLabel");
			controller.tornadoMaxCategoryLabelText = Make.Text(controller.tornadoCategoryUIObject.transform, "TornadoMaxCategoryLabel");
			controller.tornadoCategoryProgressBar = Make.Child<Progressbar>(controller.tornadoCategoryUIObject.transform, "TornadoCategoryProgressBar");
			controller.insideCarCrosshair = Make.Image(t, "InsideCarCrosshair").gameObject;
			// The crosshair is hidden from the start.
			controller.insideCarCrosshair.SetActive(false);
		}

		/// <summary>The score panels and tabs of Scores and GameController, and the objectives of a mission.</summary>
		static void ScoreViews(Transform canvas, GameObject controllerObject, GameController controller)
		{
			Scores scores = controllerObject.AddComponent<Scores>();
			// Each panel's selection highlight and label come back through out parameters straight
			// into the Scores fields.
			scores.redScoreUIObject = ScorePanel(canvas, "Red", out scores.redScoreSelectionUIObject, out scores.redScoreLabelText);
			scores.blueScoreUIObject = ScorePanel(canvas, "Blue", out scores.blueScoreSelectionUIObject, out scores.blueScoreLabelText);
			scores.neutralScoreUIObject = ScorePanel(canvas, "Neutral", out scores.neutralScoreSelectionUIObject, out scores.neutralScoreLabelText);
			scores.checkOffSprite = Make.Blank<Sprite>("CheckOff");
			scores.checkOnSprite = Make.Blank<Sprite>("CheckOn");

			GameObject objectives = Make.Go("IngameObjectives", canvas, true, true);
			((RectTransform)objectives.transform).sizeDelta = new Vector2(300f, 80f);
			scores.ingameObjectiveLayout = objectives;
			// Scores and GameController hold the same objectives object, so showing or hiding it
			// through either one affects both.
			controller.ingameObjectiveLayout = objectives;
			scores.ingamePrimaryObjectiveText = Make.Text(objectives.transform, "IngamePrimaryObjective");
			scores.ingamePrimaryObjectiveCheck = Make.Image(objectives.transform, "IngamePrimaryObjectiveCheck");
			scores.ingameSecondaryObjectiveText = Make.Text(objectives.transform, "IngameSecondaryObjective");
			scores.ingameSecondaryObjectiveCheck = Make.Image(objectives.transform, "IngameSecondaryObjectiveCheck");

			// The score tab of single player games (held "ShowScores").
			Image neutralTab = Make.Image(canvas, "NeutralTeamScoreTab");
			controller.neutralTeamScoreTabUIView = neutralTab.gameObject;
			Transform tab = neutralTab.transform;
			scores.neutralTabUserNameText = Make.Text(tab, "NeutralTabUserName");
			scores.neutralTabScoreText = Make.Text(tab, "NeutralTabScore");
			scores.neutralTabPhotoScoreText = Make.Text(tab, "NeutralTabPhotoScore");
			scores.neutralTabPodScoreText = Make.Text(tab, "NeutralTabPodScore");
			scores.neutralTabDeathCountText = Make.Text(tab, "NeutralTabDeathCount");
			scores.neutralTabObjectiveLayout = Make.Go("NeutralTabObjectives", tab, true, true);
			Transform tabObjectives = scores.neutralTabObjectiveLayout.transform;
			scores.neutralTabPrimaryObjectiveText = Make.Text(tabObjectives, "NeutralTabPrimaryObjective");
			scores.neutralTabPrimaryObjectiveCheck = Make.Image(tabObjectives, "NeutralTabPrimaryObjectiveCheck");
			scores.neutralTabSecondaryObjectiveText = Make.Text(tabObjectives, "NeutralTabSecondaryObjective");
			scores.neutralTabSecondaryObjectiveCheck = Make.Image(tabObjectives, "NeutralTabSecondaryObjectiveCheck");

			// The online tabs, with the team totals (their player lists are the online issue's).
			controller.blueTeamScoreTabUIView = TabImage(canvas, "BlueTeamScoreTab");
			scores.blueScoreTabText = Make.Text(controller.blueTeamScoreTabUIView.transform, "BlueScoreTabText");
			controller.redTeamScoreTabUIView = TabImage(canvas, "RedTeamScoreTab");
			scores.redScoreTabText = Make.Text(controller.redTeamScoreTabUIView.transform, "RedScoreTabText");
			// The neutral online tab gets no text here, unlike the blue and red tabs above it.
			controller.neutralOnlineTeamScoreTabUIView = TabImage(canvas, "NeutralOnlineTeamScoreTab");
		}

		/// <summary>
		/// For the team "Red", this makes RedScore with the children RedScoreSelection (hidden) and
		/// RedScoreLabel. The panel is white at 70% alpha.
		/// </summary>
		static GameObject ScorePanel(Transform canvas, string team, out GameObject selection, out Text label)
		{
			Image panel = Make.Image(canvas, team + "Score");
			panel.color = new Color(1f, 1f, 1f, 0.7f);
			selection = Make.Image(panel.transform, team + "ScoreSelection").gameObject;
			selection.SetActive(false);
			label = Make.Text(panel.transform, team + "ScoreLabel");
			return panel.gameObject;
		}

		/// <summary>
		/// The tab is tinted white at 80% alpha, a little more opaque than the score panels.
		/// </summary>
		static GameObject TabImage(Transform canvas, string name)
		{
			Image tab = Make.Image(canvas, name);
			tab.color = new Color(1f, 1f, 1f, 0.8f);
			return tab.gameObject;
		}

		/// <summary>The messages: thought, interaction, action progress, costs, money and photo score events, score events, chat and quick chat.</summary>
		static void Messages(Transform canvas, GameObject controllerObject, GameController controller)
		{
			controller.playerThoughtUIObject = Make.Go("PlayerThought", canvas, true, true);
			controller.playerThoughtLabelText = Make.Text(controller.playerThoughtUIObject.transform, "PlayerThoughtLabel");
			controller.playerInteractionUIObject = Make.Go("PlayerInteraction", canvas, true, true);
			controller.playerInteractionLabelText = Make.Text(controller.playerInteractionUIObject.transform, "PlayerInteractionLabel");
			controller.playerInteractionButton = Make.Image(controller.playerInteractionUIObject.transform, "PlayerInteractionButton").gameObject;
			controller.playerActionProgressUIObject = Make.Go("PlayerActionProgress", canvas, true, true);
			// The progress bar is kept as its Transform, not as the Image.
			controller.playerActionProgressBar = Make.Image(controller.playerActionProgressUIObject.transform, "PlayerActionProgressBar").transform;
			controller.playerActionProgressLabelText = Make.Text(controller.playerActionProgressUIObject.transform, "PlayerActionProgressLabel");
			controller.moneyCostUIObject = Make.Go("MoneyCost", canvas, true, true);
			controller.moneyCostLabelText = Make.Text(controller.moneyCostUIObject.transform, "MoneyCostLabel");
			controller.moneyEventUIView = Make.Go("MoneyEvent", canvas, true, true);
			// The money icon is created but not stored; only the change text is kept.
			Make.Image(controller.moneyEventUIView.transform, "MoneyEventIcon");
			controller.moneyChangeText = Make.Text(controller.moneyEventUIView.transform, "MoneyChange");
			controller.photoScoreUIView = Make.Go("PhotoScore", canvas, true, true);

			// Score events: up to five rows, copies of the default row.
			controller.scoreEventUIView = Make.Go("ScoreEvents", canvas, true, true);
			ScoreEventWindow scoreEvents = controllerObject.AddComponent<ScoreEventWindow>();
			ScoreEventLineComponent scoreEventRow = Make.Child<ScoreEventLineComponent>(controller.scoreEventUIView.transform, "ScoreEventRow");
			// The background image goes on the row object itself, not on a child.
			scoreEventRow.backgroundImage = scoreEventRow.gameObject.AddComponent<Image>();
			scoreEventRow.UserName = Make.Text(scoreEventRow.transform, "ScoreEventUserName");
			scoreEventRow.Message = Make.Text(scoreEventRow.transform, "ScoreEventScore");
			scoreEventRow.ScoreImage = Make.Image(scoreEventRow.transform, "ScoreEventIcon");
			scoreEventRow.cameraIcon = Make.Blank<Sprite>("CameraIcon");
			scoreEventRow.deathIcon = Make.Blank<Sprite>("DeathIcon");
			scoreEventRow.podIcon = Make.Blank<Sprite>("PodIcon");
			scoreEventRow.playerIcon = Make.Blank<Sprite>("PlayerIcon");
			scoreEventRow.carIcon = Make.Blank<Sprite>("CarIcon");
			scoreEventRow.animalIcon = Make.Blank<Sprite>("AnimalIcon");
			scoreEventRow.objectIcon = Make.Blank<Sprite>("ObjectIcon");
			scoreEvents.DefaultItem = scoreEventRow;

			// Chat: the rows of the list in a scroll view, and the input field with its placeholder.
			controller.chatUIView = Make.Go("Chat", canvas, true, true);
			ChatWindow chat = controllerObject.AddComponent<ChatWindow>();
			// The ScrollRect sits on the chat view object itself.
			chat.ScrollRect = controller.chatUIView.AddComponent<ScrollRect>();
			ChatLineComponent chatRow = Make.Child<ChatLineComponent>(controller.chatUIView.transform, "ChatRow");
			chatRow.UserName = Make.Text(chatRow.transform, "ChatUserName");
			chatRow.Message = Make.Text(chatRow.transform, "ChatMessage");
			chat.DefaultItem = chatRow;
			// The input field is a child of the canvas, not of the chat view, so deactivating
			// chatUIView leaves the field's own active state unchanged.
			InputField chatInput = Make.Child<InputField>(canvas, "ChatInputField");
			chatInput.textComponent = Make.Text(chatInput.transform, "ChatInputText");
			chatInput.placeholder = Make.Text(chatInput.transform, "ChatInputPlaceholder");
			controller.chatInputField = chatInput.gameObject;

			controller.quickChatUIObject = Make.Go("QuickChat", canvas, true, true);
			controller.quickChatTitle = Make.Text(controller.quickChatUIObject.transform, "QuickChatTitle");
			// There are five quick-chat slots, named 1 to 5 and indexed 0 to 4: quickChatTexts[0]
			// is QuickChat1, holding QuickChatText1. Only the slot objects are stored; each text
			// is reached through its slot.
			controller.quickChatTexts = new GameObject[5];
			for (int i = 0; i < controller.quickChatTexts.Length; i++)
			{
				controller.quickChatTexts[i] = Make.Go("QuickChat" + (i + 1), controller.quickChatUIObject.transform, true, true);
				Make.Text(controller.quickChatTexts[i].transform, "QuickChatText" + (i + 1));
			}
		}

		static void LevelTutorial(Transform canvas, Tutorial tutorial)
		{
			tutorial.tutorialRoot = Make.Go("Tutorial", canvas, true, true);
			Transform t = tutorial.tutorialRoot.transform;
			tutorial.title = Make.Text(t, "TutorialTitle");
			tutorial.description = Make.Text(t, "TutorialDescription");
			tutorial.image = Make.Image(t, "TutorialImage");
			// hideTutorial is bound as a delegate on this Tutorial instance, so the OK button
			// calls it on the component added to the controller object.
			tutorial.button = LabeledButton(t, "TutorialButton", "UI.Ingame.Tutorial.OK", tutorial.hideTutorial);
			// This is the same string as tutorials[0].tutorialName set in the loop below.
			tutorial.freeRoamingTutorialName = tutorialNames[0];
			tutorial.tutorials = new TutorialValues[tutorialNames.Length];
			for (int i = 0; i < tutorialNames.Length; i++)
				tutorial.tutorials[i] = new TutorialValues { tutorialName = tutorialNames[i], image = Make.Blank<Sprite>("Tutorial" + tutorialNames[i]) };
		}

		/// <summary>The pause menu (resume, settings, exit to the main menu) and its settings panel.</summary>
		static void PauseMenu(Transform canvas, PauseUIMenu pause)
		{
			// The pause root gets false as the third argument, as the other menu roots do. Its
			// three buttons each call a method on this PauseUIMenu instance.
			pause.MainMenu = Make.Go("PauseMenu", canvas, false, true);
			Transform t = pause.MainMenu.transform;
			Label(t, "PauseTitle", localizedKey: "UI.Ingame.Pause");
			LabeledButton(t, "ResumeButton", "UI.Ingame.Pause.Resume", pause.Resume);
			LabeledButton(t, "SettingsButton", "UI.Menu.Settings", pause.showSettingsMenu);
			LabeledButton(t, "ExitButton", "UI.Ingame.Pause.Exit", pause.ExitGame);

			// The settings panel is a sibling of the pause menu under the canvas, not its child,
			// so hiding one does not hide the other. The Settings and Back buttons call
			// PauseUIMenu to switch between the two.
			pause.Settings = SettingsMenu(canvas);
			LabeledButton(pause.Settings.transform, "BackButton", "UI.Menu.Back", pause.showMainMenu);
			// The panel is hidden only after its Back button has been added to it.
			pause.Settings.SetActive(false);
		}
	}
}
