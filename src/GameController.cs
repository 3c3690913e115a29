/*
 * Runs one match from scene load to game over. Awake sets up the singleton and graphics quality.
 * Start turns on the spawner group for the game type and goes either to offline single-player or
 * to Photon room setup, where the master client pushes shared state (timer, weather, wind,
 * discovered tornadoes, votes) to the other clients by RPC before teams are chosen one client at a
 * time. startGame then spawns the local player, car, tornadoes and entities, so spawners must have
 * registered through the add methods first. After that, Update runs the UI, battery, chat, clock
 * or countdown, wind and game-over logic every frame, while updateCloserTornado runs once a second
 * to drive wind, grass, weather and ambient sound from the nearest tornadoes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Pixelation.Scripts;
using UIWidgets;
using UIWidgetsSamples;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using DigitalRuby.ThunderAndLightning;
using Rewired;
using System.Linq;
using Crosstales.Radio;
using Assets.XRadarPro.Scripts;

/// <summary>
/// Photon-aware MonoBehaviour used as a scene-wide singleton through Instance. Spawners, tornadoes,
/// the local player, car and tornado controller register with it, and its photonView carries every
/// match RPC in this class.
/// </summary>
public class GameController : Photon.MonoBehaviour {
	/// <summary>
	/// Replaced in Start from GlobalValues, and on non-master clients again by updateGameValues.
	/// getPlayableSquare treats it as the distance from mapCenter to each edge, so 2048 yields a
	/// 4096-wide square before clamping.
	/// </summary>
	public int mapSquareSize = 2048;
	public Vector2 mapCenter = Vector2.zero;
	/// <summary>
	/// Seeds gameTimer in Start after the game-type switch. ONLINE_VERSUS also subtracts the
	/// remaining timer from it to measure elapsed time for the empty-team check.
	/// </summary>
	public int gameDuration = 120; //In seconds: 300 = 5 mins

	/// <summary>
	/// The four limit objects are placed once, in startGame, at the edges of getPlayableSquare
	/// through their local positions.
	/// </summary>
	public GameObject northLimit;
	public GameObject eastLimit;
	public GameObject southLimit;
	public GameObject westLimit;
	[HideInInspector] public bool isShowingUI = true;

	[HideInInspector]
	public List<Animal> cows = new List<Animal>();
	[HideInInspector]
	public List<Player> otherPlayers = new List<Player>();
	/// <summary>
	/// Live tornado list filled by addTornado. Destroyed Unity objects compare equal to null, so
	/// entries can turn null; updateTornadosList and the scans below prune them.
	/// </summary>
	private List<Tornado> tornados = new List<Tornado>();
	/// <summary>
	/// Tornado PhotonView IDs discovered per team, recorded only on the master client in the
	/// discoverTornado RPC and sent to joining clients, which rediscover only the list for their
	/// own team.
	/// </summary>
	private List<int> blueDiscoveredTornados = new List<int> ();
	private List<int> redDiscoveredTornados = new List<int> ();
	private List<int> neutralDiscoveredTornados = new List<int> ();
	/// <summary>
	/// At 1 or less, single player runs in Photon offline mode; otherwise initSinglePlayerGame just
	/// shows the loading view. initMultiplayerGame overwrites it with the room's MaxPlayers, which
	/// then gates notifyReady, the waiting text and the objective player roll.
	/// </summary>
	public int minPlayers = 1;

	/// <summary>
	/// The master client lerps windDirection toward targetWindDirection every frame in Update and
	/// sends it to the others; getWindDirectionInVector3 maps x to world x and y to world z.
	/// </summary>
	public Vector2 targetWindDirection = Vector2.zero;
	public Vector2 windDirection = Vector2.zero;
	public float windSpeed = 1.0f;
	public float minWindSpeed = 1.0f;
	public float maxWindSpeed = 2.0f;
	/// <summary>
	/// Stays at -1 until chooseNewWindDirection sets a random duration, so on a master client whose
	/// wind was never chosen, the first timer comparison in Update picks a new direction at once.
	/// </summary>
	private float changingWindTime = -1.0f;
	/// <summary>
	/// Seconds since the last wind pick; divided by changingWindTime it forms the lerp factor that
	/// moves windDirection toward the target.
	/// </summary>
	private float changingWindtimer = 0.0f;
	public float minWindChangeTime = 60.0f;
	public float maxWindChangeTime = 120.0f;
	/// <summary>
	/// World-unit radius: within it the radio reports a newly enabled tornado as near and stays
	/// silent about touchdowns; beyond it a compass direction is spoken.
	/// </summary>
	public int discoverTornadoDistance = 500;

	public Transform tornadoParent, tornadoWarningsParent;
	public GameObject mapCamera;
	public LightningBoltPrefabScript lightning;

	public GameObject photonObject;
	public Snapshot snapshotScript;

	public GameObject laptopUIObject;
	public GameObject generalStoreUIObject;
	public GameObject homeMenuUIObject;
	public GameObject homeRepairMenuUIObject;
   
	/// <summary>
	/// Spawner lists are filled by the add methods as spawners register. startGame and
	/// updateGameValues return early while playerSpawnersList is empty, so a game cannot start
	/// before the player spawners exist.
	/// </summary>
	private List<PlayerSpawner> playerSpawnersList = new List<PlayerSpawner>();
	private List<CarSpawner> carSpawnersList = new List<CarSpawner>();
	private List<TornadoSpawner> tornadoSpawners = new List<TornadoSpawner>();
	private List<EntitySpawner> entitySpawners = new List<EntitySpawner>();
	/// <summary>
	/// Indexed by GlobalValues' mission index in Start; only the mission's own spawner group is
	/// activated.
	/// </summary>
	public GameObject[] spawnersMissions;
	public GameObject spawnersFreeRoaming;
	public GameObject spawnersOnlineVersus;
	public GameObject spawnersOnlineFreeRoaming;
	public GameObject spawnersDebug;

	/// <summary>
	/// respawnCar searches the first root for respawnerIndex 1 and the second for 2; any other
	/// index spawns no car.
	/// </summary>
	public GameObject carRespawners1Root,carRespawners2Root;

	/// <summary>
	/// Both indices are 1-based once set and -1 before. The general index is unique across the room
	/// (initPlayerIndex); the team index counts only teammates (startGame). checkPlayerExistence
	/// does nothing while the general index is -1.
	/// </summary>
	private int localPlayerGeneralGameIndex = -1;
	private int localPlayerTeamGameIndex = -1;

	public RadioManager radioManager;

	public HeatmapRender[] heatmapRenders;

	/// <summary>
	/// Seconds left in timed modes. Update subtracts frame time, the master client sends it to
	/// others every 5 seconds of game time, and a negative value ends the game.
	/// </summary>
	public SafeFloat gameTimer = new SafeFloat(0.0f);
	/// <summary>
	/// Means two things: in online free roaming it is the Time.time of the last state sync; in
	/// other modes it is the gameTimer value at the last sync. -1 forces the first sync.
	/// </summary>
	private float lastGameTimerSaved = -1.0f;

	public List<AudioSource> carModifierSounds = new List<AudioSource> ();

	public AudioSource ambientSound;
	/// <summary>
	/// Captured in Awake as the baseline that updateCloserTornadoAmbientSound raises, by up to
	/// double, near a grounded tornado.
	/// </summary>
	private float ambientSoundStartPitch;
	private float ambientSoundStartVolume;
	/// <summary>
	/// When set, the next ambient update jumps straight to the target volume and pitch instead of
	/// lerping, then clears itself.
	/// </summary>
	[HideInInspector] public bool ambientSoundRefresh;

	private Player localPlayer = null;
	private TornadoController localTornadoController = null;
	private CarTornado localCar = null;

	public Light sunLight;
	/// <summary>
	/// Cached in Start so the flare can be put back after updateUnistorm or FixedUpdate removes it
	/// for non-clear weather.
	/// </summary>
	private Flare sunLensFlare;

	public ScreenSpaceCloudShadow cloudShadows;
	public UniStormWeatherSystem_C unistorm;

	/// <summary>
	/// The first GPS camera's orthographic size, read in startGame; updateGPSCameras scales it by
	/// 0.7, 1 or 1.25 depending on the GPS upgrade.
	/// </summary>
	private float GPSInitialAltitude;
	public Camera[] GPSCameras;
	public MeshRenderer RadarReflectivityMesh;
	public MeshRenderer RadarVelocityMesh;
	public HeatmapRender.RadarType radarType;
	[HideInInspector] public SimplePlayer playingRadioPlayer;
	/// <summary>
	/// Filled in startGame with every MapName in the scene; changeMapOrthographicSize refreshes
	/// them after each zoom change.
	/// </summary>
	private MapName[] mapNames;
	private PunTeams.Team localPlayerTeam;
	/// <summary>
	/// Set once by startGame and never cleared in this class. Until it is set, Update runs only the
	/// setup branch and startGame keeps retrying.
	/// </summary>
	private bool gameStarted = false;
	[HideInInspector] public bool isGameOver = false;

	/// <summary>
	/// Seconds the photo score view stays up after showPhotoScore resets photoScoreTimer.
	/// </summary>
	private float photoScoreVisibleTime = 4.0f;
	private float photoScoreTimer = 0.0f;
	private bool isChatVisible = false;
	private float chatTimer = 0.0f;
	public GameObject loadingUICamera;
	public GameObject[] ingameUI;
	public GameObject insideCarCrosshair;
	public GameObject chatUIView;
	public GameObject scoreEventUIView;
	private bool isScoreEventVisible = false;
	private float scoreEventTimer = 0.0f;
	public GameObject moneyEventUIView;
	public Text moneyChangeText;
	private bool isMoneyEventVisible = false;
	private float moneyEventTimer = 0.0f;
	/// <summary>
	/// The money popup fades over this time, because its alpha in Update is min(1, 1 - elapsed).
	/// </summary>
	private float moneyEventVisibleTime = 1.0f;
	public GameObject photoScoreUIView;

	public GameObject playerThoughtUIObject;
	public Text playerThoughtLabelText;
	public GameObject playerInteractionUIObject;
	public Text playerInteractionLabelText;
	public GameObject playerInteractionButton;
	public GameObject playerActionProgressUIObject;
	public Transform playerActionProgressBar;
	public Text playerActionProgressLabelText;
	public GameObject moneyCostUIObject;
	public Text moneyCostLabelText;

	/// <summary>
	/// Also used as the quiet period after which chatSuccesiveCount resets.
	/// </summary>
	private float chatVisibleTime = 5.0f;
	private float scoreEventVisibleTime = 5.0f;

	/// <summary>
	/// Flood control. A send is blocked when the count is above 3 when checked, and the count rises
	/// after every attempt, so four messages go through and the fifth shows a local warning. The
	/// timer resets on each allowed send, and the count clears once the timer passes
	/// chatVisibleTime or the chat view hides.
	/// </summary>
	private float chatSuccesiveTimer = 0.0f;
	private int chatSuccesiveCount = 0;
	private int maxChatSuccesiveMessages = 3;

	public GameObject blueTeamScoreTabUIView;
	public GameObject redTeamScoreTabUIView;
	public GameObject neutralTeamScoreTabUIView;
	public GameObject neutralOnlineTeamScoreTabUIView;
	public GameObject quickChatUIObject;
	public Text quickChatTitle;
	public GameObject[] quickChatTexts;
	public GameObject chatInputField;
	public float quickChatFadeTime = 2.0f;
	private ChatWindow chatWindow;
	private ScoreEventWindow scoreEventWindow;
	public PlayerScoreTabWindow blueTeamScoreTabWindow;
	public PlayerScoreTabWindow redTeamScoreTabWindow;
	public PlayerScoreTabWindow neutralOnlineTeamScoreTabWindow;
	public GameObject ingameObjectiveLayout;
	/// <summary>
	/// Chosen by selectQuickChat (panels 3 and 4 go to all players) or by toggleChat. It is sent
	/// with every chat RPC so receivers can filter team-only messages.
	/// </summary>
	private bool isChattingForAllPlayers = false;
	/// <summary>
	/// 0 means no quick chat panel is open. Otherwise it is the 1-based panel whose entries are
	/// listed, and it goes into the text key that is sent.
	/// </summary>
	private int selectedQuickChatPanel = 0;
	private float quickChatTimer = 0.0f;
	/// <summary>
	/// While true, the shared quick chat UI shows car controls: quick chat input is ignored and the
	/// auto-hide timer is paused.
	/// </summary>
	private bool showingCarControls = false;
	private int selectedCarControlsPanel = 0;

	/// <summary>
	/// A UniStorm weather index compared with GlobalValues.WEATHER_* constants. It is the base
	/// weather that tornado-driven changes fall back to.
	/// </summary>
	public int weatherIndex = 1;
	/// <summary>
	/// Start hour given to UniStorm by updateUnistorm; chosen by the master client in
	/// chooseRandomWeather and copied to the others.
	/// </summary>
	private int timeOfDay = 12;

	private StaticObjectPool staticObjectPool;

	public TornadoSiren[] townSirens;
	public AudioFadeIn hailSound;
	/// <summary>
	/// Base on-foot wind radius; updateCloserTornadoWindForce scales it by tornado category, from
	/// 150 for EF0 to the full 300 for EF5.
	/// </summary>
	private float tornadoWindDistance = 300.0f;

	/// <summary>
	/// The three nearest-tornado pairs are refreshed once a second by updateCloserTornado. A
	/// distance of -1 with a null tornado means none of that kind exists.
	/// </summary>
	[HideInInspector] public Tornado closerFakeOrRealTornado;
	[HideInInspector] public float closerFakeOrRealTornadoDistance;
	[HideInInspector] public Tornado closerRealTornado;
	[HideInInspector] public float closerRealTornadoDistance;
	[HideInInspector] public Tornado closerActiveTornado;
	[HideInInspector] public float closerActiveTornadoDistance;
	[HideInInspector] public Home home;

	public GameObject invincibleTimeUIObject;
	public Text invincibleTimeTitleText;
	public Text invincibleTimeLabelText;
	public GameObject tornadoCategoryUIObject;
	public Text tornadoCategoryLabelText;
	public Text tornadoMaxCategoryLabelText;
	public Progressbar tornadoCategoryProgressBar;
	public GameObject healthUIObject;
	public Text healthLabelText;
	public GameObject moneyUIObject;
	public Text moneyLabelText;

	/// <summary>
	/// -1 until updateGraphicQuality runs, which reads the saved preference.
	/// </summary>
	[HideInInspector] public int currentQuality = -1;
	public Terrain terrain;

	public int fuelPrice = 3;
	private Scores scores;

	private Rewired.Player rewiredPlayer;
	private bool vibrationsEnabled = true;

	public GameObject GameTimerUIObject;
	public Text GameTimerLabelText;
	public Color timerWarningColor;
	public Color timerCriticalColor;
	private float timerColorTime = 0.0f;
	private float timerSizeTime = 0.0f;
	private bool timerSizeBig = false;
	/// <summary>
	/// Counts notifyReady calls on the master client, then startTeamBalance resets it to 0 and
	/// reuses it to count notifyTeamChosen replies.
	/// </summary>
	private int PlayersReady = 0;
	private bool isMasterReady = false;
	/// <summary>
	/// Team split rule from 1 to 4, drawn by the master client and copied to the others. 1 and 2
	/// split by index half, 3 and 4 by index parity; -1 leaves chooseTeam's split unapplied.
	/// </summary>
	private int playerTeamsCreationOrder = -1;

	public FlockController crowFlock;

	public AudioClip[] enterTornadoSparksAudioClips;
	public AudioClip[] enterTornadoWoodAudioClips;
	public AudioClip[] enterTornadoMetalAudioClips;
	public AudioClip[] damageWoodStrongAudioClips;
	public AudioClip[] damageWoodWeakAudioClips;
	public AudioClip[] damageMetalStrongAudioClips;
	public AudioClip[] damageMetalWeakAudioClips;
	public AudioClip[] damageGenericStrongAudioClips;
	public AudioClip[] damageGenericWeakAudioClips;
	public AudioClip[] damageSoftStrongAudioClips;
	public AudioClip[] damageSoftWeakAudioClips;
	public AudioClip[] damageBarrelStrongAudioClips;
	public AudioClip[] damageBarrelWeakAudioClips;
	public AudioClip[] damageCarStrongAudioClips;
	public AudioClip[] damageCarWeakAudioClips;
	public GameObject enterTornadoSparksParticle;
	public GameObject enterTornadoWoodParticle;
	public GameObject enterTornadoMetalParticle;
	public GameObject enterTornadoPowerFlash;
	public GameObject[] treeBranchPrefabs;

	public Text loadingUIText;

	/// <summary>
	/// Grass wave speed and bending floors used when no tornado is near; bending is capped at 0.8
	/// even when speed reaches 1.
	/// </summary>
	private float minGrassWindSpeed = 0.4f;
	private float minGrassWindBending = 0.4f;
	private float maxGrassWindBending = 0.8f;

	/// <summary>
	/// In online free-roaming photo mode the master client resets the server once UniStorm's day
	/// counter reaches 7 at hour 2; the same numbers appear in the chat alerts.
	/// </summary>
	private int onlineFreeRoamingResetDay = 7;
	private int onlineFreeRoamingResetHour = 2;
	/// <summary>
	/// Hours skipped by the sleep vote; updateTornadoesAfterTimeLapse receives 7 * 3600 = 25200
	/// seconds.
	/// </summary>
	private int sleepTime = 7;

	/// <summary>
	/// Latch so XP is awarded once per rest hour (hour 0 or 12); it is cleared on the first frame
	/// of any other hour.
	/// </summary>
	private bool hasGainXPToday = false;
	/// <summary>
	/// Set by resetServer so the master client's per-frame reset check fires only once.
	/// </summary>
	private bool resettingServer = false;

	[HideInInspector] public VotationType currentVotationType;
	/// <summary>
	/// Time.time of the first vote in the current votation, or -1. Update calls resetVote once
	/// voteDuration seconds have passed.
	/// </summary>
	[HideInInspector] public float startedVotationTime = -1.0f;
	private int _voteDuration = 60;
	public int voteDuration {
		get { return _voteDuration; }
		set { _voteDuration = value; }
	}
	/// <summary>
	/// Keys are the voters' Player PhotonView IDs, not Photon player IDs. updateTeamScores looks
	/// them up through TeamExtensions.GetViewId to mark voters.
	/// </summary>
	[HideInInspector] public Dictionary<int, bool> votationPlayerIds = new Dictionary<int, bool>();

	/// <summary>
	/// Set by updateGraphicQuality: 0 on the two lowest levels, up to 500 on the highest.
	/// </summary>
	[HideInInspector] public float carMirrorDepth = 200.0f;

	/// <summary>
	/// Battery slot index mapped to a charge percent from 0 to 100. cameraBattery holds the
	/// installed slot and its charge; a key of -1 means no battery is in the camera.
	/// </summary>
	[HideInInspector] public Dictionary<int, int> chargingBatteries = new Dictionary<int, int>();
	[HideInInspector] public KeyValuePair<int, int> cameraBattery = new KeyValuePair<int, int>(0, 100);
	private float chargingBatteriesTimer = 0.0f;
	private float cameraBatteryTimer = 0.0f;
	private float cameraOperationTimer = 0.0f;
	/// <summary>
	/// Seconds per 1% change: charging gains 1% each second, a raised camera loses 1% every 3
	/// seconds, and a battery swap takes 3 seconds.
	/// </summary>
	private int chargingBatteriesDuration = 1;
	private int cameraBatteryDuration = 3;
	private int cameraOperationDuration = 3;
	[HideInInspector] public int cameraOperationPercent;
	[HideInInspector] public CameraInventoryOperation cameraInventoryOperation;

	/// <summary>
	/// Latch so only the first updateGameValues that arrives with the master ready and the spawners
	/// registered is applied.
	/// </summary>
	private bool gameValuesUpdated = false;
	[HideInInspector] public int blownUpGasStations;

	private float _destroyObjectTime = 0.0f;
	public float destroyObjectTime {
		get { return _destroyObjectTime; }
		set { _destroyObjectTime = value; }
	}

	private static GameController instance;
	public static GameController Instance {
		get { return instance; }
	}

	/// <summary>
	/// Duplicate controllers destroy themselves after reading their ambient values. The first one
	/// keeps Rewired player 0, applies the saved quality (-1 means read prefs), stops menu music
	/// and sets the Photon team to none.
	/// </summary>
	private void Awake() {
		AudioListener.volume = 0;
		ambientSoundStartPitch = ambientSound.pitch;
		ambientSoundStartVolume = ambientSound.volume;

		if(instance) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		rewiredPlayer = ReInput.players.GetPlayer(0);
		updateGraphicQuality(-1);
		if(FindObjectOfType<MenuMusic>() != null) {
			FindObjectOfType<MenuMusic>().StopMusic();
		}
		initTeam();
	}
	/// <summary>
	/// Passing -1 loads the saved level, which defaults to the middle of QualitySettings.names (6
	/// levels gives 3). Levels 0 to 3 have their own branches and anything higher gets the richest
	/// settings. Without a terrain the method returns after storing the vibration flag and level,
	/// before applying them to QualitySettings.
	/// </summary>
	public void updateGraphicQuality(int quality) {
		vibrationsEnabled = PlayerPrefs.GetInt("GameName.Vibration", 1) == 1;
		currentQuality = quality;
		// Later branches compare against this resolved value, so -1 does not reach the else
		// branch.
		if(currentQuality == -1) {
			currentQuality = PlayerPrefs.GetInt("GameName.QualityLevel", QualitySettings.names.Length / 2);
		}
		if(terrain == null) {
			return;
		}
		if(currentQuality == 0) {
			terrain.detailObjectDistance = 0;
			terrain.detailObjectDensity = 0;
			crowFlock._childAmount = 0;
			carMirrorDepth = 0;
			destroyObjectTime = 60;
			unistorm.fogEndDistance = 2500;
			unistorm.stormyFogDistance = 2000;
		} else if(currentQuality == 1) {
			terrain.detailObjectDistance = 200f;
			crowFlock._childAmount = 25;
			terrain.detailObjectDensity = 0.1f;
			carMirrorDepth = 0;
			destroyObjectTime = 120;
			unistorm.fogEndDistance = 2700;
			unistorm.stormyFogDistance = 2300;
		} else if(currentQuality == 2) {
			terrain.detailObjectDistance = 250;
			crowFlock._childAmount = 50;
			terrain.detailObjectDensity = 0.3f;
			carMirrorDepth = 100;
			destroyObjectTime = 180;
			unistorm.fogEndDistance = 3000;
			unistorm.stormyFogDistance = 2500;
		} else if(currentQuality == 3) {
			terrain.detailObjectDistance = 250;
			crowFlock._childAmount = 75;
			terrain.detailObjectDensity = 0.6f;
			carMirrorDepth = 250;
			destroyObjectTime = 240;
			unistorm.fogEndDistance = 3300;
			unistorm.stormyFogDistance = 2500;
		} else {
			terrain.detailObjectDistance = 250;
			crowFlock._childAmount = 100;
			terrain.detailObjectDensity = 1;
			carMirrorDepth = 500;
			destroyObjectTime = 300;
			unistorm.fogEndDistance = 3500;
			unistorm.stormyFogDistance = 2500;
			
		}
		// Applied after the scene tweaks, then UniStorm recomputes its fog from the fog distances
		// just set.
		QualitySettings.SetQualityLevel(currentQuality);
		unistorm.InitializeFogDitance();
	}
	
  	/// <summary>
  	/// Start sets up timing, spawners, UI and scoring, then branches to offline or room setup. The
  	/// Photon-side work is deferred by Invoke so it runs after other objects' Start methods.
  	/// </summary>
  	private void Start() {
 		if(FindObjectOfType<MenuMusic>() != null) {
  			FindObjectOfType<MenuMusic>().StopMusic();
  		}
		GlobalValues.Instance.resetPhotoTop3();
		// A duration from GlobalValues overrides the Inspector value before the game-type switch,
		// so free-roaming modes double the override too.
		if(GlobalValues.Instance.getGameDuration() != -1) {
			gameDuration = GlobalValues.Instance.getGameDuration();
		}
		// Only the spawner group for the current game type is activated; those spawners then
		// register through the add methods.
		switch(GlobalValues.Instance.gameType) {
			case GlobalValues.GameType.ONLINE_VERSUS:
				spawnersOnlineVersus.SetActive(true);
				break;
			case GlobalValues.GameType.ONLINE_FREE_ROAMING:
				gameDuration *= 2; //Just to avoid calling the function coroutine every frame
				unistorm.timeStopped = false; //Free roaming is always dynamic weather
				spawnersOnlineFreeRoaming.SetActive(true);
				break;
			case GlobalValues.GameType.SINGLEPLAYER_FREE_ROAMING:
				gameDuration *= 2; //Just to avoid calling the function coroutine every frame
				unistorm.timeStopped = false; //Free roaming is always dynamic weather
				spawnersFreeRoaming.SetActive(true);
				break;
			case GlobalValues.GameType.SINGLEPLAYER_MISSION:
				//Fixes a small bug that make you lose automatically when you failed your secondary objective among other things
				GlobalValues.Instance.getMissionValues().secondaryObjectiveSuccess = false;
				// The mission index must be within spawnersMissions or this throws.
				spawnersMissions[GlobalValues.Instance.getMissionsIndex()].SetActive(true);
				break;
			case GlobalValues.GameType.NONE:
				gameDuration *= 2; //Just to avoid calling the function coroutine every frame
				unistorm.timeStopped = false; //Free roaming is always dynamic weather
				spawnersDebug.SetActive(true);
				break;
		}

		scores = GetComponent<Scores>();
		staticObjectPool = GetComponent<StaticObjectPool>();
		// Seeded after the switch so the doubling applies: 120 becomes 240 in free roaming.
		gameTimer = new SafeFloat(gameDuration);

		mapSquareSize = GlobalValues.Instance.getMapSquareSize();
		mapCenter = GlobalValues.Instance.getMapCenter();
		
		snapshotScript.resetExposures();

		sunLensFlare = sunLight.GetComponent<LensFlare>().flare;
		if(string.IsNullOrEmpty(PhotonNetwork.playerName)) {
			// Random.Range with ints excludes the maximum, so guest numbers run from 1 to 98.
			PhotonNetwork.playerName = "Guest_" + UnityEngine.Random.Range(1, 99);
		}
		chatWindow = GetComponent<ChatWindow>();
		scoreEventWindow = GetComponent<ScoreEventWindow>();

		// Every popup and tab starts hidden; the timers in Update and the input handlers show them
		// later.
		chatInputField.SetActive(false);
		quickChatUIObject.SetActive(false);
		chatUIView.SetActive(false);
		scoreEventUIView.SetActive(false);
		photoScoreUIView.SetActive(false);
		playerInteractionUIObject.SetActive(false);
		playerActionProgressUIObject.SetActive(false);
		moneyCostUIObject.SetActive(false);
		moneyEventUIView.SetActive(false);
		playerThoughtUIObject.SetActive(false);
		blueTeamScoreTabUIView.SetActive(false);
		redTeamScoreTabUIView.SetActive(false);
		neutralOnlineTeamScoreTabUIView.SetActive(false);
		ingameObjectiveLayout.SetActive(false);
		
		//Setting alpha to correct value: Unity has a bug setting it to max sometime for some reason
		Color blueTeamColor = GlobalValues.Instance.blueTeamColor;
		blueTeamColor.a = blueTeamScoreTabUIView.GetComponent<Image>().color.a;
		blueTeamScoreTabUIView.GetComponent<Image>().color = blueTeamColor;
		Color redTeamColor = GlobalValues.Instance.redTeamColor;
		redTeamColor.a = redTeamScoreTabUIView.GetComponent<Image>().color.a;
		redTeamScoreTabUIView.GetComponent<Image>().color = redTeamColor;
		Color neutralOnlineTeamColor = GlobalValues.Instance.neutralTeamColor;
		neutralOnlineTeamColor.a = neutralOnlineTeamScoreTabUIView.GetComponent<Image>().color.a;
		neutralOnlineTeamScoreTabUIView.GetComponent<Image>().color = neutralOnlineTeamColor;

		neutralTeamScoreTabUIView.SetActive(false);

		// The in-game HUD stays hidden until startGame turns it on.
		toggleGameUI(false);

		if(GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_VERSUS ||
			GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING)
		{
			// Both coroutines run only in online modes; updatePing also stops if the game type
			// changes.
			StartCoroutine(updateTeamScoreTab());
			StartCoroutine(updatePing());
		}
		ScoreExtensions.reset(PhotonNetwork.player);
		// Not being connected or not being in a room means single player; otherwise this client
		// joined a room before the scene loaded.
		if (!PhotonNetwork.connected || !PhotonNetwork.inRoom) {
			initSinglePlayerGame();
		} else {
			initMultiplayerGame();
		}
	}

	/// <summary>
	/// With more than one required player, single player cannot start and the loading camera stays
	/// up. Otherwise offline mode is turned on and the offline room is created after 0.1 seconds.
	/// </summary>
	private void initSinglePlayerGame() {
		if(minPlayers <= 1) {
			PhotonNetwork.offlineMode = true;
			Invoke("createSinglePlayerRoom", 0.1f);
		} else {
			loadingUICamera.SetActive(true);
		}
	}

	/// <summary>
	/// In offline mode the created room makes this client the master, so initMasterClient runs here
	/// directly instead of through initMultiplayerValues.
	/// </summary>
	private void createSinglePlayerRoom() {
		PhotonNetwork.CreateRoom("offline");
		initMasterClient();
	}

	/// <summary>
	/// Required players become the room size. Values are pulled after half a second and only if
	/// still in a room.
	/// </summary>
	private void initMultiplayerGame() {
		Debug.Log("initMultiplayerGame: " + gameObject.name);
		minPlayers = PhotonNetwork.room.MaxPlayers;
		
        if(PhotonNetwork.inRoom) {
            Invoke("initMultiplayerValues", 0.5f);
        }
	}

	/// <summary>
	/// The master client creates the shared state; any other client asks the master for it, and the
	/// reply arrives through updateGameValues.
	/// </summary>
	private void initMultiplayerValues() {
		Debug.Log("initMultiplayerValues");
		if(PhotonNetwork.isMasterClient) {
			initMasterClient();
		} else {
			photonView.RPC("retrieveGameValues", PhotonTargets.MasterClient);
		}
	}

	/// <summary>
	/// Finds the lowest 1-based index not held by another player. Players are sorted by index, and
	/// self and unassigned players (index 0) are skipped. The candidate stops at the first gap and
	/// otherwise moves up by one. With others on 1, 2 and 4, the candidate goes 1 to 2 to 3, then
	/// stops at 3 because 3 is less than 4.
	/// </summary>
	private void initPlayerIndex() {
		localPlayerGeneralGameIndex = 1;
		// Offline there are no other players, so the index stays 1.
		if(!PhotonNetwork.offlineMode) {
			PhotonPlayer[] playerList = getIndexOrderedPlayersList();
			for (int i = 0; i < playerList.Length; i++) {
				if(playerList[i] == PhotonNetwork.player || TeamExtensions.GetGameIndex(playerList[i]) == 0) {
					continue;
				}
				if(localPlayerGeneralGameIndex < TeamExtensions.GetGameIndex(playerList[i])) {
					break;
				}
				localPlayerGeneralGameIndex++;
			}
		}
		TeamExtensions.SetGameIndex(PhotonNetwork.player, localPlayerGeneralGameIndex);
		Debug.Log("PhotonNetwork.player.ID: " + PhotonNetwork.player.ID);
		Debug.Log("initPlayerIndex: " + localPlayerGeneralGameIndex);
	}

	/// <summary>
	/// Runs on the master client only. It picks a new objective player, weather, wind and team
	/// order, marks itself ready, and broadcasts the state. Free roaming starts at once; versus
	/// counts the master as ready through notifyReady.
	/// </summary>
	private void initMasterClient() {
		Debug.Log ("initMasterClient");
		int objectivePlayer = GlobalValues.Instance.selectedObjectivePlayer;
		// Up to three random draws from 1 to minPlayers try to differ from the previous objective
		// player. If the last draw still matches, 1 is tried, then minPlayers. With one player
		// every step gives 1, so it stays 1.
		for(int i = 0; GlobalValues.Instance.selectedObjectivePlayer == objectivePlayer && i < 3; i++) {
			objectivePlayer = UnityEngine.Random.Range(1, minPlayers + 1);
		}
		if(GlobalValues.Instance.selectedObjectivePlayer == objectivePlayer) {
			objectivePlayer = 1;
		}
		if(GlobalValues.Instance.selectedObjectivePlayer == objectivePlayer) {
			objectivePlayer = minPlayers;
		}
		GlobalValues.Instance.selectedObjectivePlayer = objectivePlayer;
		chooseRandomWeather();
		// A wind direction already received or set is kept; only a zero vector triggers a fresh
		// pick.
		if(windDirection == Vector2.zero) {
			chooseNewWindDirection(false);
		}
		playerTeamsCreationOrder = UnityEngine.Random.Range(1, 5);
		isMasterReady = true;
		// The argument order must match updateGameValues' parameters exactly; retrieveGameValues
		// sends the same list, so any change must be made in all three places. Others excludes the
		// sender.
		photonView.RPC("updateGameValues", PhotonTargets.Others, isMasterReady, gameTimer.GetValue(), weatherIndex, timeOfDay, windDirection, windSpeed, gameStarted, redDiscoveredTornados.ToArray(), blueDiscoveredTornados.ToArray(), neutralDiscoveredTornados.ToArray(), GlobalValues.Instance.getGameMode(), GlobalValues.Instance.selectedObjectivePlayer, mapCenter, mapSquareSize, scores.disconnectedBlueScore, scores.disconnectedRedScore, currentVotationType, startedVotationTime, votationPlayerIds, playerTeamsCreationOrder);
		if(GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING) {
			chooseTeam();
			startGame();
		} else if(GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_VERSUS) {
			photonView.RPC("notifyReady", PhotonTargets.MasterClient);
		}
	}

	[PunRPC]
	private void retrieveGameValues() {
		Debug.Log("retrieveGameValues");
		photonView.RPC("updateGameValues", PhotonTargets.Others, isMasterReady, gameTimer.GetValue(), weatherIndex, timeOfDay, windDirection, windSpeed, gameStarted, redDiscoveredTornados.ToArray(), blueDiscoveredTornados.ToArray(), neutralDiscoveredTornados.ToArray(), GlobalValues.Instance.getGameMode(), GlobalValues.Instance.selectedObjectivePlayer, mapCenter, mapSquareSize, scores.disconnectedBlueScore, scores.disconnectedRedScore, currentVotationType, startedVotationTime, votationPlayerIds, playerTeamsCreationOrder);
	}

	[PunRPC]
	private void updateGameValues(bool isMasterReady, float time, int weatherIndex, int timeOfDay, Vector2 windDirection, float windSpeed, bool isGameStarted, int[] redDiscoveredTornadosArray, int[] blueDiscoveredTornadosArray, int[] neutralDiscoveredTornadosArray, GlobalValues.GameMode gameMode, int objectivePlayer, Vector2 mapCenter, int mapSquareSize, int disconnectedBlueScore, int disconnectedRedScore, VotationType currentVotationType, float startedVotationTime, Dictionary<int, bool> votationPlayerIds, int playerTeamsCreationOrder) {
		Debug.Log("updateGameValues; isMasterReady: " + isMasterReady + "; gameValuesUpdated: " + gameValuesUpdated);
		// Stored before the guard so a not-ready message still records the master's readiness.
		this.isMasterReady = isMasterReady;
		if(!isMasterReady || gameValuesUpdated || playerSpawnersList == null || playerSpawnersList.Count == 0) {
			return;
		}
		gameValuesUpdated = true;
		GlobalValues.Instance.gameMode = gameMode;

		gameTimer = new SafeFloat(time);
		this.weatherIndex = weatherIndex;
		this.windDirection = windDirection;
		this.windSpeed = windSpeed;

		this.mapCenter = mapCenter;
		this.mapSquareSize = mapSquareSize;

		this.timeOfDay = timeOfDay;

		this.currentVotationType = currentVotationType;
		this.startedVotationTime = startedVotationTime;
		this.votationPlayerIds = votationPlayerIds;

		this.playerTeamsCreationOrder = playerTeamsCreationOrder;

		GlobalValues.Instance.selectedObjectivePlayer = objectivePlayer;

		// UniStorm takes the copied weather and hour immediately, before any tornadoes are
		// rediscovered.
		updateUnistorm();

		int[] tornadoesArray;
		if(TeamExtensions.GetTeam(PhotonNetwork.player) == PunTeams.Team.red) {
			tornadoesArray = redDiscoveredTornadosArray;
		} else if(TeamExtensions.GetTeam(PhotonNetwork.player) == PunTeams.Team.blue) {
			tornadoesArray = blueDiscoveredTornadosArray;
		} else {
			tornadoesArray = neutralDiscoveredTornadosArray;
		}
		foreach(int tornadoId in tornadoesArray) {
			if(PhotonView.Find(tornadoId) != null) {
				PhotonView.Find(tornadoId).GetComponent<Tornado>().discover();
			}
		}

		scores.disconnectedBlueScore = disconnectedBlueScore;
		scores.disconnectedRedScore = disconnectedRedScore;
		
		if(GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_VERSUS) {
			photonView.RPC("notifyReady", PhotonTargets.MasterClient);
		}
		if(isGameStarted) {
			chooseTeam();
			startGame();
		}
	}

	private void initTeam() {
		localPlayerTeam = PunTeams.Team.none;
		TeamExtensions.SetTeam(PhotonNetwork.player, localPlayerTeam);
	}

	/// <summary>
	/// Assigns the general index first; teams depend on it. Non-versus games use team none. In
	/// tornado-controller versus, the objective player is red and everyone else blue. Otherwise
	/// split rules 1 and 2 put the lower half of indices on one side: with 4 players and order 1,
	/// indices 1 and 2 go blue and 3 and 4 go red. Rules 3 and 4 split by parity: with order 3,
	/// even indices go blue.
	/// </summary>
	private void chooseTeam() {
		initPlayerIndex();
		if(GlobalValues.Instance.gameType != GlobalValues.GameType.ONLINE_VERSUS) {
			localPlayerTeam = PunTeams.Team.none;
			TeamExtensions.SetTeam(PhotonNetwork.player, localPlayerTeam);
			return;
		}
		// Refreshes PunTeams' per-team lists from player properties.
		GetComponent<PunTeams>().UpdateTeams();
		List<PhotonPlayer> blueTeam = PunTeams.PlayersPerTeam[PunTeams.Team.blue];
		List<PhotonPlayer> redTeam = PunTeams.PlayersPerTeam[PunTeams.Team.red];
		if(GlobalValues.Instance.getGameMode() == GlobalValues.GameMode.TORNADO_CONTROLLER) {
			if(GlobalValues.Instance.selectedObjectivePlayer == localPlayerGeneralGameIndex) {
				localPlayerTeam = PunTeams.Team.red;
			} else {
				localPlayerTeam = PunTeams.Team.blue;
			}
		} else if(playerTeamsCreationOrder > 0) {
			if(playerTeamsCreationOrder == 1 || playerTeamsCreationOrder == 2) {
				// Half is computed as a float, so with 5 players indices 1 and 2 fall at or below
				// 2.5 and 3 to 5 fall above.
				if(localPlayerGeneralGameIndex <= PhotonNetwork.playerList.Length * 0.5f) {
					localPlayerTeam = playerTeamsCreationOrder == 1 ? PunTeams.Team.blue : PunTeams.Team.red;
				} else {
					localPlayerTeam = playerTeamsCreationOrder == 1 ? PunTeams.Team.red : PunTeams.Team.blue;
				}
			} else {
				if(localPlayerGeneralGameIndex % 2 == 0) {
					localPlayerTeam = playerTeamsCreationOrder == 3 ? PunTeams.Team.blue : PunTeams.Team.red;
				} else {
					localPlayerTeam = playerTeamsCreationOrder == 3 ? PunTeams.Team.red : PunTeams.Team.blue;
				}
			}
		}
		TeamExtensions.SetTeam(PhotonNetwork.player, localPlayerTeam);
		Debug.Log("Changing to " + localPlayerTeam + " team");
	}

	[PunRPC]
	private void notifyReady() {
		PlayersReady++;
		Debug.Log("notifyReady: " + PlayersReady + "; minPlayers: " + minPlayers);
		if(PlayersReady >= minPlayers || GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING) {
			if(PhotonNetwork.isMasterClient) {
				startTeamBalance();
			}
		}
	}

	/// <summary>
	/// Team choice is serialized: the counter is reused as a position in the ordered player list,
	/// and only the first player is asked now. Each later player chooses after the previous one
	/// confirms, so initPlayerIndex sees the indices already taken.
	/// </summary>
	private void startTeamBalance() {
		PlayersReady = 0;
		photonView.RPC("chooseTeamRPC", getOrderedPlayersList()[PlayersReady]);
	}

	[PunRPC]
	private void notifyTeamChosen() {
		PlayersReady++;
		Debug.Log("notifyTeamChosen: " + PlayersReady + "; blue: " + PunTeams.PlayersPerTeam[PunTeams.Team.blue].Count + "; red: " + PunTeams.PlayersPerTeam[PunTeams.Team.red].Count + "; none: " + PunTeams.PlayersPerTeam[PunTeams.Team.none].Count);
		if(PlayersReady >= PhotonNetwork.playerList.Length) {
            photonView.RPC("startGame", PhotonTargets.All);
		} else {
			photonView.RPC("chooseTeamRPC", getOrderedPlayersList()[PlayersReady]);
		}
	}

	[PunRPC]
	private void chooseTeamRPC() {
		chooseTeam();
		photonView.RPC("notifyTeamChosen", PhotonTargets.MasterClient);
	}

	[PunRPC]
	private void startGame() {
		if(gameStarted || playerSpawnersList == null || playerSpawnersList.Count == 0) {
			return;
		}
		gameStarted = true;

		Debug.Log("startGame!");
		GlobalValues.Instance.gameState = GlobalValues.GameState.START;

		updateMapLimitsPosition();
		toggleGameUI(true);
		ScoreExtensions.reset(PhotonNetwork.player);

		// Must be read before updateGPSCameras, which scales the zoom from it.
		GPSInitialAltitude = GPSCameras[0].orthographicSize;

		GlobalValues.Instance.currentMoney = new SafeFloat(GlobalValues.Instance.initialMoney());
		GlobalValues.Instance.currentGPSUpgrade = 0;
		GlobalValues.Instance.currentProbeUpgrade = 0;
		GlobalValues.Instance.currentWindCompassUpgrade = 0;
		GlobalValues.Instance.currentPortableGasUpgrade = 0;
		// Replacement tire upgrade starts at 1 while every other upgrade starts at 0; respawnCar
		// resets to the same values.
		GlobalValues.Instance.currentReplacementTireUpgrade = 1;
		GlobalValues.Instance.currentBandwithUpgrade = 0;
		GlobalValues.Instance.currentBatteryUpgrade = 0;

		mapNames = FindObjectsOfType<MapName>();
		updateGPSCameras();
		updateBatteries();

		// Outside versus the team index equals the general index. In versus it is 1 plus the
		// number of teammates that appear before this client in the ordered list. With A blue, B
		// red and this client blue third, the client gets index 2.
		if(GlobalValues.Instance.gameType != GlobalValues.GameType.ONLINE_VERSUS) {
			localPlayerTeamGameIndex = localPlayerGeneralGameIndex;
		} else {
			Debug.Log("My team: " + TeamExtensions.GetTeam(PhotonNetwork.player));
			Debug.Log("ordered list players count: " + getOrderedPlayersList().Length);
			int teamIndex = 0;
			for(int i = 0; i < getOrderedPlayersList().Length; i++) {
				Debug.Log("Checking player: " + getOrderedPlayersList()[i].NickName);
				if(getOrderedPlayersList()[i] == PhotonNetwork.player) {
					Debug.Log("It's Me! - index: " + teamIndex);
					localPlayerTeamGameIndex = teamIndex+1;
				} else if(TeamExtensions.GetTeam(getOrderedPlayersList()[i]) == TeamExtensions.GetTeam(PhotonNetwork.player)) {
					Debug.Log("It's NOT me - index: " + teamIndex);
					teamIndex++;
				} else {
					Debug.Log("Player checked team: " + TeamExtensions.GetTeam(getOrderedPlayersList()[i]));
				}
			}
		}
		Debug.Log ("initPlayerTeamIndex: " + localPlayerTeamGameIndex);

		// In tornado-controller mode the objective player spawns as the tornado master and gets no
		// car.
		bool isMasterTornado = GlobalValues.Instance.getGameMode() == GlobalValues.GameMode.TORNADO_CONTROLLER && localPlayerGeneralGameIndex == GlobalValues.Instance.selectedObjectivePlayer;
		// The first spawner whose index and team both match is used; outside versus the team is
		// none.
		foreach(PlayerSpawner spawner in playerSpawnersList) {
			if(spawner.playerIndex == localPlayerTeamGameIndex && spawner.team == TeamExtensions.GetTeam(PhotonNetwork.player)) {
				spawner.spawnPlayer(isMasterTornado);
				break;
			}
		}

		if(!isMasterTornado) {
			foreach(CarSpawner spawner in carSpawnersList) {
				if(spawner.playerIndex == localPlayerTeamGameIndex && spawner.team == TeamExtensions.GetTeam(PhotonNetwork.player)) {
					spawner.spawnCar();
					break;
				}
			}
		}

		foreach(TornadoSpawner spawner in tornadoSpawners) {
			spawner.spawnTornados();
		}
		foreach(EntitySpawner spawner in entitySpawners) {
			spawner.spawnEntities();
		}
		loadingUICamera.SetActive(false);

		scores.startGame();

		foreach (HeatmapRender heatmap in heatmapRenders)
		{
			heatmap.startHeatmap();
		}
		Fader.UnFade(Color.black, 3.0f);
		// From here the master's scene loads (GameOver, Loading) are followed by the other
		// clients.
		PhotonNetwork.automaticallySyncScene = true;

		Invoke("checkTutorial", 2.0f);
		// The nearest-tornado scan starts after 1 second and repeats every second, not every
		// frame.
		InvokeRepeating("updateCloserTornado", 1.0f, 1.0f);
		
		if(GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_FREE_ROAMING ||
			GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING)
		{
	  		// The first dynamic weather change comes after 120 to 359 whole seconds;
	  		// updateDynamicWeather then reschedules itself.
	  		Invoke("updateDynamicWeather", UnityEngine.Random.Range(120, 360));
		}
	}

	/// <summary>
	/// An explicit weather from GlobalValues wins, otherwise clear. An unset time of day is drawn
	/// from 0 to 10: 9 and up is night (10%), 6.5 to 9 evening (25%), 4 to 6.5 morning (25%), and
	/// below 4 afternoon (40%).
	/// </summary>
	private void chooseRandomWeather() {
		if(GlobalValues.Instance.getWeather() != GlobalValues.Weather.EMPTY) {
			weatherIndex = GlobalValues.Instance.getUnistormWeatherIndex();
		} else {
			weatherIndex = GlobalValues.WEATHER_CLEAR;
		}
		if(GlobalValues.Instance.getTimeOfDay() != GlobalValues.TimeOfDay.EMPTY) {
			timeOfDay = GlobalValues.getTimeOfDayHour(GlobalValues.Instance.getTimeOfDay());
		} else {
			GlobalValues.TimeOfDay randomTimeOfDay = GlobalValues.TimeOfDay.AFTERNOON;
			float timeOfDayRandom = UnityEngine.Random.Range(0.0f, 10.0f);
			Debug.Log("timeOfDayRandom: " + timeOfDayRandom);
			if(timeOfDayRandom >= 9.0f) {
				randomTimeOfDay = GlobalValues.TimeOfDay.NIGHT;
			} else if(timeOfDayRandom >= 6.5f) {
				randomTimeOfDay = GlobalValues.TimeOfDay.EVENING;
			} else if(timeOfDayRandom >= 4.0f) {
				randomTimeOfDay = GlobalValues.TimeOfDay.MORNING;
			} else {
				randomTimeOfDay = GlobalValues.TimeOfDay.AFTERNOON;
			}
			timeOfDay = GlobalValues.getTimeOfDayHour(randomTimeOfDay);
		}
		updateUnistorm();
	}

	private void updateTornadosList() {
		// Walks backwards so RemoveAt does not shift elements that are still to be checked.
		for(int i = tornados.Count-1; i >= 0; i--) {
			if(tornados[i] == null) {
				tornados.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Drains the installed battery, floored at 0, and keeps its slot key.
	/// </summary>
	public void reduceCameraBattery(int batteryAmount) {
		cameraBattery = new KeyValuePair<int, int>(cameraBattery.Key, Mathf.Max(0, cameraBattery.Value - batteryAmount));
	}

	/// <summary>
	/// Restarts the 3-second operation timer that Update uses to pause charging and draining.
	/// Installing moves slot index's charge into the camera and removes the slot, so index must
	/// exist in chargingBatteries or the lookup throws. Removing puts the camera's slot back among
	/// the charging batteries, where Add throws if that key is already present, and marks the
	/// camera empty.
	/// </summary>
	public void startCameraOperation(CameraInventoryOperation operation, int index) {
		cameraOperationTimer = 0;
		cameraOperationPercent = 0;
		cameraInventoryOperation = operation;
		switch(cameraInventoryOperation) {
			case CameraInventoryOperation.INSTALLING_BATTERY:
				cameraBattery = new KeyValuePair<int, int>(index, Instance.chargingBatteries[index]);
				chargingBatteries.Remove(index);
				break;
			case CameraInventoryOperation.REMOVING_BATTERY:
				chargingBatteries.Add(Instance.cameraBattery.Key, Instance.cameraBattery.Value);
				cameraBattery = new KeyValuePair<int, int>(-1, 0);
				break;
		}
	}

	private void Update() {
		// A votation expires voteDuration seconds after its first vote, whether or not it passed.
		if(currentVotationType != VotationType.NONE && Time.time - startedVotationTime > voteDuration) {
			resetVote();
		}
		// Missions keep a fixed full battery (see updateBatteries), so battery timing is skipped
		// there.
		if(GlobalValues.Instance.gameType != GlobalValues.GameType.SINGLEPLAYER_MISSION) {
			if(cameraInventoryOperation == CameraInventoryOperation.NONE) {
				if(chargingBatteries.Count > 0) {
					chargingBatteriesTimer += Time.deltaTime;
					if(chargingBatteriesTimer > chargingBatteriesDuration) {
						chargingBatteriesTimer = 0;
						// Keys are copied because changing dictionary values while enumerating
						// Keys throws. Each battery gains 1% about every second up to 100, so one
						// at 40% reaches 100% after a little over 60 seconds.
						List<int> keysList = new List<int>(chargingBatteries.Keys);
						foreach(int key in keysList) {
							chargingBatteries[key] = Mathf.Min(100, chargingBatteries[key] + 1);
						}
					}
				}
				// Drain happens only while a battery is installed and the camera is raised.
				if(cameraBattery.Key != -1 && snapshotScript.isCameraUp()) {
					cameraBatteryTimer += Time.deltaTime;
					if(cameraBatteryTimer > cameraBatteryDuration) {
						cameraBatteryTimer = 0;
						cameraBattery = new KeyValuePair<int, int>(cameraBattery.Key, Mathf.Max(0, cameraBattery.Value - 1));
					}
				}
			} else {
				cameraOperationTimer += Time.deltaTime;
				// Progress percent for the UI: 1.5 seconds into a 3-second swap gives 50. The
				// operation ends once more than 3 seconds have passed.
				cameraOperationPercent = (int)((cameraOperationTimer / cameraOperationDuration) * 100.0f);
				if(cameraOperationTimer > cameraOperationDuration) {
					cameraInventoryOperation = CameraInventoryOperation.NONE;
				}
			}
		}
		if(isChatVisible) {
			chatTimer += Time.deltaTime;
			if(chatTimer > chatVisibleTime) {
				isChatVisible = false;
				chatUIView.SetActive(false);
				chatTimer = 0.0f;
				chatSuccesiveCount = 0;
			}
		}
		if(chatSuccesiveCount > 0) {
			chatSuccesiveTimer += Time.deltaTime;
			if(chatSuccesiveTimer > chatVisibleTime) {
				chatSuccesiveCount = 0;
			}
		}
		// Quick chat closes itself after quickChatFadeTime, but car control panels stay open until
		// hideCarControls.
		if(quickChatUIObject.GetActive() && !showingCarControls) {
			quickChatTimer += Time.deltaTime;
			if(quickChatTimer > quickChatFadeTime) {
				quickChatUIObject.SetActive(false);
				quickChatTimer = 0.0f;
				selectedQuickChatPanel = 0;
			}
		}
		// Score tab and chat input are handled even before the game starts; quick chat needs
		// gameplay input to be allowed.
		InputScoresTab();
		InputChat();
		if(allowPlayerInput()) {
			InputQuickChat();
		}

		//Multiplayer game setup
		if(!gameStarted) {
			if(GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_VERSUS) {
				// Pausing is possible only while the room is short of players; once it is full the
				// client just waits for the ready handshake.
				if(PhotonNetwork.playerList.Length >= minPlayers) {
					loadingUIText.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.WaitForPlayersReady"), PhotonNetwork.playerList.Length, minPlayers);
				} else {
					InputPause();
					loadingUIText.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.WaitForPlayers"), PhotonNetwork.playerList.Length, minPlayers);
				}
				loadingUICamera.SetActive(true);
			} else if(PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient) {
				chooseTeam();
				photonView.RPC("startGame", PhotonTargets.All);
			}
		} else if(!isGameOver) {
			InputPause();
			InputLapTop();
			checkPlayerExistence();
			if(GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_FREE_ROAMING ||
				GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING ||
				GlobalValues.Instance.gameType == GlobalValues.GameType.NONE)
			{
				// Untimed modes show UniStorm's clock instead of a countdown. GlobalValues' time
				// of day follows UniStorm's hour, checked from night down to morning; hours before
				// morning keep the previous value.
				updateTimeOfDay(GameTimerLabelText, unistorm);
				GameTimerLabelText.color = Color.white;
				
				if(unistorm.hourCounter >= GlobalValues.getTimeOfDayHour(GlobalValues.TimeOfDay.NIGHT)) {
					GlobalValues.Instance.timeOfDay = GlobalValues.TimeOfDay.NIGHT;
				} else if(unistorm.hourCounter >= GlobalValues.getTimeOfDayHour(GlobalValues.TimeOfDay.EVENING)) {
					GlobalValues.Instance.timeOfDay = GlobalValues.TimeOfDay.EVENING;
				} else if(unistorm.hourCounter >= GlobalValues.getTimeOfDayHour(GlobalValues.TimeOfDay.AFTERNOON)) {
					GlobalValues.Instance.timeOfDay = GlobalValues.TimeOfDay.AFTERNOON;
				} else if(unistorm.hourCounter >= GlobalValues.getTimeOfDayHour(GlobalValues.TimeOfDay.MORNING)) {
					GlobalValues.Instance.timeOfDay = GlobalValues.TimeOfDay.MORNING;
				}
			} else {
				// Countdown display: 75.4 seconds shows 01:15 and 42.7 shows 00:42. In the last
				// minute the color lerps from white to the warning color over 5 seconds,
				// restarting at 59 and at 30 seconds, then from warning to critical. The label
				// pulses in size once per second, to 1.1, then 1.2 at 30 seconds and 1.3 at 10.
				gameTimer -= new SafeFloat(Time.deltaTime);
				int minutes = (int)(gameTimer.GetValue() / 60.0f);
				int seconds = (int)(gameTimer.GetValue() - (minutes*60));
				GameTimerLabelText.text = minutes.ToString("D2") + ":" + seconds.ToString("D2");
				if(minutes < 1) {
					// The whole second showing 59 keeps resetting the color timer, so the fade
					// starts once 58 is shown; 30 does the same for the critical fade.
					if(seconds == 59) {
						timerColorTime = 0;
					}
					Vector3 scaleSize = new Vector3(1.1f, 1.1f, 1.1f);
					if(seconds <= 30) {
						if(seconds == 30) {
							timerColorTime = 0;
						}
						GameTimerLabelText.color = Color.Lerp(timerWarningColor, timerCriticalColor, timerColorTime);
						if(seconds <= 10) {
							scaleSize = new Vector3(1.3f, 1.3f, 1.3f);
						} else {
							scaleSize = new Vector3(1.2f, 1.2f, 1.2f);
						}
					} else {
						GameTimerLabelText.color = Color.Lerp(Color.white, timerWarningColor, timerColorTime);
						scaleSize = new Vector3(1.1f, 1.1f, 1.1f);
					}
					if(timerSizeBig) {
						GameTimerLabelText.transform.localScale = Vector3.Lerp(scaleSize, new Vector3(1.0f, 1.0f, 1.0f), timerSizeTime);
					} else {
						GameTimerLabelText.transform.localScale = Vector3.Lerp(new Vector3(1.0f, 1.0f, 1.0f), scaleSize, timerSizeTime);
					}

					if(timerColorTime < 1) {
						timerColorTime += Time.deltaTime / 5.0f;
					}
					if(timerSizeTime <= 1) {
						timerSizeTime += Time.deltaTime;
					} else {
						timerSizeBig = !timerSizeBig;
						timerSizeTime = 0;
					}
				} else {
					GameTimerLabelText.color = Color.white;
				}
			}

			if(GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_FREE_ROAMING ||
				GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING)
			{
				if(GlobalValues.Instance.getGameMode() == GlobalValues.GameMode.PHOTO) {
					if(GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_FREE_ROAMING ||
						GlobalValues.Instance.onlineMode == GlobalValues.OnlineMode.PLAY_PUBLIC)
					{
						if(unistorm.hourCounter == 0 || unistorm.hourCounter == 12) { //Rest hours
							// At a rest hour the crew's score becomes XP and is reset. On the
							// reset day of online free roaming, the chat also warns how many hours
							// remain.
							if(!hasGainXPToday) { //Give XP only once for each rest hour
								hasGainXPToday = true;
								if(ScoreExtensions.GetScore(PhotonNetwork.player) > 0) {
									OnlineLevel.addFreeRoamingXP(ScoreExtensions.GetScore(PhotonNetwork.player));
								}
								ScoreExtensions.reset(PhotonNetwork.player); //Reset score of the crew
								if(GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING && unistorm.dayCounter == onlineFreeRoamingResetDay) {
									receiveChat(null, string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Network.ResetServerAlert"), onlineFreeRoamingResetHour), false);
								}
							}
						} else {
							if(hasGainXPToday) { //The first minute after the rest hour we remove the restriction to gain XP
								if(GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING && unistorm.dayCounter == onlineFreeRoamingResetDay) {
									// The hour count is resetHour minus the current hour, so one
									// hour past midnight it says 1.
									receiveChat(null, string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Network.ResetServerAlert"), (onlineFreeRoamingResetHour - unistorm.hourCounter)), false);
								}
								hasGainXPToday = false;
							}
						}
					}
					// Only the master client resets the server, and resettingServer keeps the
					// check from firing again while the reset is in progress.
					if(!resettingServer && PhotonNetwork.isMasterClient && GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING &&
						unistorm.dayCounter >= onlineFreeRoamingResetDay && unistorm.hourCounter == onlineFreeRoamingResetHour) 
					{
						resetServer();
					}
				}
			}
			if(PhotonNetwork.isMasterClient) {
				changingWindtimer += Time.deltaTime;
				// Each pick draws a new speed, duration and target; the timer resets inside
				// chooseNewWindDirection.
				if(changingWindtimer >= changingWindTime) {
					chooseNewWindDirection(false);
				}
				// The lerp factor grows from 0 toward 1 as the timer runs, so the wind reaches the
				// target well before the next pick.
				windDirection = Vector2.Lerp(windDirection, targetWindDirection, changingWindtimer / changingWindTime);
				
				if(GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING) {
					// Free roaming syncs wind, weather and UniStorm date and time every 5 real
					// seconds; timed modes sync the timer and wind every 5 seconds of countdown.
					if(lastGameTimerSaved == -1 || Time.time - lastGameTimerSaved > 5.0f) {
						lastGameTimerSaved = Time.time;
						photonView.RPC("updateWindDirection", PhotonTargets.Others, windDirection, windSpeed);
						photonView.RPC("updateWeather", PhotonTargets.Others, unistorm.weatherForecaster);
						photonView.RPC("updateTimeOfDay", PhotonTargets.Others, unistorm.hourCounter, unistorm.minuteCounter, unistorm.dayCounter, unistorm.monthCounter, unistorm.yearCounter);
					}
				} else {
					if(lastGameTimerSaved == -1 || lastGameTimerSaved - gameTimer.GetValue() > 5.0f) {
						lastGameTimerSaved = gameTimer.GetValue();
						photonView.RPC("updateGameTimer", PhotonTargets.Others, gameTimer.GetValue());
						photonView.RPC("updateWindDirection", PhotonTargets.Others, windDirection, windSpeed);
					}
					// Only the master client decides game over, and gameOver is sent to all so
					// every client fades out together.
					if(gameTimer.GetValue() < 0) {
						photonView.RPC("gameOver", PhotonTargets.All, scores.getTeamScore(PunTeams.Team.red), scores.getTeamScore(PunTeams.Team.blue), scores.getTeamScore(PunTeams.Team.none), false);
					} else if(GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION && GlobalValues.Instance.getGameMode() == GlobalValues.GameMode.PHOTO) {
						// A photo mission also ends early once no exposures or pods are left,
						// provided its secondary objective is a single photo score or has already
						// succeeded.
						if(snapshotScript.getRemainingExposures() <= 0 && GlobalValues.Instance.getPodsCount() == 0) {
							if(GlobalValues.Instance.getMissionValues().secondaryObjective == MissionValues.MissionObjective.SINGLE_PHOTO_SCORE || GlobalValues.Instance.getMissionValues().secondaryObjectiveSuccess) {
								photonView.RPC("gameOver", PhotonTargets.All, scores.getTeamScore(PunTeams.Team.red), scores.getTeamScore(PunTeams.Team.blue), scores.getTeamScore(PunTeams.Team.none), false);
							}
						}
					}
				}
			}

			// Runs even while hidden, because showScoreEvent uses the idle time to decide whether
			// to clear old lines.
			scoreEventTimer += Time.deltaTime;
			if(isScoreEventVisible) {
				if(scoreEventTimer > scoreEventVisibleTime) {
					isScoreEventVisible = false;
					scoreEventUIView.SetActive(false);
				}
			}
			if(isMoneyEventVisible) {
				moneyEventTimer += Time.deltaTime;
				// The image and text alpha equal min(1, 1 - elapsed): fully opaque at first, 0.75
				// after 0.25 seconds, and hidden after 1 second.
				Image[] imageArray = moneyEventUIView.GetComponentsInChildren<Image>();
				foreach(Image image in imageArray) {
					Color color = image.color;
					color.a = Mathf.Min(1, moneyEventVisibleTime - moneyEventTimer);
					image.color = color;
				}
				Color textColor = moneyChangeText.color;
				textColor.a = Mathf.Min(1, moneyEventVisibleTime - moneyEventTimer);
				moneyChangeText.color = textColor;

				if(moneyEventTimer > moneyEventVisibleTime) {
					isMoneyEventVisible = false;
					moneyEventUIView.SetActive(false);
				}
			}
			if(photoScoreUIView.GetActive()) {
				photoScoreTimer += Time.deltaTime;
				if(photoScoreTimer > photoScoreVisibleTime) {
					photoScoreUIView.SetActive(false);
				}
			}
			
			if(PhotonNetwork.isMasterClient) {
				// After 10 seconds of a versus match, a team left with no players ends the game,
				// and its score is reported as 0.
				if(GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_VERSUS && (gameDuration - gameTimer.GetValue()) > 10.0f) {
					if(PunTeams.PlayersPerTeam[PunTeams.Team.blue] == null || PunTeams.PlayersPerTeam[PunTeams.Team.blue].Count == 0) {
						photonView.RPC("gameOver", PhotonTargets.All, scores.getTeamScore(PunTeams.Team.red), 0, scores.getTeamScore(PunTeams.Team.none), false);
					} else if(PunTeams.PlayersPerTeam[PunTeams.Team.red] == null || PunTeams.PlayersPerTeam[PunTeams.Team.red].Count == 0) {
						photonView.RPC("gameOver", PhotonTargets.All, 0, scores.getTeamScore(PunTeams.Team.blue), scores.getTeamScore(PunTeams.Team.none), false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Respawns the local player when neither a player nor a tornado controller exists, UniStorm is
	/// running and an index was assigned. If the client lost its room it returns to the main menu
	/// with a connection error instead. It is also called on player disconnect.
	/// </summary>
	private void checkPlayerExistence() {
		if(localPlayer == null && localTornadoController == null && unistorm.enabled && localPlayerGeneralGameIndex != -1) {
			if (!PhotonNetwork.connected || (PhotonNetwork.InstantiateInRoomOnly && !PhotonNetwork.inRoom)) {
				Debug.LogError("No connected in a room");
				GlobalValues.Instance.mainMenuError = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.Error.Connect");
				if(FindObjectOfType<MenuMusic>() != null) {
					FindObjectOfType<MenuMusic>().StopMusic();
				}
	            Fader.Fade("Main Menu", UnityEngine.Color.black, 1.0f);
	            return;
			}
			bool isMasterTornado = GlobalValues.Instance.getGameMode() == GlobalValues.GameMode.TORNADO_CONTROLLER && localPlayerGeneralGameIndex == GlobalValues.Instance.selectedObjectivePlayer;
			// A null spawner from getLocalPlayerRespawner would throw here, so a matching spawner
			// must exist.
			getLocalPlayerRespawner().spawnPlayer(isMasterTornado);
		}
	}

	/// <summary>
	/// Formats UniStorm's clock for a label. The 24-hour form truncates Hour; the 12-hour form maps
	/// hour 0 to 12 and 13 to 23 down to 1 to 11. For example 15:07 shows 03:07 pm and 0:30 shows
	/// 12:30 am.
	/// </summary>
	public static void updateTimeOfDay(Text timeOfDayLabel, UniStormWeatherSystem_C unistorm) {
		if(GlobalValues.Instance.isUsing24HourSystem) {
			timeOfDayLabel.text = ((int)unistorm.Hour).ToString("D2") + ":" + unistorm.minuteCounter.ToString("D2");
		} else {
			timeOfDayLabel.text = (unistorm.hourCounter > 12 ? unistorm.hourCounter - 12 : (unistorm.hourCounter == 0 ? 12 : unistorm.hourCounter)).ToString("D2") + ":" +
				unistorm.minuteCounter.ToString("D2") + " " + (unistorm.Hour >= 12.0f ? "pm" : "am");
		}
	}

	/// <summary>
	/// Runs on the master client: it marks the reset as started, sets the next session to morning,
	/// and tells every client.
	/// </summary>
	private void resetServer() {
		resettingServer = true;
		GlobalValues.Instance.timeOfDay = GlobalValues.TimeOfDay.MORNING;
		photonView.RPC("restartServer", PhotonTargets.All);
	}

	[PunRPC]
	private void restartServer() {
		resetVote();
		receiveChat(null, SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Network.ResettingServer"), false);
		ScoreExtensions.reset(PhotonNetwork.player);

		if(PhotonNetwork.isMasterClient) {
			Fader.Fade("Loading", UnityEngine.Color.black, 3.0f);
		} else {
			Fader.Fade(UnityEngine.Color.black, 3.0f);
		}
	}

	/// <summary>
	/// Same broadcast as timeout game over, but isDead marks the end as a death.
	/// </summary>
	public void deadGameOver() {
		photonView.RPC("gameOver", PhotonTargets.All, scores.getTeamScore(PunTeams.Team.red), scores.getTeamScore(PunTeams.Team.blue), scores.getTeamScore(PunTeams.Team.none), true);
	}

	[PunRPC]
	private void gameOver(int redScore, int blueScore, int neutralScore, bool isDead) {
		if(isGameOver) {
			return;
		}
		isGameOver = true;
		if(isDead) {
			GlobalValues.Instance.gameState = GlobalValues.GameState.DEAD;
		} else {
			GlobalValues.Instance.gameState = GlobalValues.GameState.FINISH;
		}

		GlobalValues.Instance.redTeamScore = redScore;
		GlobalValues.Instance.blueTeamScore = blueScore;
		GlobalValues.Instance.neutralTeamScore = neutralScore;
		GlobalValues.Instance.blueTeamPlayers = new List<PhotonPlayer>(PunTeams.PlayersPerTeam[PunTeams.Team.blue]);
		GlobalValues.Instance.redTeamPlayers = new List<PhotonPlayer>(PunTeams.PlayersPerTeam[PunTeams.Team.red]);
		GlobalValues.Instance.blueTeamPlayers.Sort(Scores.SortByScore);
		GlobalValues.Instance.redTeamPlayers.Sort(Scores.SortByScore);
		if(PhotonNetwork.isMasterClient) {
			Fader.Fade("GameOver", UnityEngine.Color.black, 3.0f);
		} else {
			Fader.Fade(UnityEngine.Color.black, 3.0f);
		}
	}

	/// <summary>
	/// Rumble only when the last active controller is a joystick, using motor 0; the saved
	/// vibration preference can turn it off.
	/// </summary>
	public void vibrate(float intensity, float duration) {
		if(!vibrationsEnabled) {
			return;
		}
		Controller lastController = rewiredPlayer.controllers.GetLastActiveController();
		if (lastController != null) {
			switch(lastController.type) {
				case ControllerType.Joystick:
					rewiredPlayer.SetVibration(0, intensity, duration);
					break;
			}
		}
	}

	/// <summary>
	/// Night means UniStorm is running and its hour is before dayLengthHour plus 0.1 or after
	/// nightLengthHour plus 2.
	/// </summary>
	public bool isNightTime() {
		return unistorm.enabled && (unistorm.Hour < unistorm.dayLengthHour + 0.1f || unistorm.Hour > unistorm.nightLengthHour + 2);
	}

	/// <summary>
	/// Stops weather and snapshots, ejects everyone from the local car, then leaves the room before
	/// fading to the main menu.
	/// </summary>
	public void exitToMainMenu() {
		unistorm.enabled = false;
		snapshotScript.enabled = false;
		if(localCar != null) {
			localCar.ejectAllPlayers();
		}
		PhotonNetwork.LeaveRoom(true);
		Fader.Fade("Main Menu", UnityEngine.Color.black, 1.0f);
	}

	/// <summary>
	/// Pushes weatherIndex and the start hour into UniStorm and sets the sun flare to match.
	/// Single-player free-roaming tornado controller mode shortens nights to a quarter of the day
	/// length.
	/// </summary>
	private void updateUnistorm() {
		bool changedWeatherImmediately = true;
		if(changedWeatherImmediately) {
			unistorm.ChangeWeather(weatherIndex);
			unistorm.Hour = timeOfDay;
			unistorm.SetTime(timeOfDay, 0);
			unistorm.startTimeHour = timeOfDay;
		}
	
		if(unistorm.weatherForecaster == GlobalValues.WEATHER_CLEAR) {
			sunLight.GetComponent<LensFlare>().flare = sunLensFlare;
		} else {
			sunLight.GetComponent<LensFlare>().flare = null;
		}
		if(GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_FREE_ROAMING &&
			GlobalValues.Instance.getGameMode() == GlobalValues.GameMode.TORNADO_CONTROLLER)
		{
			unistorm.nightLength = unistorm.dayLength * 0.25f;
		}
	}

	/// <summary>
	/// Money-less modes and missions use one full battery in slot 0 with nothing charging. At
	/// upgrade 0 only slot 0 remains: an installed battery keeps its charge and moves to slot 0
	/// while the charger is emptied, and an empty camera gets slot 0 at 100% charging unless slot 0
	/// is already charging. Upgrades 1 and 2 add slots 1 and 2 at 100% and keep the ones already
	/// present.
	/// </summary>
	public void updateBatteries() {
		if(!GlobalValues.Instance.moneyEnabled() || GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION) {
			GlobalValues.Instance.currentBatteryUpgrade = 0;
			chargingBatteries = new Dictionary<int, int>();
			cameraBattery = new KeyValuePair<int, int>(0, 100);
			return;
		}
		if(GlobalValues.Instance.currentBatteryUpgrade == 0) {
			if(cameraBattery.Key != -1) {
				cameraBattery = new KeyValuePair<int, int>(0, cameraBattery.Value);
				chargingBatteries = new Dictionary<int, int>();
			} else if(!chargingBatteries.ContainsKey(0)) {
				chargingBatteries = new Dictionary<int, int>();
				chargingBatteries.Add(0, 100);
			}
			if(chargingBatteries.ContainsKey(1)) {
				chargingBatteries.Remove(1);
			}
			if(chargingBatteries.ContainsKey(2)) {
				chargingBatteries.Remove(2);
			}
		} else if(GlobalValues.Instance.currentBatteryUpgrade == 1) {
			if(!chargingBatteries.ContainsKey(1)) {
				chargingBatteries.Add(1, 100);
			}
			if(chargingBatteries.ContainsKey(2)) {
				chargingBatteries.Remove(2);
			}
		} else if(GlobalValues.Instance.currentBatteryUpgrade == 2) {
			if(!chargingBatteries.ContainsKey(2)) {
				chargingBatteries.Add(2, 100);
			}
		}
	}

	public bool haveStaticPrefab(string prefabName) {
		return staticObjectPool.havePrefab(prefabName);
	}

	public GameObject getStaticPrefab(string prefabName) {
		return staticObjectPool.getPrefab(prefabName);
	}

	/// <summary>
	/// Clears the votation so the next vote can open a new one.
	/// </summary>
	private void resetVote() {
		currentVotationType = VotationType.NONE;
		startedVotationTime = -1.0f;
		votationPlayerIds = new Dictionary<int, bool>();
	}

	/// <summary>
	/// Votes are identified by the local Player's view ID, so no vote is sent without a spawned
	/// player.
	/// </summary>
	public void makeOnlineVote(VotationType votationType) {
		if(localPlayer != null) {
			photonView.RPC("receiveVote", PhotonTargets.All, localPlayer.GetComponent<PhotonView>().viewID, votationType);
		}
	}

	[PunRPC]
	private void receiveVote(int playerId, VotationType votationType) {
		if(currentVotationType == VotationType.NONE) {
			currentVotationType = votationType;
			startedVotationTime = Time.time;
			switch(votationType) {
				case VotationType.SLEEP:
					receiveChat(null, SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Network.SleepVote"), false);
					break;
				case VotationType.RESET:
					receiveChat(null, SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Network.ResetVote"), false);
					break;
			}
		}
		votationPlayerIds[playerId] = true;

		foreach(int voterId in new List<int>(votationPlayerIds.Keys)) {
			if(PhotonView.Find(voterId) == null) {
				votationPlayerIds.Remove(voterId);
			}
		}

		if(PhotonNetwork.isMasterClient) {
			switch(votationType) {
				case VotationType.SLEEP:
					if(votationPlayerIds.Count > PhotonNetwork.playerList.Length * 0.5f) {
						photonView.RPC("sleep", PhotonTargets.All);
					}
					break;
				case VotationType.RESET:
					if(votationPlayerIds.Count >= PhotonNetwork.playerList.Length) {
						resetServer();
					}
					break;
			}
		}
	}

	[PunRPC]
	private void sleep() {
		resetVote();
		receiveChat(null, SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Network.Sleeping"), false);
		float destinationTime = 0;
		if(unistorm.Hour + sleepTime >= 24.0f) {
			destinationTime = unistorm.Hour + sleepTime - 24.0f;
		} else {
			destinationTime = unistorm.Hour + sleepTime;
		}
		unistorm.SetTime((int)destinationTime, (int)((destinationTime - (int)destinationTime) * 60.0f));
		updateTornadoesAfterTimeLapse(sleepTime * 60 * 60);
	}

	[PunRPC]
	private void updateGameTimer(float time) {
		gameTimer = new SafeFloat(time);
	}

	[PunRPC]
	private void updateWindDirection(Vector2 windDirection, float windSpeed) {
		this.windDirection = windDirection;
		this.windSpeed = windSpeed;
	}

	[PunRPC]
	private void updateTimeOfDay(int hour, int minute, int day, int month, int year) {
		// UniStorm takes the month before the day, the reverse of this RPC's parameter order.
		unistorm.SetDateAndTime(hour, minute, month, day, year);
	}

	[PunRPC]
	private void updateWeather(int weather) {
		// Stores the master's weather as the new base, so tornado effects on the weather revert to
		// it.
		weatherIndex = weather;
		unistorm.ChangeWeather(weather);
	}

	/// <summary>
	/// Keeps the sun flare in step with UniStorm's current weather on every physics step, including
	/// weather changed by tornado proximity.
	/// </summary>
	private void FixedUpdate() {
		if(unistorm.weatherForecaster == GlobalValues.WEATHER_CLEAR) {
			sunLight.GetComponent<LensFlare>().flare = sunLensFlare;
		} else {
			sunLight.GetComponent<LensFlare>().flare = null;
		}
		if (tornados.Count == 0) {
			return;
		}
	}

	/// <summary>
	/// Radio message for a newly enabled tornado: "near" inside discoverTornadoDistance, otherwise
	/// a compass side from the larger axis of the offset. A player at the origin and a tornado at
	/// (800, 0, -300) gives East. Every car in the scene speaks the message.
	/// </summary>
	public void notifyNewEnabledTornado(Tornado tornado) {
		if(localPlayer == null) {
			return;
		}
		string message = string.Empty;
		if(Vector3.Distance(localPlayer.transform.position, tornado.transform.position) < discoverTornadoDistance) {
			message = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Radio.EnableTornado.Near");
		} else {
			Vector3 heading = (localPlayer.transform.position - tornado.transform.position).normalized;
			string tornadoPosition = string.Empty;
			if(Mathf.Abs(heading.x) > Mathf.Abs(heading.z)) {
				if(tornado.transform.position.x < localPlayer.transform.position.x) {
					tornadoPosition = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Direction.West");
				} else {
					tornadoPosition = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Direction.East");
				}
			} else {
				if(tornado.transform.position.z < localPlayer.transform.position.z) {
					tornadoPosition = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Direction.South");
				} else {
					tornadoPosition = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Direction.North");
				}
			}
			message = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Radio.EnableTornado"), tornadoPosition);
		}
		CarTornado[] carTornados = FindObjectsOfType<CarTornado>();
		foreach(CarTornado car in carTornados) {
			car.walkieTalkieSpeak(message);
		}
	}

	/// <summary>
	/// Silent within discoverTornadoDistance; otherwise reports the compass side by the same axis
	/// rule as notifyNewEnabledTornado.
	/// </summary>
	public void notifyNewTouchingGroundTornado(Tornado tornado) {
		if(localPlayer == null) {
			return;
		}
		if(Vector3.Distance(localPlayer.transform.position, tornado.transform.position) < discoverTornadoDistance) {
			return;
		}
		Vector3 heading = (localPlayer.transform.position - tornado.transform.position).normalized;
		string tornadoPosition = string.Empty;
		if(Mathf.Abs(heading.x) > Mathf.Abs(heading.z)) {
			if(tornado.transform.position.x < localPlayer.transform.position.x) {
				tornadoPosition = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Direction.West");
			} else {
				tornadoPosition = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Direction.East");
			}
		} else {
			if(tornado.transform.position.z < localPlayer.transform.position.z) {
				tornadoPosition = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Direction.South");
			} else {
				tornadoPosition = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Direction.North");
			}
		}
		CarTornado[] carTornados = FindObjectsOfType<CarTornado>();
		foreach(CarTornado car in carTornados) {
			car.walkieTalkieSpeak(string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Radio.TouchingGround"), tornadoPosition));
		}
	}

	/// <summary>
	/// Runs once a second. With no tornadoes or no local player or controller, it clears hail, wind
	/// force and tornado weather and resets the grass. Otherwise it finds the nearest tornado of
	/// any type, the nearest REAL one and the nearest ENABLED one, measuring from the player or
	/// else the controller's camera. It flags hail when any hail-emitting tornado with rain above
	/// 0.5 lies inside its hail ring, then drives wind force, grass, weather and sound.
	/// </summary>
	private void updateCloserTornado() {
		if(tornados.Count == 0 || (localPlayer == null && localTornadoController == null)) {
			if(localPlayer != null) {
				localPlayer.isInsideHail = false;
				localPlayer.setTornadoWindForce(0.0f);
			}
			if(localCar != null) {
				localCar.isInsideHail = false;
			}
			if(unistorm.weatherForecaster != weatherIndex) {
				unistorm.ChangeWeather(weatherIndex);
			}
			terrain.terrainData.wavingGrassSpeed = minGrassWindSpeed;
			terrain.terrainData.wavingGrassAmount = minGrassWindBending;
			return;
		}
		int closerFakeOrRealTornadoIndex = -1;
		float closerFakeOrRealTornadoDistanceAux = -1;
		int closerRealTornadoIndex = -1;
		float closerRealTornadoDistanceAux = -1;
		int closerActiveTornadoIndex = -1;
		float closerActiveTornadoDistanceAux = -1;
		bool isInsideHail = false;
		for(int i = 0; i < tornados.Count; i++) {
			// A null entry is removed and the scan stops for this tick; the next tick scans the
			// shortened list.
			if(tornados[i] == null) {
				tornados.RemoveAt(i);
				return;
			}
			float tornadoDistance = 0.0f;
			if(localPlayer != null) {
				tornadoDistance = Vector3.Distance(localPlayer.transform.position, tornados[i].transform.position);
			} else if(localTornadoController != null) {
				tornadoDistance = Vector3.Distance(localTornadoController.mainCamera.transform.position, tornados[i].transform.position);
			}
			if(tornados[i].tornadoType == Tornado.TornadoType.REAL) {
				if(closerRealTornadoDistanceAux == -1 || tornadoDistance < closerRealTornadoDistanceAux) {
					closerRealTornadoIndex = i;
					closerRealTornadoDistanceAux = tornadoDistance;
				}
			}
			if(closerFakeOrRealTornadoDistanceAux == -1 || tornadoDistance < closerFakeOrRealTornadoDistanceAux) {
				closerFakeOrRealTornadoIndex = i;
				closerFakeOrRealTornadoDistanceAux = tornadoDistance;
			}
			if(tornados[i].emitHail && tornados[i].currentRainAmount > 0.5f && tornadoDistance < tornados[i].maxHailDistance && tornadoDistance > tornados[i].minHailDistance) {
				isInsideHail = true;
			}
			if(tornados[i].state == Tornado.TornadoState.ENABLED) {
				if(closerActiveTornadoDistanceAux == -1 || tornadoDistance < closerActiveTornadoDistanceAux) {
					closerActiveTornadoIndex = i;
					closerActiveTornadoDistanceAux = tornadoDistance;
				}
			}
		}
		if(closerFakeOrRealTornadoIndex < 0) {
			if(localPlayer != null) {
				localPlayer.isInsideHail = false;
				localPlayer.setTornadoWindForce(0.0f);
			} else if(localTornadoController != null) {
				localTornadoController.isInsideHail = false;
			}
			if(localCar != null) {
				localCar.isInsideHail = false;
			}
			if(unistorm.weatherForecaster != weatherIndex) {
				unistorm.ChangeWeather(weatherIndex);
			}
			terrain.terrainData.wavingGrassSpeed = minGrassWindSpeed;
			terrain.terrainData.wavingGrassAmount = minGrassWindBending;
			return;
		}
		if(localPlayer != null) {
			localPlayer.isInsideHail = isInsideHail;
		} else if(localTornadoController != null) {
			localTornadoController.isInsideHail = isInsideHail;
		}
		if(localCar != null) {
			localCar.isInsideHail = isInsideHail;
		}
		// The index checks keep each stored tornado null with distance -1 when no tornado of that
		// kind was found.
		if(closerFakeOrRealTornadoIndex != -1 && closerFakeOrRealTornadoIndex < tornados.Count) {
			closerFakeOrRealTornado = tornados[closerFakeOrRealTornadoIndex];
			closerFakeOrRealTornadoDistance = closerFakeOrRealTornadoDistanceAux;
		} else {
			closerFakeOrRealTornado = null;
			closerFakeOrRealTornadoDistance = -1;
		}
		if(closerRealTornadoIndex != -1 && closerRealTornadoIndex < tornados.Count) {
			closerRealTornado = tornados[closerRealTornadoIndex];
			closerRealTornadoDistance = closerRealTornadoDistanceAux;
		} else {
			closerRealTornado = null;
			closerRealTornadoDistance = -1;
		}
		if(closerActiveTornadoIndex != -1 && closerActiveTornadoIndex < tornados.Count) {
			closerActiveTornado = tornados[closerActiveTornadoIndex];
			closerActiveTornadoDistance = closerActiveTornadoDistanceAux;
		} else {
			closerActiveTornado = null;
			closerActiveTornadoDistance = -1;
		}

		// The four update steps below use closerFakeOrRealTornado without null checks, so they
		// must run only after it has been set.
		updateCloserTornadoWindForce();
		updateCloserTornadoGrassWind();
		updateCloserTornadoWeather();
		updateCloserTornadoAmbientSound();
	}

	/// <summary>
	/// Clears the wind push every tick. On foot, a grounded tornado pushes within a radius set by
	/// category: 150, 165, 180, 210, 240 or 300. Force is (radius - d) / (radius * 50) and rumble
	/// is (radius - d) / (radius * 5); an EF3 at 105 gives 0.01 and 0.1. Wind particle rate is
	/// (1000 - d) / 1000 times the cap, clamped to 0 and the cap; the cap stays 5 inside a car.
	/// </summary>
	private void updateCloserTornadoWindForce() {
		if (localPlayer == null) {
			return;
		}

		localPlayer.setTornadoWindForce(0.0f);

		int maximumParticles = 5;
		if(!localPlayer.isInsideCar) {
			float tornadoWindDistanceAux = tornadoWindDistance;
			switch(closerFakeOrRealTornado.category) {
				case Tornado.TornadoCategory.EF0:
					tornadoWindDistanceAux = tornadoWindDistance * 0.50f;
					maximumParticles = 5;
					break;
				case Tornado.TornadoCategory.EF1:
					tornadoWindDistanceAux = tornadoWindDistance * 0.55f;
					maximumParticles = 10;
					break;
				case Tornado.TornadoCategory.EF2:
					tornadoWindDistanceAux = tornadoWindDistance * 0.60f;
					maximumParticles = 20;
					break;
				case Tornado.TornadoCategory.EF3:
					tornadoWindDistanceAux = tornadoWindDistance * 0.70f;
					maximumParticles = 30;
					break;
				case Tornado.TornadoCategory.EF4:
					tornadoWindDistanceAux = tornadoWindDistance * 0.80f;
					maximumParticles = 45;
					break;
				case Tornado.TornadoCategory.EF5:
					tornadoWindDistanceAux = tornadoWindDistance;
					maximumParticles = 60;
					break;
			}
			if(closerFakeOrRealTornado.isTouchingGround()) {
				// The mission tracks distance to any grounded tornado, fake ones included, and
				// only while on foot.
				updateMissionObjective(MissionValues.MissionObjective.TORNADO_DISTANCE, (int)closerFakeOrRealTornadoDistance);
				if(closerFakeOrRealTornadoDistance < tornadoWindDistanceAux) {
					vibrate((tornadoWindDistanceAux-closerFakeOrRealTornadoDistance) / (tornadoWindDistanceAux * 5.0f), 0.1f);
					localPlayer.setTornadoWindForce((tornadoWindDistanceAux-closerFakeOrRealTornadoDistance) / (tornadoWindDistanceAux*50.0f));
				}
			}
		}
		foreach(ParticleSystem windParticle in localPlayer.windParticles) {
			var emission = windParticle.emission;
			emission.rateOverTime = Mathf.Max(0, Mathf.Min(maximumParticles, ((1000.0f - closerFakeOrRealTornadoDistance) / 1000.0f) * maximumParticles));
		}
	}

	/// <summary>
	/// Grass speed is 1 inside the tornado's minimum hail distance and 0.4 beyond the maximum, and
	/// falls linearly in between, floored at 0.4. With min 100, max 500 and distance 300, speed is
	/// 0.5 and bending, clamped to 0.4 to 0.8, is 0.5.
	/// </summary>
	private void updateCloserTornadoGrassWind() {
		float distanceWindSpeed = minGrassWindSpeed;
		if(closerFakeOrRealTornadoDistance < closerFakeOrRealTornado.minHailDistance) {
			distanceWindSpeed = 1.0f;
		} else if(closerFakeOrRealTornadoDistance > closerFakeOrRealTornado.maxHailDistance) {
			distanceWindSpeed = minGrassWindSpeed;
		} else {
			distanceWindSpeed = Mathf.Min(1, Mathf.Max(minGrassWindSpeed, 1.0f - ((closerFakeOrRealTornadoDistance - closerFakeOrRealTornado.minHailDistance) / (closerFakeOrRealTornado.maxHailDistance - closerFakeOrRealTornado.minHailDistance))));
		}
		terrain.terrainData.wavingGrassSpeed = distanceWindSpeed;
		terrain.terrainData.wavingGrassAmount = Mathf.Min(maxGrassWindBending, Mathf.Max(minGrassWindBending, distanceWindSpeed));
	}

	/// <summary>
	/// Only clear, cloudy or light-rain bases are changed. Being inside hail forces heavy rain.
	/// Within 75% of the hail range, a tornado not controlled by this client's controller maps rain
	/// amount above 0.75 to heavy rain, above 0.25 to light rain, and otherwise to cloudy, unless
	/// the base is light rain. In every other case the base weather is restored.
	/// </summary>
	private void updateCloserTornadoWeather() {
		if(weatherIndex == GlobalValues.WEATHER_CLEAR || weatherIndex == GlobalValues.WEATHER_CLOUDY || weatherIndex == GlobalValues.WEATHER_LIGHT_RAIN) {
			if((localPlayer != null && localPlayer.isInsideHail) || (localTornadoController != null && localTornadoController.isInsideHail)) {
				unistorm.ChangeWeather(GlobalValues.WEATHER_HEAVY_RAIN);
			} else if(closerFakeOrRealTornadoDistance < closerFakeOrRealTornado.maxHailDistance * 0.75f) { //Because of the heavy cloudy and fog we dont need the full distance to see the wheather affected properly
				if(localTornadoController == null || !closerFakeOrRealTornado.isControlled) {
					if(closerFakeOrRealTornado.currentRainAmount > 0.75f) {
						unistorm.ChangeWeather(GlobalValues.WEATHER_HEAVY_RAIN);
					} else if(closerFakeOrRealTornado.currentRainAmount > 0.25f) {
						unistorm.ChangeWeather(GlobalValues.WEATHER_LIGHT_RAIN);
					} else if(weatherIndex != GlobalValues.WEATHER_LIGHT_RAIN) {
						unistorm.ChangeWeather(GlobalValues.WEATHER_CLOUDY);
					} else if(unistorm.weatherForecaster != weatherIndex) {
						unistorm.ChangeWeather(weatherIndex);
					}
				} else {
					if(unistorm.weatherForecaster != weatherIndex) {
						unistorm.ChangeWeather(weatherIndex);
					}
				}
			} else if(unistorm.weatherForecaster != weatherIndex) {
				unistorm.ChangeWeather(weatherIndex);
			}
		}
	}

	/// <summary>
	/// Near an enabled grounded tornado, volume and pitch rise by a 0 to 1 factor computed like the
	/// grass speed, up to double; a start volume of 0.5 at factor 0.5 gives 0.75. Reduced volume on
	/// the player scales both by 0.6. Nothing changes while an AudioFadeIn sits on the source.
	/// </summary>
	private void updateCloserTornadoAmbientSound() {
		float volume = ambientSoundStartVolume;
		float pitch = ambientSoundStartPitch;
		if(closerFakeOrRealTornadoDistance < closerFakeOrRealTornado.maxHailDistance && closerFakeOrRealTornado.state == Tornado.TornadoState.ENABLED && closerFakeOrRealTornado.isTouchingGround()) {
			float distanceFactor = Mathf.Min(1, Mathf.Max(0.0f, 1.0f - ((closerFakeOrRealTornadoDistance - closerFakeOrRealTornado.minHailDistance) / (closerFakeOrRealTornado.maxHailDistance - closerFakeOrRealTornado.minHailDistance))));
			volume = ambientSoundStartVolume + (ambientSoundStartVolume * distanceFactor);
			pitch = ambientSoundStartPitch + (ambientSoundStartPitch * distanceFactor);
		}
		if(localPlayer != null && localPlayer.isReducedVolume()) {
			volume *= 0.6f;
			pitch *= 0.6f;
		}
		if(ambientSound.GetComponent<AudioFadeIn>() == null) {
			if(ambientSoundRefresh) {
				ambientSound.volume = volume;
				ambientSound.pitch = pitch;
				ambientSoundRefresh = false;
			} else {
				// Called once a second, so each call moves by the last frame's deltaTime times
				// 0.2: at 0.016 that is 0.32% of the remaining gap.
				ambientSound.volume = Mathf.Lerp(ambientSound.volume, volume, Time.deltaTime * 0.2f);
				ambientSound.pitch = Mathf.Lerp(ambientSound.pitch, pitch, Time.deltaTime * 0.2f);
			}
		}
	}

	/// <summary>
	/// Random weather step: clear turns cloudy 30% of the time; cloudy turns to light rain 30% and
	/// clear 40% and stays 30%; any other weather turns cloudy 50%. It runs on every client that
	/// invoked it, then schedules itself again in 120 to 359 seconds.
	/// </summary>
	private void updateDynamicWeather() {
		float randomValue = UnityEngine.Random.Range(0.0f, 10.0f);
		if(unistorm.weatherForecaster == GlobalValues.WEATHER_CLEAR) {
			if(randomValue >= 7.0f) {
				weatherIndex = GlobalValues.WEATHER_CLOUDY;
				GlobalValues.Instance.weather = GlobalValues.Weather.CLOUDY;
			}
		} else if(unistorm.weatherForecaster == GlobalValues.WEATHER_CLOUDY) {
			if(randomValue >= 7.0f) {
				weatherIndex = GlobalValues.WEATHER_LIGHT_RAIN;
				GlobalValues.Instance.weather = GlobalValues.Weather.LIGHT_RAIN;
			} else if(randomValue >= 3.0f) {
				weatherIndex = GlobalValues.WEATHER_CLEAR;
				GlobalValues.Instance.weather = GlobalValues.Weather.CLEAR;
			}
		} else {
			if(randomValue >= 5.0f) {
				weatherIndex = GlobalValues.WEATHER_CLOUDY;
				GlobalValues.Instance.weather = GlobalValues.Weather.CLOUDY;
			}
		}
		unistorm.ChangeWeather(weatherIndex);
		Invoke("updateDynamicWeather", UnityEngine.Random.Range(120, 360));
	}

	/// <summary>
	/// Places a bolt 200 to 599 units from the player, opposite the lightning light's forward
	/// direction. It strikes from 300 above the player down to 10 to 49 above, and the thunder is
	/// delayed by distance / 500 seconds, so 400 units gives 0.8 seconds.
	/// </summary>
	public void generateLightning() {
		if(localPlayer != null) {
			int distanceFromPlayer = UnityEngine.Random.Range(200, 600);
			Vector3 pos = localPlayer.transform.position - unistorm.lightningLight.transform.forward * distanceFromPlayer;
			lightning.Source.transform.position = new Vector3(pos.x, localPlayer.transform.position.y + 300.0f, pos.z);
			lightning.Destination.transform.position = new Vector3(pos.x, localPlayer.transform.position.y + UnityEngine.Random.Range(10, 50), pos.z);
			lightning.Trigger();
			unistorm.Invoke("playLightningSound", distanceFromPlayer / 500.0f);
		}
	}

	/// <summary>
	/// Hides or shows the timer, scores and the local player's or controller's own HUD, and records
	/// the choice in isShowingUI, which later popups respect.
	/// </summary>
	public void toggleDebugGameUI(bool isEnabled) {
		isShowingUI = isEnabled;
		GameTimerUIObject.SetActive(isShowingUI);
		scores.toggleGameUI(isShowingUI);
		if(localTornadoController != null) {
			localTornadoController.toggleGameUI(isShowingUI);
		}
		if(localPlayer != null) {
			localPlayer.toggleGameUI(isShowingUI);
		}
	}

	public void toggleGameUI(bool isEnabled) {
		foreach(GameObject ui in ingameUI) {
			ui.SetActive(isEnabled);
		}
	}

    /// <summary>
    /// Sorts the player objects by their own default comparer and builds a new array on each call;
    /// startGame calls it several times inside its loop.
    /// </summary>
    private PhotonPlayer[] getOrderedPlayersList() {   
        return PhotonNetwork.playerList.OrderBy(ID => ID).ToArray();
    }

    /// <summary>
    /// Sorted by game index, so unassigned players (index 0) come first; initPlayerIndex skips
    /// them.
    /// </summary>
    private PhotonPlayer[] getIndexOrderedPlayersList() {   
        return PhotonNetwork.playerList.OrderBy(TeamExtensions.GetGameIndex).ToArray();
    }

    /// <summary>
    /// Money is floored at 0, but the popup shows the full amount: spending 80 with 50 left leaves
    /// 0 and shows -80.
    /// </summary>
    public void spendMoney(int moneySpent) {
    	if(moneySpent == 0) {
    		return;
    	}
    	GlobalValues.Instance.currentMoney = GlobalValues.Instance.currentMoney - new SafeFloat(moneySpent);
    	GlobalValues.Instance.currentMoney = new SafeFloat(Mathf.Max(0, GlobalValues.Instance.currentMoney.GetValue()));
    	showMoneyChange(-moneySpent);
    }

    public void earnMoney(int moneyEarned) {
    	if(moneyEarned == 0) {
    		return;
    	}
    	GlobalValues.Instance.currentMoney = GlobalValues.Instance.currentMoney + new SafeFloat(moneyEarned);
    	showMoneyChange(moneyEarned);
    }

    /// <summary>
    /// Each saved amount is appended as its own entry; zero is skipped.
    /// </summary>
    public void savePhotosMoney(int moneySaved) {
    	if(moneySaved == 0) {
    		return;
    	}
    	GlobalValues.Instance.savedPhotosMoney.Add(new SafeFloat(moneySaved));
    }

    public void saveProbeDataMoney(int moneySaved) {
    	if(moneySaved == 0) {
    		return;
    	}
    	GlobalValues.Instance.savedProbeDataMoney.Add(new SafeFloat(moneySaved));
    }

	public void updateGPSCameras() {
		updateGPSCameras(true);
	}

	/// <summary>
	/// Money-less modes and missions force GPS and bandwidth upgrades to 1, leave the radar meshes
	/// as they are, and use the initial or current zoom. Otherwise the upgrade picks the radar mesh
	/// and zoom: 0 shows no radar at 0.7 times the initial size, 1 shows reflectivity at 1.0, and 2
	/// shows the selected radar type at 1.25. From 200 that gives 140, 200 or 250. Passing false
	/// keeps the current zoom.
	/// </summary>
	public void updateGPSCameras(bool updateOrthographicSize) {
		float ortorthographicSize = GPSCameras[0].orthographicSize;
		if(!GlobalValues.Instance.moneyEnabled() || GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION) {
			if(localCar != null) {
				localCar.isGPSEnabled = true;
				localCar.toggleGPSRPC();
			}
			GlobalValues.Instance.currentGPSUpgrade = 1;
			GlobalValues.Instance.currentBandwithUpgrade = 1;
			if(updateOrthographicSize) {
				changeMapOrthographicSize(GPSInitialAltitude);
			} else {
				changeMapOrthographicSize(ortorthographicSize);
			}
			return;
		}
		if(GlobalValues.Instance.currentGPSUpgrade == 0) {
			RadarReflectivityMesh.enabled = false;
			RadarVelocityMesh.enabled = false;
			if(localCar != null) {
				localCar.isGPSEnabled = true;
				localCar.toggleGPSRPC();
			}
			if(updateOrthographicSize) {
				ortorthographicSize = GPSInitialAltitude * 0.7f;
			}
		} else if(GlobalValues.Instance.currentGPSUpgrade == 1) {
			RadarReflectivityMesh.enabled = true;
			RadarVelocityMesh.enabled = false;
			if(localCar != null) {
				localCar.isGPSEnabled = true;
				localCar.toggleGPSRPC();
			}
			if(updateOrthographicSize) {
				ortorthographicSize = GPSInitialAltitude;
			}
		} else if(GlobalValues.Instance.currentGPSUpgrade == 2) {
			switch(radarType) {
				case HeatmapRender.RadarType.REFLECTIVITY:
					RadarReflectivityMesh.enabled = true;
					RadarVelocityMesh.enabled = false;
					break;
				case HeatmapRender.RadarType.VELOCITY:
					RadarReflectivityMesh.enabled = false;
					RadarVelocityMesh.enabled = true;
					break;
			}
			if(localCar != null) {
				localCar.isGPSEnabled = true;
				localCar.toggleGPSRPC();
			}
			if(updateOrthographicSize) {
				ortorthographicSize = GPSInitialAltitude * 1.25f;
			}
		}
		changeMapOrthographicSize(ortorthographicSize);
	}

	/// <summary>
	/// Applies the size to every GPS camera. Cameras that render the MinimapRoads layer clear to a
	/// solid color at upgrade 0 and clear only depth otherwise. Pixelation is updated per camera,
	/// and map names are refreshed against the first camera.
	/// </summary>
	public void changeMapOrthographicSize(float ortorthographicSize) {
		foreach(Camera GPSCamera in GPSCameras) {
			if(GlobalValues.Instance.currentGPSUpgrade == 0) {
				if((GPSCamera.cullingMask & (1 << LayerMask.NameToLayer("MinimapRoads"))) != 0) {
					GPSCamera.clearFlags = CameraClearFlags.SolidColor;
				}
			} else {
				if((GPSCamera.cullingMask & (1 << LayerMask.NameToLayer("MinimapRoads"))) != 0) {
					GPSCamera.clearFlags = CameraClearFlags.Depth;
				}
			}
			GPSCamera.orthographicSize = ortorthographicSize;
			updateGPSCameraPixelation(GPSCamera, radarType);
		}
		foreach(MapName mapName in mapNames) {
			mapName.updateText(GPSCameras[0]);
		}
	}

	/// <summary>
	/// The pixel block count scales with zoom: 0.05 for reflectivity and 0.04 for velocity, so a
	/// size of 200 gives 10 or 8.
	/// </summary>
	private void updateGPSCameraPixelation(Camera cam, HeatmapRender.RadarType radarType) {
		if(cam.GetComponent<Pixelation>()) {
			switch(radarType) {
				case HeatmapRender.RadarType.REFLECTIVITY:
					cam.GetComponent<Pixelation>().BlockCount = cam.orthographicSize * 0.05f;
					break;
				case HeatmapRender.RadarType.VELOCITY:
					cam.GetComponent<Pixelation>().BlockCount = cam.orthographicSize * 0.04f;
					break;
			}
		}
	}

	/// <summary>
	/// Resets upgrades to their start values and destroys the current car over the network, then
	/// spawns at the first spawner under the chosen root whose index matches the team index. Team
	/// is not compared here, and indices other than 1 and 2 spawn nothing.
	/// </summary>
	public void respawnCar(int respawnerIndex) {
		GlobalValues.Instance.currentGPSUpgrade = 0;
		GlobalValues.Instance.currentProbeUpgrade = 0;
		GlobalValues.Instance.currentWindCompassUpgrade = 0;
		GlobalValues.Instance.currentReplacementTireUpgrade = 1;
		GlobalValues.Instance.currentPortableGasUpgrade = 0;
		GlobalValues.Instance.currentBandwithUpgrade = 0;
		GlobalValues.Instance.currentBatteryUpgrade = 0;
		updateGPSCameras();
		updateBatteries();
		
		if(getLocalCar() != null) {
			PhotonNetwork.Destroy(getLocalCar().gameObject);
		}
		if(respawnerIndex == 1) {
	        foreach(CarSpawner spawner in carRespawners1Root.GetComponentsInChildren<CarSpawner>()) {
				if(spawner.playerIndex == localPlayerTeamGameIndex) {
					if(localPlayer != null) {
						localPlayer.isCarInForbiddenZone = false;
					}
					spawner.spawnCar();
					break;
				}
			}
		}
		if(respawnerIndex == 2) {
			foreach(CarSpawner spawner in carRespawners2Root.GetComponentsInChildren<CarSpawner>()) {
				if(spawner.playerIndex == localPlayerTeamGameIndex) {
					if(localPlayer != null) {
						localPlayer.isCarInForbiddenZone = false;
					}
					spawner.spawnCar();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Moves uncontrolled tornadoes' timers forward. A waiting tornado past its start time becomes
	/// enabled with the leftover time, and an enabled one past its duration becomes disabled with
	/// the leftover; each tornado makes at most one of each transition per call. With start 600,
	/// duration 900, timer 100 and 25200 elapsed, it becomes enabled at 24700, then disabled at
	/// 23800.
	/// </summary>
	public void updateTornadoesAfterTimeLapse(int elapsedTimeInSeconds) {
		for(int i = 0; i < tornados.Count; i++) {
			if(tornados[i] == null || tornados[i].isControlled) {
				continue;
			}
			tornados[i].timer += elapsedTimeInSeconds;
			if(tornados[i].state != Tornado.TornadoState.ENABLED) {
				if(tornados[i].startTime < tornados[i].timer) {
					tornados[i].state = Tornado.TornadoState.ENABLED;
					tornados[i].timer = tornados[i].timer - tornados[i].startTime;
				}
			}
			if(tornados[i].state == Tornado.TornadoState.ENABLED) {
				if(tornados[i].durationTime < tornados[i].timer) {
					tornados[i].state = Tornado.TornadoState.DISABLED;
					tornados[i].timer = tornados[i].timer - tornados[i].durationTime;
				}
			}
		}
	}

	/// <summary>
	/// Draws a new speed and change duration and restarts the timer. The first call rotates north
	/// by a random -360 to 359 degrees. Opposite flips the current wind, adds -10 to 9 degrees and
	/// applies it at once. Otherwise the previous target turns by -180 to 179 degrees and the wind
	/// lerps toward it in Update.
	/// </summary>
	public void chooseNewWindDirection(bool isOpposite) {
		changingWindtimer = 0.0f;
		windSpeed = UnityEngine.Random.Range(minWindSpeed, maxWindSpeed);
		changingWindTime = UnityEngine.Random.Range(minWindChangeTime, maxWindChangeTime);
		float windAngle = 0;
		if(targetWindDirection == Vector2.zero) {
			targetWindDirection = Vector2.up;
			windAngle = UnityEngine.Random.Range(-360, 360);
		} else {
			if(isOpposite) {
				targetWindDirection = -windDirection;
				windAngle = UnityEngine.Random.Range(-10, 10);
			} else {
				windAngle = UnityEngine.Random.Range(-180, 180);
			}
		}

		targetWindDirection = Utils.RotateVector2(targetWindDirection, windAngle, false);
		targetWindDirection.Normalize();
		if(isOpposite) {
			windDirection = targetWindDirection;
		}
	}

	public Vector3 getWindDirectionInVector3() {
		return new Vector3(windDirection.x, 0, windDirection.y);
	}

	/// <summary>
	/// Moves the four limit objects to the playable square's edges; the others' axes stay at 0 in
	/// local space.
	/// </summary>
	private void updateMapLimitsPosition() {
		northLimit.transform.localPosition = new Vector3(0, 0, getPlayableSquare().yMax);
		eastLimit.transform.localPosition = new Vector3(getPlayableSquare().xMax, 0, 0);
		southLimit.transform.localPosition = new Vector3(0, 0, getPlayableSquare().yMin);
		westLimit.transform.localPosition = new Vector3(getPlayableSquare().xMin, 0, 0);
	}

	/// <summary>
	/// Shows the mission's or free roaming's tutorial 2 seconds after the start, as long as its
	/// saved flag is missing or below 1.
	/// </summary>
	public void checkTutorial() {
		if(GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION) {
			if(GlobalValues.Instance.getMissionValues().tutorialName.Length > 0 && PlayerPrefs.GetInt(PlayerPrefsManager.TUTORIAL + GlobalValues.Instance.getMissionValues().tutorialName, -1) < 1) {
				GetComponent<Tutorial>().showTutorial(GlobalValues.Instance.getMissionValues().tutorialName);
			}
		} else if (GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_FREE_ROAMING ||
					GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING) {
				if(PlayerPrefs.GetInt(PlayerPrefsManager.TUTORIAL + GetComponent<Tutorial>().freeRoamingTutorialName, -1) < 1) {
					GetComponent<Tutorial>().showTutorial(GetComponent<Tutorial>().freeRoamingTutorialName);
				}
		}
	}
	
	/// <summary>
	/// The popup shows only when the UI is on, but its fade timer starts anyway. Positive amounts
	/// are green with no plus sign; zero and negative amounts are red.
	/// </summary>
	public void showMoneyChange(int moneyAmount) {
		moneyEventUIView.SetActive(isShowingUI);
		moneyChangeText.text = string.Empty + moneyAmount;
		if(moneyAmount > 0) {
			moneyChangeText.color = Color.green;
		} else {
			moneyChangeText.color = Color.red;
		}
		moneyEventTimer = 0;
		isMoneyEventVisible = true;
	}
	
	public void showPhotoScore() {
		if(!isShowingUI) {
			return;
		}
		photoScoreUIView.SetActive(true);
		photoScoreTimer = 0;
	}
	
	/// <summary>
	/// Pause is ignored while the laptop, store or home menus are open, and while the player is
	/// placing a pod.
	/// </summary>
	protected virtual void InputPause() {
		if(rewiredPlayer.GetButtonDown("Pause") && !laptopUIObject.activeInHierarchy && !generalStoreUIObject.activeInHierarchy &&
			!homeMenuUIObject.activeInHierarchy && !homeRepairMenuUIObject.activeInHierarchy)
		{
			if(localPlayer != null) {
				if(!localPlayer.isPlacingPodOnGround) {
					togglePause(false);
				}
			} else {
				togglePause(false);
			}
		}
	}

	/// <summary>
	/// True for the frame in which Cancel closed a menu or stopped pod placement; InputLapTop
	/// resets it every frame.
	/// </summary>
	[HideInInspector] public bool cancelAction;
	protected virtual void InputLapTop() {
		cancelAction = false;
		if(rewiredPlayer.GetButtonDown("Cancel")) {
			if(laptopUIObject.activeInHierarchy) {
				cancelAction = true;
				toggleLaptopMenu();
			}
		}
		if(rewiredPlayer.GetButtonDown("Cancel") && generalStoreUIObject.activeInHierarchy) {
			cancelAction = true;
			toggleGeneralStoreMenu(0);
		}
		if(rewiredPlayer.GetButtonDown("Cancel") && homeMenuUIObject.activeInHierarchy) {
			cancelAction = true;
			toggleHomeMenu(Home.HomeInteraction.Rest);
		}
		if(rewiredPlayer.GetButtonDown("Cancel") && homeRepairMenuUIObject.activeInHierarchy) {
			cancelAction = true;
			toggleHomeMenu(Home.HomeInteraction.Repair);
		}
		if(rewiredPlayer.GetButtonDown("Cancel") && localPlayer != null && localPlayer.isPlacingPodOnGround) {
			cancelAction = true;
			localPlayer.cancelPlacingPod();
		}
	}

	public enum CameraInventoryOperation {
		NONE,
		REMOVING_BATTERY,
		INSTALLING_BATTERY
	}

	public enum VotationType {
		NONE,
		SLEEP,
		RESET
	}
	
	public enum ScoreEvent {
		PHOTO,
		DEATH,
		POD,
		TORNADO_PLAYER,
		TORNADO_OBJECT,
		TORNADO_CAR,
		TORNADO_ANIMAL
	}
	[PunRPC]
	public void showScoreEvent(PhotonPlayer author, int scoreValue, ScoreEvent scoreEvent) {
		if(isGameOver) {
			return;
		}
		isScoreEventVisible = true;
		scoreEventUIView.SetActive(isShowingUI);
		if(scoreEventTimer > scoreEventVisibleTime * 5.0f) {
			scoreEventWindow.DataSource.Clear();
		}
		scoreEventTimer = 0;
		scoreEventWindow.DataSource.Add(new ScoreEventLine
		{
			UserName = author != null ? (author.ID == PhotonNetwork.player.ID ? SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Chat.You") + " " + author.NickName : author.NickName) : SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Chat.Information"),
			Score = scoreValue > 0 ? "+" + scoreValue : string.Empty + scoreValue,
			Event = scoreEvent,
			UserTeam = author != null ? TeamExtensions.GetTeam(author) : PunTeams.Team.none
		});
		if(scoreEventWindow.DataSource.Count > 5) {
			while(scoreEventWindow.DataSource.Count > 5) {
				scoreEventWindow.DataSource.RemoveAt(0);
			}
		}
	}

	/// <summary>
	/// Events with a zero score are dropped, except deaths, which are always shown.
	/// </summary>
	public void addScoreEvent(PhotonPlayer author, int scoreValue, ScoreEvent scoreEvent) {
		if(scoreEvent == ScoreEvent.DEATH || scoreValue != 0) {
			photonView.RPC("showScoreEvent", PhotonTargets.All, author, scoreValue, scoreEvent);
		}
	}

	/// <summary>
	/// Publishes this client's ping to its player properties every 5 seconds for the score tab.
	/// </summary>
	private IEnumerator updatePing() {
        while(true) {
            if(GlobalValues.Instance.gameType != GlobalValues.GameType.ONLINE_VERSUS && GlobalValues.Instance.gameType != GlobalValues.GameType.ONLINE_FREE_ROAMING) {
                yield break;
            }
            ScoreExtensions.SetPing(PhotonNetwork.player, PhotonNetwork.GetPing());
            yield return new WaitForSeconds(5);
        }
	}

	/// <summary>
	/// Refreshes the blue, red and neutral tabs 1 second apart, so each tab updates about every 3
	/// seconds; if the teams are not built yet it retries after 1 second.
	/// </summary>
	private IEnumerator updateTeamScoreTab() {
		if(GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_VERSUS ||
			GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING)
		{
			while(true)  {
				if(PunTeams.PlayersPerTeam != null && PunTeams.PlayersPerTeam.ContainsKey(PunTeams.Team.blue)) {
					updateTeamScores(PunTeams.PlayersPerTeam[PunTeams.Team.blue], blueTeamScoreTabWindow);
					yield return new WaitForSeconds(1);
					updateTeamScores(PunTeams.PlayersPerTeam[PunTeams.Team.red], redTeamScoreTabWindow);
					yield return new WaitForSeconds(1);
					updateTeamScores(PunTeams.PlayersPerTeam[PunTeams.Team.none], neutralOnlineTeamScoreTabWindow);
				}
				yield return new WaitForSeconds(1);
			}
		}
	}

	public void explodeGasStation() {
		blownUpGasStations++;
	}

	/// <summary>
	/// In missions, a positive target is met by reaching at least that value, and a zero or
	/// negative target by staying at or below its absolute value: -100 with distance 80 succeeds.
	/// Success is only ever set to true here.
	/// </summary>
	public void updateMissionObjective(MissionValues.MissionObjective missionObjective, int newValue) {
		if(GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION && missionObjective == GlobalValues.Instance.getMissionValues().secondaryObjective) {
			if(GlobalValues.Instance.getMissionValues().secondaryObjectiveValue > 0) { //Greater than value to complete
				if(newValue >= GlobalValues.Instance.getMissionValues().secondaryObjectiveValue) {
					GlobalValues.Instance.getMissionValues().secondaryObjectiveSuccess = true;
				}
			} else { //Less than value to complete - we use abs because it's a negative number
				if(newValue <= Mathf.Abs(GlobalValues.Instance.getMissionValues().secondaryObjectiveValue)) {
					GlobalValues.Instance.getMissionValues().secondaryObjectiveSuccess = true;
				}
			}
		}
	}

	/// <summary>
	/// Sorts the shared PunTeams list in place, overwrites or appends rows, then trims surplus rows
	/// from the end. ConnectionState is -1 for a player no longer in the room, 1 for one who has
	/// voted, and 0 otherwise.
	/// </summary>
	private void updateTeamScores(List<PhotonPlayer> players, PlayerScoreTabWindow playerScoreTabWindow) {
		players.Sort(Scores.SortByScore);
		for(int i = 0; i < players.Count; i++) {
			PhotonPlayer player = players[i];
			PlayerScoreTabLine playerScoreTabLine = new PlayerScoreTabLine
			{
				TotalScore = ScoreExtensions.GetScore(player).ToString(),
				UserName = player != null ? (player.ID == PhotonNetwork.player.ID ? SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Chat.You") + " " + player.NickName : player.NickName) : SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Chat.Information"),
				PhotoScore = ScoreExtensions.GetPhotoScore(player).ToString(),
				PodScore = ScoreExtensions.GetPodScore(player).ToString(),
				DeathCount = ScoreExtensions.GetDeathCount(player).ToString(),
				Ping = ScoreExtensions.GetPing(player).ToString(),
				UserTeam = TeamExtensions.GetTeam(player),
				ConnectionState = PhotonPlayer.Find(player.ID) == null ? -1 : (votationPlayerIds.ContainsKey(TeamExtensions.GetViewId(player)) ? 1 : 0)
			};
			if(playerScoreTabWindow.DataSource.Count > i) {
				playerScoreTabWindow.DataSource[i] = playerScoreTabLine;
			} else {
				playerScoreTabWindow.DataSource.Add(playerScoreTabLine);
			}
		}
		for(int i = playerScoreTabWindow.DataSource.Count-1; i >= 0; i--) {
			if(i >= players.Count) {
				playerScoreTabWindow.DataSource.RemoveAt(i);
			} else {
				break;
			}
		}
	}

	/// <summary>
	/// Without a local player, for example while controlling a tornado, gameplay input counts as
	/// blocked.
	/// </summary>
	public bool allowPlayerInput() {
		if(localPlayer != null) {
			return localPlayer.GetComponent<PlayerInput>().AllowGameplayInput;
		}
		return false;
	}

	/// <summary>
	/// Tabs show only while the button is held; on release every tab hides and the chat view goes
	/// back to its timed visibility.
	/// </summary>
	private void InputScoresTab() {
		if(rewiredPlayer.GetButton("ShowScores") && !isGameOver) {
			if(GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_VERSUS) {
				blueTeamScoreTabUIView.SetActive(true);
				redTeamScoreTabUIView.SetActive(true);
				chatUIView.SetActive(true);
			} else if(GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING) {
				neutralOnlineTeamScoreTabUIView.SetActive(true);
				chatUIView.SetActive(true);
			} else {
				neutralTeamScoreTabUIView.SetActive(true);
			}
		} else {
			blueTeamScoreTabUIView.SetActive(false);
			redTeamScoreTabUIView.SetActive(false);
			neutralOnlineTeamScoreTabUIView.SetActive(false);
			neutralTeamScoreTabUIView.SetActive(false);
			chatUIView.SetActive(isChatVisible);
		}
	}

	/// <summary>
	/// Only online modes have chat. While the input field is open, Submit sends the text; otherwise
	/// the two toggle buttons open it for everyone or for the team only.
	/// </summary>
	protected virtual void InputChat() {
		if(GlobalValues.Instance.gameType != GlobalValues.GameType.ONLINE_VERSUS && GlobalValues.Instance.gameType != GlobalValues.GameType.ONLINE_FREE_ROAMING) {
			return;
		}

		if(isShowingChatInputField()) {
			chatUIView.SetActive(true);
			if(rewiredPlayer.GetButtonDown("SubmitChat")) {
				submitChat();
			}
		} else {
			chatUIView.SetActive(isChatVisible);
			if(rewiredPlayer.GetButtonDown("ToggleAllChat")) {
				toggleChat(true);
			}
			if(rewiredPlayer.GetButtonDown("ToggleTeamChat")) {
				toggleChat(false);
			}
		}
	}

	/// <summary>
	/// Both car panels share the quick chat UI, and one cannot replace the other while it is
	/// showing. Panel 1 lists 3 commands and panel 2 lists 5 radio controls.
	/// </summary>
	public void showCarCommandsControls() {
		if(showingCarControls && selectedCarControlsPanel != 1) {
			return;
		}
		showingCarControls = true;
		selectedCarControlsPanel = 1;
		quickChatUIObject.SetActive(true);
		UpdateCarTextControls(3);
	}

	public void showCarFMRadioControls() {
		if(showingCarControls && selectedCarControlsPanel != 2) {
			return;
		}
		showingCarControls = true;
		selectedCarControlsPanel = 2;
		quickChatUIObject.SetActive(true);
		UpdateCarTextControls(5);
	}

	/// <summary>
	/// Text keys are built from the panel number and a 1-based entry; entries beyond controlsCount
	/// are hidden.
	/// </summary>
	public void UpdateCarTextControls(int controlsCount) {
		quickChatTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.CarControls." + selectedCarControlsPanel + ".Title");
		for(int i = 0; i < quickChatTexts.Length; i++) {
			Text text = quickChatTexts[i].GetComponentInChildren<Text>();
			if(i < controlsCount) {
				text.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.CarControls." + selectedCarControlsPanel + "." + (i+1));
				quickChatTexts[i].gameObject.SetActive(true);
			} else {
				quickChatTexts[i].gameObject.SetActive(false);
			}
		}
	}

	public void hideCarControls() {
		showingCarControls = false;
		quickChatUIObject.SetActive(false);
	}

	/// <summary>
	/// Panel 1 entries are engine, siren and lock; panel 2 entries are volume up, volume down, seek
	/// back, seek forward and radio mode. Other numbers do nothing.
	/// </summary>
	public void selectCarControl(int carControlIndex) {
		if(showingCarControls && localCar != null) {
			if(selectedCarControlsPanel == 1) {
				if(carControlIndex == 1) {
					localCar.toggleEngineRPC(!localCar.isEngineStarted);
				} else if(carControlIndex == 2) {
					localCar.toggleSirenRPC();
				} else if(carControlIndex == 3) {
					localCar.lockCarRPC();
				}
			} else if(selectedCarControlsPanel == 2) {
				if(carControlIndex == 1) {
					localCar.radioPlayer.setRadioVolumeUp();
				} else if(carControlIndex == 2) {
					localCar.radioPlayer.setRadioVolumeDown();
				} else if(carControlIndex == 3) {
					localCar.radioPlayer.changeTrack(CarRadioPlayer.SeekDirection.Backward);
				} else if(carControlIndex == 4) {
					localCar.radioPlayer.changeTrack(CarRadioPlayer.SeekDirection.Forward);
				} else if(carControlIndex == 5) {
					localCar.radioPlayer.toggleRadioMode();
				}
			}
		}
	}

	protected virtual void InputQuickChat() {
		if(GlobalValues.Instance.gameType != GlobalValues.GameType.ONLINE_VERSUS && GlobalValues.Instance.gameType != GlobalValues.GameType.ONLINE_FREE_ROAMING || !gameStarted || showingCarControls) {
			return;
		}
		if(rewiredPlayer.GetButtonDown("QuickChat1")) {
			selectQuickChat(1, 4);
		}
		if(rewiredPlayer.GetButtonDown("QuickChat2")) {
			selectQuickChat(2, 4);
		}
		if(rewiredPlayer.GetButtonDown("QuickChat3")) {
			selectQuickChat(3, 4);
		}
		if(rewiredPlayer.GetButtonDown("QuickChat4")) {
			selectQuickChat(4, 4);
		}
	}

	/// <summary>
	/// Takes two presses. The first opens a panel (1 and 2 for the team, 3 and 4 for everyone); the
	/// second picks an entry within it and sends the key
	/// UI.Ingame.QuickChat.&lt;panel&gt;.&lt;entry&gt;. Pressing 3 then 2 sends panel 3, entry 2 to
	/// all players. It uses the same flood counter as typed chat.
	/// </summary>
	public void selectQuickChat(int quickChatPanel, int controlsCount) {
		if(quickChatUIObject.GetActive()) {
			if(chatSuccesiveCount > maxChatSuccesiveMessages) {
				receiveChat(null, SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Chat.TooMuchMessages"), false);
			} else {
				chatSuccesiveTimer = 0.0f;
				photonView.RPC("receiveQuickChat", PhotonTargets.All, PhotonNetwork.player, "UI.Ingame.QuickChat." + selectedQuickChatPanel + "." + quickChatPanel, isChattingForAllPlayers);
			}
			quickChatUIObject.SetActive(false);
			quickChatTimer = 0.0f;
			selectedQuickChatPanel = 0;
			chatSuccesiveCount++;
		} else {
			selectedQuickChatPanel = quickChatPanel;
			if(selectedQuickChatPanel > 2) {
				isChattingForAllPlayers = true;
			} else {
				isChattingForAllPlayers = false;
			}
			quickChatUIObject.SetActive(true);
			quickChatTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.QuickChat." + selectedQuickChatPanel + ".Title");
			for(int i = 0; i < quickChatTexts.Length; i++) {
				Text text = quickChatTexts[i].GetComponentInChildren<Text>();
				if(i < controlsCount) {
					text.text = "\"" + SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.QuickChat." + selectedQuickChatPanel + "." + (i+1)) + "\"";
					quickChatTexts[i].gameObject.SetActive(true);
				} else {
					quickChatTexts[i].gameObject.SetActive(false);
				}
			}
		}
	}
	
	[PunRPC]
	private void receiveQuickChat(PhotonPlayer author, string textKey, bool isForAllPlayers) {
		if(!isForAllPlayers && TeamExtensions.GetTeam(author) != TeamExtensions.GetTeam(PhotonNetwork.player)) {
			return;
		}
		addChatTextKey(author, textKey, GlobalValues.Instance.gameType != GlobalValues.GameType.ONLINE_FREE_ROAMING || isForAllPlayers);
	}

	/// <summary>
	/// Flips the input field, and gameplay input is blocked while it is open. The placeholder shows
	/// whether the message goes to everyone or only the team; closing clears the typed text.
	/// </summary>
	public void toggleChat(bool isForAll) {
		chatInputField.SetActive(!chatInputField.GetActive());
		if(chatInputField.GetActive()) {
			isChattingForAllPlayers = isForAll;
			if(localPlayer != null) {
				localPlayer.GetComponent<PlayerInput>().AllowGameplayInput = false;
			}
			chatInputField.GetComponent<InputField>().ActivateInputField();
			if(isChattingForAllPlayers) {
				chatInputField.GetComponent<InputField>().placeholder.GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Chat.AllPlaceholder");
			} else {
				chatInputField.GetComponent<InputField>().placeholder.GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Chat.TeamPlaceholder");
			}
		} else {
			if(localPlayer != null) {
				localPlayer.GetComponent<PlayerInput>().AllowGameplayInput = true;
			}
			chatInputField.GetComponent<InputField>().DeactivateInputField();
			chatInputField.GetComponent<InputField>().text = string.Empty;
		}
	}

	//Get InputField text and send it to the other players
	public void submitChat() {
		// The counter rises even for blocked or empty sends, so repeated empty submits also
		// trigger the flood warning.
		if(chatSuccesiveCount > maxChatSuccesiveMessages) {
			receiveChat(null, SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Chat.TooMuchMessages"), false);
		} else {
			chatSuccesiveTimer = 0.0f;
			if(chatInputField.GetComponent<InputField>().text != null && chatInputField.GetComponent<InputField>().text.Length > 0) {
				photonView.RPC("receiveChat", PhotonTargets.All, PhotonNetwork.player, chatInputField.GetComponent<InputField>().text, isChattingForAllPlayers);
			}
		}
		chatSuccesiveCount++;
		chatInputField.SetActive(false);
		if(localPlayer != null) {
			localPlayer.GetComponent<PlayerInput>().AllowGameplayInput = true;
		}
		chatInputField.GetComponent<InputField>().DeactivateInputField();
		chatInputField.GetComponent<InputField>().text = string.Empty;
	}

	/// <summary>
	/// A null author makes it an information line that bypasses team filtering on every client.
	/// </summary>
	public void sendChatInfoText(string text) {
		if(GlobalValues.Instance.gameType != GlobalValues.GameType.ONLINE_VERSUS && GlobalValues.Instance.gameType != GlobalValues.GameType.ONLINE_FREE_ROAMING) {
			return;
		}
		photonView.RPC("receiveChat", PhotonTargets.All, null, text, false);
	}

	public void sendChatDebugText(string text) {
		photonView.RPC("receiveChat", PhotonTargets.All, null, text, false);
	}

	//Send to others the PhotonPlayer who sent the message and the message string
	[PunRPC]
	private void receiveChat(PhotonPlayer author, string text, bool isForAllPlayers) {
		if(author != null && !isForAllPlayers && TeamExtensions.GetTeam(author) != TeamExtensions.GetTeam(PhotonNetwork.player)) {
			return;
		}
		addChatText(author, text, (author == null || GlobalValues.Instance.gameType != GlobalValues.GameType.ONLINE_FREE_ROAMING || isForAllPlayers));
	}

	public bool isShowingChatInputField() {
		return chatInputField.GetActive();
	}

	//Add message and author to UI notice list
	public void addChatText(PhotonPlayer author, string text, bool addToChatList) {
		// Other players' messages become bubbles on every Player object, including inactive ones
		// that FindObjectsOfTypeAll returns. Your own message appears as the local player's
		// thought.
		if(author != null && author.ID != PhotonNetwork.player.ID) {
			Player[] allPlayers = Resources.FindObjectsOfTypeAll<Player>();
			foreach(Player otherPlayer in allPlayers) {
				otherPlayer.showChatBubble(author.ID, text);
			}
		} else if(author != null && author.ID == PhotonNetwork.player.ID && localPlayer != null) {
			localPlayer.think(text);
		}

		if(!addToChatList) {
			return;
		}
		isChatVisible = isShowingUI;
		chatUIView.SetActive(isShowingUI);
		chatTimer = 0.0f;
		chatWindow.DataSource.Add(new ChatLine
        {
            UserName = author != null ? (author.ID == PhotonNetwork.player.ID ? SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Chat.You") + " " + author.NickName : author.NickName) : SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Chat.Information"),
            Message = text,
			Type = author != null ? (author.ID == PhotonNetwork.player.ID ? ChatLineType.Local : ChatLineType.External) : ChatLineType.Information,
			UserTeam = author != null ? TeamExtensions.GetTeam(author) : PunTeams.Team.none
        });
        // A normalized position of 0 is the bottom, so the newest line stays in view.
        chatWindow.ScrollRect.verticalNormalizedPosition = 0f;
	}

	public void addChatTextKey(PhotonPlayer author, string textKey, bool addToChatList) {
		addChatText(author, SmartLocalization.LanguageManager.Instance.GetTextValue(textKey), addToChatList);
	}

	/// <summary>
	/// Acts on closerRealTornado, which must be set. Versus shares the discovery with teammates and
	/// the master; other modes mark it locally.
	/// </summary>
	public void discoverTornado() {
		if(GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_VERSUS) {
			photonView.RPC("discoverTornado", PhotonTargets.All, closerRealTornado.GetComponent<PhotonView>().viewID, PhotonNetwork.player);
		} else {
			closerRealTornado.discover();
		}
	}

	[PunRPC]
	private void discoverTornado(int tornadoId, PhotonPlayer otherPlayer) {
		if(TeamExtensions.GetTeam(otherPlayer) == TeamExtensions.GetTeam(PhotonNetwork.player)) {
			foreach(Tornado tornado in tornados) {
				if(tornado.GetComponent<PhotonView>().viewID == tornadoId) {
					tornado.discover();
					if(otherPlayer.ID != PhotonNetwork.player.ID && Vector3.Distance(localPlayer.transform.position, tornado.transform.position) > discoverTornadoDistance) {
						CarTornado[] carTornados = FindObjectsOfType<CarTornado>();
						foreach(CarTornado car in carTornados) {
							car.walkieTalkieSpeak(string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Radio.OtherDiscoverTornado"), otherPlayer.NickName, PhotonNetwork.player.NickName));
						}
					}
				}
			}
		}
		if(PhotonNetwork.isMasterClient) {
			if(TeamExtensions.GetTeam(otherPlayer) == PunTeams.Team.red) {
				redDiscoveredTornados.Add(tornadoId);
			} if(TeamExtensions.GetTeam(otherPlayer) == PunTeams.Team.blue) {
				blueDiscoveredTornados.Add(tornadoId);
			} if(TeamExtensions.GetTeam(otherPlayer) == PunTeams.Team.none) {
				neutralDiscoveredTornados.Add(tornadoId);
			}
		}
	}

	/// <summary>
	/// Points UniStorm's player, camera and effect systems at the tornado controller and turns
	/// UniStorm on.
	/// </summary>
	public void setTornadoController(TornadoController controller) {
		localTornadoController = controller;
		unistorm.PlayerObject = controller.gameObject;
		unistorm.cameraObject = controller.mainCamera.gameObject;
		unistorm.rain = controller.rain;
		unistorm.rainMist = controller.rainMist;
		unistorm.rainSplashes = controller.rainSplashes;
		unistorm.snow = controller.snow;
		unistorm.butterflies = controller.butterflies;
		unistorm.snowMistFog = controller.snowMistFog;
		unistorm.windyLeaves = controller.windyLeaves;
		unistorm.LightningSystem = controller.lightningBolt;
		unistorm.enabled = true;
	}

	/// <summary>
	/// Points the snapshot system, UniStorm effects, lightning camera and map follow target at the
	/// newly spawned local player.
	/// </summary>
	public void setPlayer(Player player) {
		localPlayer = player;
		snapshotScript.player = localPlayer;
		snapshotScript.cameraFlash = localPlayer.cameraFlash;
		snapshotScript.snapshotCamera = localPlayer.mainCamera;
		snapshotScript.gameObject.SetActive(true);
		unistorm.PlayerObject = localPlayer.gameObject;
		unistorm.cameraObject = localPlayer.mainCamera.gameObject;
		unistorm.rain = localPlayer.rain;
		unistorm.rainMist = localPlayer.rainMist;
		unistorm.rainSplashes = localPlayer.rainSplashes;
		unistorm.snow = localPlayer.snow;
		unistorm.butterflies = localPlayer.butterflies;
		unistorm.snowMistFog = localPlayer.snowMistFog;
		unistorm.windyLeaves = localPlayer.windyLeaves;
		unistorm.LightningSystem = localPlayer.lightningBolt;

		//This deactivating and activating of unistorm fixes a bug when the player is frozen waiting for another player to join
		if(unistorm.enabled) {
			unistorm.InitializeUniStorm();
		} else {
			unistorm.enabled = true;
		}
		
		lightning.Camera = localPlayer.mainCamera;
		mapCamera.GetComponent<FollowObject>().followingObject = localPlayer.transform;
	}

	public void addOtherPlayer(Player player) {
		otherPlayers.Add(player);
	}

	public void removeOtherPlayer(Player player) {
		otherPlayers.Remove(player);
	}

	public void setCar(CarTornado car) {
		localCar = car;
	}

	public Player getLocalPlayer() {
		return localPlayer;
	}

	public TornadoController getLocalTornadoController() {
		return localTornadoController;
	}

	public CarTornado getLocalCar() {
		return localCar;
	}

	/// <summary>
	/// Prunes destroyed entries, then adds the tornado only if it is not already listed.
	/// </summary>
	public void addTornado(Tornado tornado) {
		updateTornadosList();
		if(!tornados.Contains(tornado)) {
			tornados.Add(tornado);
		}
	}

	/// <summary>
	/// After removal the tornado's spawner rechecks its count, then destroyed entries are pruned.
	/// </summary>
	public void removeTornado(Tornado tornado) {
		if(tornado == null) {
			return;
		}
		tornados.Remove(tornado);
		int tornadoSpawnerId = tornado.spawnerId;
		updateTornadoSpawner(tornadoSpawnerId);
		updateTornadosList();
	}

	/// <summary>
	/// A spawner ID of -1 makes every tornado spawner recheck.
	/// </summary>
	public void updateTornadoSpawner(int tornadoSpawnerId) {
		foreach(TornadoSpawner spawner in tornadoSpawners) {
			if(spawner.GetInstanceID() == tornadoSpawnerId || tornadoSpawnerId == -1) {
				spawner.checkTornadoesCount();
			}
		}
	}

	/// <summary>
	/// Returns the live list, so callers see later additions and removals.
	/// </summary>
	public List<Tornado> getTornados() {
		return tornados;
	}
	/// <summary>
	/// Takes a radar snapshot in list order, one entry per tornado currently listed.
	/// </summary>
	public Tornado.TornadoRadar[] getRadarTornados() {
		Tornado.TornadoRadar[] tornadoRadarArray = new  Tornado.TornadoRadar[tornados.Count];
		for (int i = 0; i < tornados.Count; i++)
		{
			tornadoRadarArray[i] = new Tornado.TornadoRadar(tornados[i]);
		}
		return tornadoRadarArray;
	}

	/// <summary>
	/// Prunes destroyed entries and returns a new list of the given type only.
	/// </summary>
	public List<Tornado> getSpecifiedTornados(Tornado.TornadoType tornadoType) {
		updateTornadosList();
		List<Tornado> specifiedTornados = new List<Tornado>();
		foreach(Tornado tornado in tornados) {
			if(tornado != null && tornado.tornadoType == tornadoType) {
				specifiedTornados.Add(tornado);
			}
		}
		return specifiedTornados;
	}

	public void addPlayerSpawner(PlayerSpawner playerSpawner) {
		playerSpawnersList.Add(playerSpawner);
	}

	public void addCarSpawner(CarSpawner carSpawner) {
		carSpawnersList.Add(carSpawner);
	}

 	public void addTornadoSpawner(TornadoSpawner tornadoSpawner) {
		tornadoSpawners.Add(tornadoSpawner);
	}
	
	public void addEntitySpawner(EntitySpawner entitySpawner) {
		entitySpawners.Add(entitySpawner);
	}

	/// <summary>
	/// Shared by the pause menu and the laptop, store and home menus, which all toggle it. Time
	/// scale stops only in single-player game types.
	/// </summary>
	public bool isPause = false;
	/// <summary>
	/// While paused, unpausing works only from the pause menu's root with its main menu shown. It
	/// also closes chat, blocks gameplay input and frees the cursor.
	/// </summary>
	public void togglePause(bool fromMenu) {
		if(isPause) {
			if(!GetComponent<PauseUIMenu>().isRootMenu() || !GetComponent<PauseUIMenu>().MainMenu.activeInHierarchy) {
				return;
			}
		}
		isPause = !isPause;
		if(GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION || GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_FREE_ROAMING || GlobalValues.Instance.gameType == GlobalValues.GameType.NONE) {
			Time.timeScale = isPause ? 0.0f : 1.0f;
		}
		GetComponent<PauseUIMenu>().toggleMenu();
		if(isShowingChatInputField()) {
			toggleChat(false);
		}
		if(localPlayer != null) {
			localPlayer.GetComponent<PlayerInput>().AllowGameplayInput = !isPause;
		}
		changeCursorLock(!isPause);
	}

	/// <summary>
	/// Each menu toggle flips isPause as well as its own panel, and the shop index resets to 0 on
	/// every toggle.
	/// </summary>
	public void toggleLaptopMenu() {
		isPause = !isPause;
		laptopUIObject.SetActive(!laptopUIObject.activeInHierarchy);
		laptopUIObject.GetComponent<LaptopUIMenu>().shopIndex = 0;
		if(isShowingChatInputField()) {
			toggleChat(false);
		}
		if(localPlayer != null) {
			localPlayer.GetComponent<PlayerInput>().AllowGameplayInput = !laptopUIObject.activeInHierarchy;
		}
		changeCursorLock(!laptopUIObject.activeInHierarchy);
	}
	
	public void toggleGeneralStoreMenu(int storeIndex) {
		isPause = !isPause;
		generalStoreUIObject.SetActive(!generalStoreUIObject.activeInHierarchy);
		generalStoreUIObject.GetComponent<LaptopUIMenu>().shopIndex = storeIndex;
		if(isShowingChatInputField()) {
			toggleChat(false);
		}
		changeCursorLock(!generalStoreUIObject.activeInHierarchy);
	}

	public void toggleHomeMenu(Home.HomeInteraction homeInteraction) {
		isPause = !isPause;
		if(isShowingChatInputField()) {
			toggleChat(false);
		}
		if(homeInteraction == Home.HomeInteraction.Rest) {
			homeMenuUIObject.SetActive(!homeMenuUIObject.activeInHierarchy);
			changeCursorLock(!homeMenuUIObject.activeInHierarchy);
		}
		if(homeInteraction == Home.HomeInteraction.Repair) {
			homeRepairMenuUIObject.SetActive(!homeRepairMenuUIObject.activeInHierarchy);
			changeCursorLock(!homeRepairMenuUIObject.activeInHierarchy);
		}
	}

	/// <summary>
	/// Controller input keeps the cursor locked. With a player the lock goes through PlayerInput;
	/// otherwise the cursor is locked or confined to the window directly.
	/// </summary>
	public void changeCursorLock(bool isLocked) {
		InputControl.eInputState inputMode = GlobalValues.Instance.inputMode;
		switch (inputMode) {
			case InputControl.eInputState.Controller: {
				isLocked = true;
			}
			break;
		}
		if(localPlayer != null) {
			localPlayer.GetComponent<PlayerInput>().lockCursor(isLocked);
			Cursor.visible = !isLocked;
		} else {
			Cursor.visible = !isLocked;
			Cursor.lockState = isLocked ? CursorLockMode.Locked : CursorLockMode.Confined;
		}
	}

	/// <summary>
	/// Built once, the first time it is requested while still zero. Each later call clamps it again
	/// to plus or minus GlobalValues' map size.
	/// </summary>
	private Rect playableMapRect = Rect.zero;
	/// <summary>
	/// Spans mapSquareSize on each side of mapCenter, clamped to plus or minus
	/// GlobalValues.mapSquareSize. A center of (1000, 0) with size and limit 2048 gives x from
	/// -1048 to 2048 after the clamp.
	/// </summary>
	public Rect getPlayableSquare() {
		if(playableMapRect == Rect.zero) {
			float halfSize = mapSquareSize;
			playableMapRect = new Rect(mapCenter.x - halfSize, mapCenter.y - halfSize, halfSize * 2, halfSize * 2);
		}
		playableMapRect.yMax = Mathf.Min((float)GlobalValues.Instance.mapSquareSize, playableMapRect.yMax);
		playableMapRect.xMax = Mathf.Min((float)GlobalValues.Instance.mapSquareSize, playableMapRect.xMax);
		playableMapRect.yMin = Mathf.Max((float)-GlobalValues.Instance.mapSquareSize, playableMapRect.yMin);
		playableMapRect.xMin = Mathf.Max((float)-GlobalValues.Instance.mapSquareSize, playableMapRect.xMin);
		return playableMapRect;
	}

	/// <summary>
	/// Free roaming uses the first spawner with index 0; versus needs a matching team index and
	/// team; other modes take the first registered spawner. Returns null when nothing matches.
	/// </summary>
	public PlayerSpawner getLocalPlayerRespawner() {
		foreach(PlayerSpawner playerSpawner in playerSpawnersList) {
			if(GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING || GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_FREE_ROAMING) {
				if(playerSpawner.playerIndex == 0) {
					return playerSpawner;
				}
			} else {
				if(GlobalValues.Instance.gameType != GlobalValues.GameType.ONLINE_VERSUS || (playerSpawner.playerIndex == localPlayerTeamGameIndex && playerSpawner.team == TeamExtensions.GetTeam(PhotonNetwork.player))) {
					return playerSpawner;
				}
			}
		}
		return null;
	}

    /// <summary>
    /// Announces the departure, keeps the departed player's score through Scores, respawns the
    /// local player if needed, and lets the local car remove the player from its seats.
    /// </summary>
    public void OnPhotonPlayerDisconnected(PhotonPlayer player) {
        receiveChat(null, string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Network.PlayerDisconnect"), player.NickName), false);
        scores.addDisconnectedScore(player);
        checkPlayerExistence();
        if(localCar != null) {
        	localCar.checkDisconnectedPlayer(player);
        }
    }
    
    /// <summary>
    /// Only announces the arrival; the newcomer requests the game state itself through
    /// retrieveGameValues.
    /// </summary>
    public void OnPhotonPlayerConnected(PhotonPlayer player) {
        receiveChat(null, string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.Network.PlayerConnect"), player.NickName), false);
    }

	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
	}
}
