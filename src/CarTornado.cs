/*
 * Runs one networked pickup in a Photon room. The instance whose photonView is mine simulates
 * fuel, damage, flat tires, mud, hail, refuelling and timed repairs, while every other copy
 * follows the owner through OnPhotonSerializeView and RPCs. Start splits the two roles: a
 * non-owner copy asks the owner for retrieveCarInfo, which answers with updateCarInfo and then
 * updatePosition. Update runs cockpit visuals, warnings, wind and turn icons for every copy, then
 * returns early on non-owner copies before the owner-only simulation. Timed actions are started by
 * public methods that set a flag and GameController.Instance.isPause, and Update finishes them and
 * clears the pause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using EVP;

public class CarTornado : Photon.MonoBehaviour
{
    /// <summary>
    /// Fuel cap shared by every car. Fuel is kept in the same units, so getFuelDecimalPercent
    /// divides by it and refuelling stops at it.
    /// </summary>
    public static int FuelMaxValue = 100;
    /// <summary>
    /// Threshold for offering a refill. startFuelRefill starts only when fuel is below it, and the
    /// fuel prompt in a fuel zone shows only below it, but a refill that has started keeps going up
    /// to FuelMaxValue.
    /// </summary>
    public static int FuelRefillValue = 95;
    /// <summary>
    /// Fuel units one portable can delivers. refuelQuantity counts units added during the current
    /// refill, and when it reaches this value outside a fuel zone the refill ends and one can is
    /// removed.
    /// </summary>
    public static int portableFuelTankQuantity = 25;

    /// <summary>
    /// Seconds a push lasts. Update gives an impulse each time the whole-second part of
    /// pushInMudTimer advances by 2, so with 8 the car is shoved at 2, 4, 6 and 8 seconds and freed
    /// once the timer passes 8.
    /// </summary>
    public float pushInMudTime = 8f;
    /// <summary>
    /// Seconds the engine must idle in neutral, tracked in stuckInMudTimer, before shifting out of
    /// neutral can get the car stuck; updateGear makes the comparison.
    /// </summary>
    private float stuckInMudTime = 5f;
    /// <summary>
    /// Chance, from 0 to 1, that a qualifying shift out of neutral in rain on soft ground leaves
    /// the car stuck.
    /// </summary>
    public float stuckInMudProbability = 0.25f;

    /// <summary>
    /// Set true by startEngine once the start delay ends, and false by toggleEngine when stopping.
    /// Gusts of wind and the neutral idle timer depend on it.
    /// </summary>
    public bool isEngineStarted = false;

    private GameController gameController;
    public TruckController truckController;

    /// <summary>
    /// Mount points for the pod models; updatePods clamps tornadoPodsCount to their number.
    /// </summary>
    public Transform[] tornadoPodsPositions;
    public GameObject tornadoPodPrefab;
    /// <summary>
    /// Spawned pod objects, element i sitting under tornadoPodsPositions[i]. updatePods adds and
    /// removes entries so the list length matches tornadoPodsCount.
    /// </summary>
    private List<GameObject> tornadoPodsObjects = new List<GameObject>();
    public Transform[] portableGasPositions;
    /// <summary>
    /// Cans carried. A positive count lets the car refuel outside a fuel zone; updatePortableGas
    /// clamps it to portableGasPositions.Length and shows that many can objects.
    /// </summary>
    public int portableGasCount = 0;
    public Transform[] replacementTirePositions;

    private VehicleController vehicleController;
    private VehicleAudio vehicleAudio;

    //smoke and fire
    public ParticleSystem[] damageSmokeParticles;
    public AudioSource damagedEngineAudioSource;

    /// <summary>
    /// The left source plays for gusts with a positive target and the right source for the others,
    /// as set in updateGustsOfWind.
    /// </summary>
    public AudioSource leftGustsOfWindAudioSource, rightGustsOfWindAudioSource;

    /// <summary>
    /// Prefab spawned at the car's position on every client when the car explodes; nothing is
    /// spawned when it is unset.
    /// </summary>
    public GameObject deathInstanciate;

    /// <summary>
    /// Sources whose pitch reduceCarSounds lowers; entries found destroyed are removed from the
    /// list as it is walked.
    /// </summary>
    public List<AudioSource> carModifierSounds = new List<AudioSource>();

    /// <summary>
    /// Photon view ids of the seated players, -1 while the seat is free. The seat RPCs are sent to
    /// the owner, so these are set on the owner's copy; enterTornado, breakWindows, damage and the
    /// ejection methods read them.
    /// </summary>
    private int driverPlayerId = -1, copilotPlayerId = -1;

    /// <summary>
    /// True between enterTornado and exitTornado. While it is set, Update skips the spoken stuck,
    /// fuel and damage warnings.
    /// </summary>
    private bool isInsideTornado = false;

    //car controls and interior
    public GameObject rightHand, leftHand;
    public Renderer[] handsRenderers;
    public GameObject DriverSeat;
    public Transform DriverCamera;
    public CarCharacterUpdator DriverCharacter;
    public GameObject CopilotSeat;
    public Transform CopilotCamera;
    public CarCharacterUpdator CopilotCharacter;

    public GameObject carLaptopMeshRoot, carLaptopScreen, carWalkieTalkieMeshObject, carWalkieTalkieUIObject;
    public Text carWalkieTalkieLabelText;

    public Transform interactPosition, enginePosition;
    /// <summary>
    /// Wheel meshes by role: [0] and [1] go to LOD levels 0 and 1 of a sound wheel, and [2] goes to
    /// both levels of a flat one, as used in toggleFlatTire.
    /// </summary>
    public Mesh[] lodWheelMesh;

    /// <summary>
    /// tornadoPodsCount is replaced in Start by the value from GlobalValues, and on remote copies
    /// by updateCarInfo or updatePodsInfo.
    /// </summary>
    public int tornadoPodsCount = 2, replacementTireCount = 1;

    /// <summary>
    /// Health ceiling. Health is reset to it in Start and after an engine repair, and the warning
    /// levels and repair cost are computed relative to it.
    /// </summary>
    public float maxHealth = 1000f;

    /// <summary>
    /// Wheel angle last received from the owner; remote copies ease the steering wheel toward it in
    /// Update.
    /// </summary>
    private float networkWheelAngle;

    /// <summary>
    /// True while any entry of flatTires is true; toggleFlatTire recomputes it after each change.
    /// </summary>
    public bool hasFlatTires = false;
    /// <summary>
    /// One flag per wheel, indexed like vehicleController.wheels, and allocated with four entries
    /// in Start.
    /// </summary>
    public bool[] flatTires;
    /// <summary>
    /// Per-wheel wear buffer starting at 1. Each hard hit above 10 speed takes flatTiresUseValue
    /// off it. Only a wheel whose buffer has reached exactly 0 rolls for a flat, and when a tire
    /// goes flat all four buffers are refilled to 1.
    /// </summary>
    private float[] flatTiresUses;
    private float flatTiresUseValue = 0.1f;

    /// <summary>
    /// Fetched in Start. toggleEngine, startEngine and the seat methods switch and scale it.
    /// </summary>
    [HideInInspector]
    public CarRadioPlayer radioPlayer;

    /// <summary>
    /// Team of the owning player. The owner reads it in Start and remote copies receive it in
    /// updateCarInfo; it drives the interior tint, the name backgrounds and the map marker.
    /// </summary>
    private PunTeams.Team carTeam;
    /// <summary>
    /// Set in OnEnable so that the first stream received after enabling snaps the car to the sent
    /// pose instead of easing toward it.
    /// </summary>
    private bool firstTake;

    //car info
    private int playersEjected, currentPlayersEjected;
    /// <summary>
    /// damageTimer counts seconds since the last impact that was allowed to hurt the car. onImpact
    /// ignores impacts until it reaches damageEnableTime, so collisions within 1 second of a
    /// counted one deal nothing.
    /// </summary>
    private float damageTimer = 0f, damageEnableTime = 1f;

    /// <summary>
    /// Cabin object currently highlighted. selectInteriorObject compares against it and returns
    /// early when nothing changes.
    /// </summary>
    private InteriorObjectSelected interiorObjectSelected = InteriorObjectSelected.NONE;

    /// <summary>
    /// Progress timers for timed actions and their limits in seconds: the walkie-talkie text hides
    /// after 4, a tire change finishes after 10 and an engine repair finishes after 5.
    /// </summary>
    private float walkieTalkieTimer = 0f, walkieTalkieVisibleTime = 4f,
        changeTireTimer = 0f, changeTireTime = 10f,
        repairTimer = 0f, repairTime = 5f;

    /// <summary>
    /// Hides only the prompt, child 0 of each changingTireUI entry, while the per-wheel marker
    /// stays visible; cleared when a tire change finishes.
    /// </summary>
    [HideInInspector]
    public bool hideChangingTireUI = false;
    public GameObject[] changingTireUI;

    /// <summary>
    /// Set through setInsideRepairZone and setOutsideRepairZone; Update shows repairUI only while
    /// inside the zone and below maxHealth.
    /// </summary>
    public bool insideRepairZone = false;
    [HideInInspector]
    public bool hideRepairUI = false;
    public GameObject repairUI;

    //let's make compass gameObject active or inactive by configuration
    public GameObject[] windCompassParts;

    public GameObject windArrow;
    public Text windSpeedText;

    /// <summary>
    /// windTimer starts at 2, so the first Update already reaches the sampling threshold and fills
    /// windAngle and windSpeed.
    /// </summary>
    private float windAngle, windSpeed, windTimer = 2f;
    /// <summary>
    /// Volume scale for gust audio. The actual volume also multiplies gustsOfWindTimer and the
    /// absolute gust force.
    /// </summary>
    public float gustsOfWindMaxVolume = 0.2f;
    /// <summary>
    /// Current side force of a gust. updateGustsOfWind eases it toward targetGustsOfWind, then back
    /// to 0, and sets it to 0 at once when gust conditions end.
    /// </summary>
    [HideInInspector]
    public float gustsOfWindForce;
    /// <summary>
    /// gustsOfWindTime is the current wait or hold period. gustsOfWindMinTime keeps its default of
    /// 0, so a gust is held for a random 0 to 3 seconds.
    /// </summary>
    private float targetGustsOfWind, gustsOfWindTimer, gustsOfWindTime, gustsOfWindMinTime, gustsOfWindMaxTime = 3f;
    private bool isReceivingGustsOfWind = false;
    /// <summary>
    /// Range for the random quiet period that starts once a gust has been held for its full time.
    /// </summary>
    private float betweenGustsOfWindMinTime = 2f, betweenGustsOfWindMaxTime = 5f;

    public GameObject GPS;
    /// <summary>
    /// dustValue is the dirt level passed to truckController.SetDust. It rises by 0.04 per second
    /// of fast driving on soft ground and is capped at 4, with dustTimer pacing the steps.
    /// </summary>
    private float dustValue = 0f, dustTimer = 0f;

    public GameObject fuelUI;

    /// <summary>
    /// Damage level last applied to the smoke and engine sound. The starting -1 makes the first
    /// Update apply the current level, whatever it is.
    /// </summary>
    private int lastDamageState = -1;

    /// <summary>
    /// Fuel level in FuelMaxValue units; the owner streams it to remote copies.
    /// </summary>
    public float fuel = 100f;
    /// <summary>
    /// Fuel burned per second at full throttle above 10 speed. Start cuts it by a quarter in free
    /// roaming games.
    /// </summary>
    public float fuelConsomption = 0.5f;
    private float fuelTimer;
    /// <summary>
    /// Hides only the prompt child of fuelUI; entering a fuel zone clears it.
    /// </summary>
    [HideInInspector]
    public bool hideFuelUI = false;

    public Transform fuelPosition;
    public Transform rainDetectionPosition;
    /// <summary>
    /// Seconds the current push has lasted; reset to 0 when the push completes.
    /// </summary>
    [HideInInspector]
    public float pushInMudTimer = 0f;
    /// <summary>
    /// Whole second of pushInMudTimer at which the last impulse was given.
    /// </summary>
    [HideInInspector]
    public int lastPushTime = 0;
    /// <summary>
    /// Seconds spent idling in neutral with the engine on. Update resets it to 0 in any other gear
    /// or with the engine off, and updateGear compares it with stuckInMudTime.
    /// </summary>
    private float stuckInMudTimer = 0f;

    /// <summary>
    /// Set by startPushingCar; while it is true, Update advances the push.
    /// </summary>
    [HideInInspector]
    public bool isBeingPushed = false;

    /// <summary>
    /// Speed received from the owner. getSpeed and getSpeedInKMH return it on remote copies.
    /// </summary>
    private float onlineSpeed;

    /// <summary>
    /// Current health. It can go below 0, which wrecks the car, and the owner streams it to remote
    /// copies.
    /// </summary>
    public float health = 1000f;

    /// <summary>
    /// Static object that OnCollisionEnter just gave physics. The next counted onImpact sees it,
    /// skips damage and clears it.
    /// </summary>
    private GameObject hitStaticObject;

    public GameObject frontLight, sirenLight;

    public GameObject glassCracksParent;
    public List<GameObject> glassCracks;
    /// <summary>
    /// Crack objects not shown yet. Hail draws from this pool, and once it is empty the next crack
    /// event breaks the windshield instead. repairWindows refills it from glassCracks.
    /// </summary>
    private List<GameObject> tmpGlassCracks;
    public AudioSource brokenGlassesAudioSource;
    public AudioClip[] glassCrackAudioClips;

    public AudioSource startEngineAudioSource;
    public AudioClip startEngineAudioClip;
    public AudioClip lockDoorAudioClip;

    /// <summary>
    /// Current light and siren states. toggleLightRPC and toggleSirenRPC send their negation, and
    /// retrieveCarInfo passes them to joining copies.
    /// </summary>
    [HideInInspector]
    public bool isLightEnabled = true, isSirenEnabled = true;

    /// <summary>
    /// Damage dealt per hail hit. One hit lands every hailDamageTime seconds while the car is
    /// exposed and above half health.
    /// </summary>
    public float hailDamage = 15f;
    /// <summary>
    /// Hail cracks use five times this period.
    /// </summary>
    public float hailDamageTime = 5f;//seconds after each damage

    /// <summary>
    /// Horn source, also used to play the lock sound. Its clip is chosen by hornSoundIndex.
    /// </summary>
    public AudioSource hornAudioSource;
    public AudioClip[] hornAudioClips;
    private int hornSoundIndex = 0;
    /// <summary>
    /// A honk is accepted while hornSuccesiveCount is at most this value, so up to four honks go
    /// through before the burst limit blocks further ones.
    /// </summary>
    private int maxHornSuccesiveUses = 3;
    /// <summary>
    /// hornSuccesiveTimer counts seconds since the last accepted honk. After hornSuccesiveMaxTime,
    /// Update resets the count.
    /// </summary>
    private float hornSuccesiveTimer = 0f, hornSuccesiveMaxTime = 5f;
    private int hornSuccesiveCount = 0;

    public AudioSource turnSignalAudioSource;
    /// <summary>
    /// A one-sided turn signal is switched off automatically once turnSignalTimer passes
    /// turnSignalMaxTime.
    /// </summary>
    private float turnSignalTimer = 0f, turnSignalMaxTime = 5f;

    /// <summary>
    /// While true, Update applies hail damage and windshield cracks. While false, both hail timers
    /// are reset to 0.
    /// </summary>
    public bool isInsideHail;

    /// <summary>
    /// hailTimer paces damage hits and hailCracksTimer paces new cracks.
    /// </summary>
    private float hailTimer = 0f;
    private float hailCracksTimer = 0f;

    //start engine and turn on the lights, siren, etc
    private bool isStartingEngine = false;
    /// <summary>
    /// The start sequence lasts startEngineTime seconds, and the dashboard lights at half of it,
    /// 0.7 seconds here.
    /// </summary>
    private float startEngineTimer = 0f, startEngineTime = 1.4f;

    /// <summary>
    /// Red and blue channel values of the siren light, recomputed each frame from sine waves.
    /// </summary>
    private float currentSirensRed, currentSirensBlue;
    /// <summary>
    /// Alpha of the blinking warning icon, and whether it is currently rising (true) or falling.
    /// </summary>
    private float warningIconAlpha = 0f;
    private bool isWarningIconOn = true;

    public Image warningIcon;
    /// <summary>
    /// Sprites for the single warning icon; Update picks one by priority.
    /// </summary>
    public Sprite warningFuelSprite, warningDamageSprite, warningStuckInMudSprite, warningFlatTireSprite;

    public Image lightIcon, sirenIcon, lockIcon;
    public Image leftTurnIcon, rightTurnIcon;

    /// <summary>
    /// Direction of the current turn icon fade: false fades from disabled to enabled and true fades
    /// back. It flips every 0.5 seconds.
    /// </summary>
    public bool isTurnIconBlinking = false;

    /// <summary>
    /// Seconds into the current half-cycle of the turn icon fade.
    /// </summary>
    private float turnIconBlinkTimer = 0f;
    private int turnSignalActivated = -1;//-1 = not activated, 0 = left, 1 = both, 2 = right

    public Text gearBoxR, gearBoxN, gearBoxD;
    /// <summary>
    /// Last gear seen by updateGear, clamped to at most 1, so -1 or lower means reverse, 0 means
    /// neutral and 1 means any forward gear.
    /// </summary>
    private int lastGear = 0;

    /// <summary>
    /// isChangingGear sends the right hand to the gear lever until it gets within 0.05.
    /// areBothHandsOnWheel chooses between the resting grip and the relaxed one-hand pose.
    /// </summary>
    private bool isChangingGear = false, areBothHandsOnWheel = true;
    /// <summary>
    /// gearBoxSwitchSpeed scales the hand Lerp factor per second. handsPoseTimer counts steady
    /// driving toward the next roll for the relaxed pose.
    /// </summary>
    private float gearBoxSwitchSpeed = 10f, handsPoseTimer = 0f;

    public Transform gearBoxHandPosition, topWheelHandPosition;

    /// <summary>
    /// Local hand positions captured in Start; the two-hand grip eases back to them.
    /// </summary>
    private Vector3 leftHandInitialPosition, rightHandInitialPosition;

    public Color enabledIconColor, disabledIconColor;

    /// <summary>
    /// Fuel units added since the current refill started, compared with portableFuelTankQuantity to
    /// decide when a can is used up.
    /// </summary>
    private float refuelQuantity = 0f;

    /// <summary>
    /// Set through setInsideFuelZone and setOutsideFuelZone.
    /// </summary>
    [HideInInspector]
    public bool insideFuelZone = false;

    /// <summary>
    /// True from startFuelRefill until the refill ends or stopFuelRefill is called; Update adds
    /// fuel only while it is set.
    /// </summary>
    private bool refillingFuel = false;

    public GameObject windowRain;
    /// <summary>
    /// The owner copies it from GlobalValues in Start and remote copies get it from updateCarInfo;
    /// changeLight and changeSiren switch on it.
    /// </summary>
    private VehicleType vehicleType;

    //chat related fields
    private float chatDurationInSeconds = 5f, driverChatTimeRemaining = 0f, copilotChatTimeRemaining = 0f;

    //other fields
    private Vector3 networkTransformPosition = Vector3.zero;
    /// <summary>
    /// Pose received from the owner. A zero position together with identity rotation means nothing
    /// has arrived yet, so Update does not ease toward them.
    /// </summary>
    private Quaternion networkTransformRotation = Quaternion.identity;

    //flags
    public bool isDriverSeatFree = true;
    /// <summary>
    /// Seat occupancy, changed by the seat RPCs on the owner and streamed to remote copies.
    /// </summary>
    public bool isCopilotSeatFree = true;
    /// <summary>
    /// True while a driver is seated on this copy, set in enterCar and cleared in exitCar. It gates
    /// the hand animation, the mirrors and the spoken warnings.
    /// </summary>
    [HideInInspector]
    public bool vehicleIsActive = false;
    /// <summary>
    /// Recomputed every frame by a 15 unit upward raycast on the Default layer from
    /// rainDetectionPosition. Hail damage and cracks are skipped while it is true.
    /// </summary>
    [HideInInspector]
    public bool isProtectedFromPrecipitations = false;
    /// <summary>
    /// Set by breakWindows and cleared by repairWindows. While it is true, further break calls and
    /// hail cracks are skipped.
    /// </summary>
    [HideInInspector]
    public bool windowsAreBroken = false;
    /// <summary>
    /// Text and time of the last walkieTalkieSpeak call, kept for other readers.
    /// </summary>
    [HideInInspector]
    public string lastWalkieTalkieText;
    [HideInInspector]
    public float lastWalkieTalkieTime = 0f;

    public Material teamMapMarkerMaterial;
    public GameObject mapMarker;
    /// <summary>
    /// Map marker scale and fixed height from Start, kept so changeCarColor can shrink and lower
    /// the marker for other players' cars relative to the originals.
    /// </summary>
    private Vector3 initialMapMarkerScale;
    private int initialMapMarkerYPosition;

    public Texture icon;
    /// <summary>
    /// OnGUI draws the seat icon only when the local player is farther than minIconDistance and
    /// nearer than maxIconDistance, at iconSize pixels square.
    /// </summary>
    public float minIconDistance = 150f, maxIconDistance = 1000f, iconSize = 20f;

    /// <summary>
    /// carDestructibles break together on a full window break and windshieldDestructibles when only
    /// the windshield goes; repairWindows repairs both sets.
    /// </summary>
    public Destructible[] carDestructibles, windshieldDestructibles;
    /// <summary>
    /// Guards explode so the death effect and the ejection run once, and lets playerEjected count
    /// only after an explosion.
    /// </summary>
    private bool hasExploded = false;
    /// <summary>
    /// Timed action flags. Update advances repairTimer or changeTireTimer while they are set.
    /// </summary>
    [HideInInspector]
    public bool isRepairingEngine = false, isRepairingFlatTire = false;
    /// <summary>
    /// Wheel index passed to changeTire, restored from flat when the change finishes.
    /// </summary>
    private int repairingTireIndex = 0;

    /// <summary>
    /// Renderers whose materials with Interior in their name get the team colour in changeCarColor.
    /// </summary>
    public SkinnedMeshRenderer[] teamColorRenderers;

    /// <summary>
    /// Exit points. Their distance from the seat cameras sets how far the spawn-blocked sphere
    /// casts reach.
    /// </summary>
    public Transform driverSpawn, copilotSpawn;

    public GameObject driverInfoCanvas;
    public Image driverNameBackground;
    public Text driverNameLabelText;
    public GameObject driverChatBubbleUIObject;
    public Text driverChatBubbleLabelText;

    public GameObject copilotInfoCanvas;
    public Image copilotNameBackground;
    public Text copilotNameLabelText;
    public GameObject copilotChatBubbleUIObject;
    public Text copilotChatBubbleLabelText;

    /// <summary>
    /// Side length, in detail-map cells, of the square removeTerrainDetails edits around the car.
    /// </summary>
    public int terrainGrassSize = 5;

    /// <summary>
    /// GPS and wind compass flags sent by toggleGPSRPC and toggleWindCompassRPC and passed to
    /// joining copies.
    /// </summary>
    [HideInInspector]
    public bool isGPSEnabled = true;
    [HideInInspector]
    public bool isWindCompassEnabled = true;

    public Material paintNoPatternMaterial,
        paintMilitaryPatternMaterial,
        paintPoliceRedBluePatternMaterial,
        paintPoliceBlackWhitePatternMaterial,
        handTransparentSkinMaterial,
        handTranslucentSkinMaterial,
        handWhiteSkinMaterial,
        handBlackSkinMaterial,
        handYellowSkinMaterial,
        handBrownSkinMaterial;

    public Camera leftMirrorCamera;
    public Camera rightMirrorCamera;

    /// <summary>
    /// Latches so each spoken warning is said once per episode; each is cleared when its condition
    /// ends.
    /// </summary>
    private bool playerFuelWarningShown = false, playerDamagesWarningShown = false, playerStuckWarningShown = false;

    /// <summary>
    /// Wheel contact force above which a hit wears the tire; also the base of the flat chance
    /// formula in Update.
    /// </summary>
    private float flatTireMinForceNeeded = 9000f;

    /// <summary>
    /// Lock state toggled by lockCarRPC and sent to joining copies.
    /// </summary>
    [HideInInspector]
    public bool onlineLock;

    /// <summary>
    /// Paint colour choice; updateVehicleType maps each value to a fixed colour on the paint
    /// material.
    /// </summary>
    public enum VehicleColor
    {
        RED,
        BLUE,
        GREEN,
        WHITE,
        GREY,
        BLACK,
        GOLD,
    }

    /// <summary>
    /// Mapped in updateVehicleType to _Metallic and _Smoothness of 0.35, 0.75 and 0 for NORMAL,
    /// METALLIC and MATTE.
    /// </summary>
    public enum VehicleReflection
    {
        NORMAL,
        METALLIC,
        MATTE,
    }

    /// <summary>
    /// Decides the paint template, whether sirens can turn on and whether the police front lights
    /// follow the lights.
    /// </summary>
    public enum VehicleType
    {
        PICKUP_NORMAL, PICKUP_POLICE_BLACK_WHITE, PICKUP_MILITARY, PICKUP_POLICE_RED_BLUE
    }

    /// <summary>
    /// Mapped in updateVehicleType to _RustAmount of 4, 2 and 0.1.
    /// </summary>
    public enum VehicleRust
    {
        FULL,
        HALF,
        NONE,
    }

    /// <summary>
    /// Cabin object highlighted by emission in selectInteriorObject.
    /// </summary>
    public enum InteriorObjectSelected
    {
        NONE,
        LAPTOP,
        WALKIE_TALKIE,
    }

    /// <summary>
    /// Runs before Start and on every re-enable. It caches the physics and audio components every
    /// other method uses and arms firstTake for the next received stream.
    /// </summary>
    private void OnEnable()
    {
        firstTake = true;

        vehicleController = GetComponent<VehicleController>();
        vehicleAudio = GetComponent<VehicleAudio>();
    }
    /// <summary>
    /// Sets up both kinds of copy, then branches: non-owner copies configure themselves as
    /// followers and ask the owner for its state, and the owner finishes configuring appearance,
    /// physics and hands.
    /// </summary>
    private void Start()
    {
        carWalkieTalkieUIObject.SetActive(false);
        health = maxHealth;
        // Appending the view id makes the object name differ between cars sharing the same prefab
        // name.
        name = name + photonView.viewID;

        gameController = GameController.Instance;

        radioPlayer = GetComponent<CarRadioPlayer>();

        // The coroutine runs on every copy for as long as this object stays active, as described
        // at removeTerrainDetails.
        StartCoroutine(removeTerrainDetails());

        // Counts are set and their models built before the network split, so remote copies show
        // local defaults until updateCarInfo replaces them with the owner's values.
        tornadoPodsCount = GlobalValues.Instance.getPodsCount();
        updatePods();
        updatePortableGas();
        updateReplacementTire();

        //make off the electrical stuff by default
        toggleEngine(false);

        // Resting hand positions must be read before Update starts moving the hands.
        leftHandInitialPosition = leftHand.transform.localPosition;
        rightHandInitialPosition = rightHand.transform.localPosition;

        // A separate list, so removing used cracks leaves glassCracks intact for repairWindows.
        tmpGlassCracks = new List<GameObject>(glassCracks);

        // Flat flags and wear buffers are allocated before the remote branch, because
        // updateCarInfo and toggleFlatTire write into flatTires on every copy.
        flatTires = new bool[4];
        flatTiresUses = new float[4] { 1f, 1f, 1f, 1f };

        initialMapMarkerScale = mapMarker.transform.localScale;
        initialMapMarkerYPosition = mapMarker.GetComponent<MapMarker>().fixedYPosition;

        // Remote copies hide the marker, drive engine sound from streamed values, use cheaper
        // wheel updates, drop local damage and the mirror cameras, turn off headlight shadows and
        // ask the owner for the full car state. The owner-only setup below is skipped.
        if (!photonView.isMine)
        {
            mapMarker.SetActive(false);

            vehicleAudio.localPhoton = false;
            vehicleAudio.engine.audioSource.Play();

            vehicleController.wheelUpdateRate = VehicleController.UpdateRate.OnFixedUpdate;
            vehicleController.wheelPositionMode = VehicleController.PositionMode.Fast;

            // The owner answers with updateCarInfo sent to all other clients.
            photonView.RPC("retrieveCarInfo", photonView.owner);
            GetComponent<VehicleDamage>().enabled = false;
            Destroy(leftMirrorCamera.transform.parent.gameObject);
            Destroy(rightMirrorCamera.transform.parent.gameObject);
            frontLight.GetComponentInChildren<Light>().shadows = LightShadows.None;
            return;
        }

        if (GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_FREE_ROAMING ||
            GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING)
        {
            // Example: 0.5 per second becomes 0.375, so a full 100 units lasts about 267 seconds
            // at full throttle instead of 200.
            fuelConsomption = fuelConsomption * 0.75f;
        }

        isGPSEnabled = true;
        toggleGPS(isGPSEnabled);

        // The compass is on when money is off outside single-player missions, when money is on
        // inside a single-player mission, or when a compass upgrade was bought.
        isWindCompassEnabled = ((!GlobalValues.Instance.moneyEnabled() && GlobalValues.Instance.gameType != GlobalValues.GameType.SINGLEPLAYER_MISSION) ||
            (GlobalValues.Instance.moneyEnabled() && GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION) ||
            GlobalValues.Instance.currentWindCompassUpgrade > 0);
        toggleWindCompass(isWindCompassEnabled);

        vehicleType = GlobalValues.Instance.vehicleType;

        if (!GlobalValues.Instance.carDamagesEnabled())
        {
            GetComponent<VehicleDamage>().enabled = false;
        }

        mapMarker.SetActive(true);

        // Snaps the car to the ground by casting down on the terrain, default and road layers and
        // rising to 0.5 above the hit. If nothing is below, it casts upward on all layers, which
        // lifts a car that starts below the surface.
        RaycastHit hitInfo = new RaycastHit();

        var mask = LayerMask.GetMask("Terrain", "Default", "Road");
        if (Physics.Raycast(transform.position, -transform.up, out hitInfo, Mathf.Infinity, mask))
        {
            transform.position = new Vector3(transform.position.x, hitInfo.point.y + 0.5f, transform.position.z);
        }
        else if (Physics.Raycast(transform.position, transform.up, out hitInfo, Mathf.Infinity))
        {
            transform.position = new Vector3(transform.position.x, hitInfo.point.y + 0.5f, transform.position.z);
        }

        // Only the owner subscribes to impacts, so collision damage is decided on the owner.
        vehicleController.onImpact += new VehicleController.OnImpact(onImpact);

        // Applies the paint settings from GlobalValues to this car; remote copies get the owner's
        // settings later through updateCarInfo.
        updateVehicleType(truckController, paintNoPatternMaterial, paintMilitaryPatternMaterial, paintPoliceBlackWhitePatternMaterial, paintPoliceRedBluePatternMaterial, 
            GlobalValues.Instance.vehicleType, GlobalValues.Instance.vehicleColor, GlobalValues.Instance.vehicleRust, GlobalValues.Instance.vehicleReflection, isLightEnabled, isSirenEnabled);

        hornAudioSource.clip = hornAudioClips[hornSoundIndex];

        // The owner takes the team of the local player, and changeCarColor then tints the interior
        // and marker from it.
        carTeam = PhotonNetwork.player.GetTeam();
        changeCarColor();

        updateHandsMaterial();
    }

    /// <summary>
    /// Per-frame work for every copy comes first: hands, engine start, chat, wind, warnings, damage
    /// visuals, turn icons and pushing. Non-owner copies then ease toward the streamed pose and
    /// return, and the owner continues with tire wear, fuel, hail, mirrors, bounds and timed
    /// repairs.
    /// </summary>
    private void Update()
    {
        //hands on the wheel
        updateGear();
        // updateGear has already run this frame, so a gear change it flagged starts the hand move
        // at once.
        if (vehicleIsActive)
        {
            if (isChangingGear)
            {
                // The hand eases toward the lever by 10 times deltaTime per frame. Getting within
                // 0.05 ends the gear move and restores the two-hand grip.
                rightHand.transform.position = Vector3.Lerp(rightHand.transform.position, gearBoxHandPosition.position, Time.deltaTime * gearBoxSwitchSpeed);
                if (Vector3.Distance(rightHand.transform.position, gearBoxHandPosition.position) < 0.05f)
                {
                    areBothHandsOnWheel = true;
                    isChangingGear = false;
                }
            }
            else
            {
                // Steering more than 1 degree, or being in neutral or reverse, forces both hands
                // on and restarts the 5 second pose timer.
                if (Mathf.Abs(vehicleController.steerAngle) > 1f || lastGear <= 0)
                {//to check if the forward direction was changed, for force to put the hands on wheel
                    areBothHandsOnWheel = true;
                    handsPoseTimer = 0f;
                }
                else if (areBothHandsOnWheel)
                {
                    // After each 5 seconds of straight forward driving there is a 20 percent roll
                    // to switch to the relaxed pose. It lasts until steering, neutral or reverse
                    // brings both hands back.
                    handsPoseTimer += Time.deltaTime;
                    if (handsPoseTimer > 5f)
                    {
                        handsPoseTimer = 0f;
                        if (Random.value > 0.8f)
                        {
                            areBothHandsOnWheel = false;
                        }
                    }
                }

                if (areBothHandsOnWheel)
                {
                    leftHand.transform.localPosition = Vector3.Lerp(leftHand.transform.localPosition, leftHandInitialPosition, Time.deltaTime * gearBoxSwitchSpeed);
                    rightHand.transform.localPosition = Vector3.Lerp(rightHand.transform.localPosition, rightHandInitialPosition, Time.deltaTime * gearBoxSwitchSpeed);
                }
                else
                {
                    // The relaxed pose moves at a fifth of the speed: the left hand goes to the
                    // top of the wheel, and the right hand starts toward the lever only once the
                    // left is within 0.05.
                    leftHand.transform.position = Vector3.Lerp(leftHand.transform.position, topWheelHandPosition.position, Time.deltaTime * gearBoxSwitchSpeed * 0.2f);
                    if (Vector3.Distance(leftHand.transform.position, topWheelHandPosition.position) < 0.05f)
                    {
                        rightHand.transform.position = Vector3.Lerp(rightHand.transform.position, gearBoxHandPosition.position, Time.deltaTime * gearBoxSwitchSpeed * 0.2f);
                    }
                }
            }
        }

        // With startEngineTime 1.4, the dashboard lights from 0.7 seconds and startEngine runs on
        // the first frame at or after 1.4.
        if (isStartingEngine)
        {
            startEngineTimer += Time.deltaTime;
            if (startEngineTimer >= startEngineTime)
            {
                startEngine();
            }
            else if (startEngineTimer >= startEngineTime * 0.5f)
            {
                truckController.SetDashboardEmission(1f);
            }
        }

        // Chat bubbles count down from chatDurationInSeconds and clear their text when they
        // expire.
        if (driverChatTimeRemaining > 0f)
        {
            driverChatTimeRemaining -= Time.deltaTime;
            if (driverChatTimeRemaining <= 0f)
            {
                driverChatBubbleUIObject.SetActive(false);
                driverChatBubbleLabelText.text = string.Empty;
            }
        }

        if (copilotChatTimeRemaining > 0f)
        {
            copilotChatTimeRemaining -= Time.deltaTime;
            if (copilotChatTimeRemaining <= 0f)
            {
                copilotChatBubbleUIObject.SetActive(false);
                copilotChatBubbleLabelText.text = string.Empty;
            }
        }

        // The wind readout updates on every copy, while gusts also need a running engine.
        updateWind();
        if (isEngineStarted)
        {
            updateGustsOfWind();

        }

        // Warning levels run from 0 to 2. Example: fuel 25 gives 1 and fuel 8 gives 2; with
        // maxHealth 1000, health 600 gives 1 and health 300 gives 2.
        int fuelWarningState = fuel < 10f ? 2 : (fuel < 30f ? 1 : 0);
        int damageWarningState = health < maxHealth * 0.35f ? 2 : (health < maxHealth * 0.7f ? 1 : 0);

        // Icon priority while the car can run: flat tire, then mud, then fuel when its level is at
        // least the damage level, then damage. Example: fuel level 1 with damage level 2 shows the
        // damage icon.
        if (fuel > 0f && health > 0f)
        {
            if (hasFlatTires)
            {
                warningIcon.sprite = warningFlatTireSprite;
                warningIcon.gameObject.SetActive(true);
            }
            else if (vehicleController.isStuckInMud)
            {
                warningIcon.sprite = warningStuckInMudSprite;
                warningIcon.gameObject.SetActive(true);
            }
            else if (fuelWarningState > 0 && fuelWarningState >= damageWarningState)
            {
                warningIcon.sprite = warningFuelSprite;

                warningIcon.gameObject.SetActive(true);
            }
            else if (damageWarningState > 0)
            {
                warningIcon.sprite = warningDamageSprite;

                warningIcon.gameObject.SetActive(true);
            }
            else
            {
                warningIcon.gameObject.SetActive(false);
            }
        }
        else if (fuelWarningState > 0 && fuelWarningState >= damageWarningState)
        {
            // With no fuel or no health, only the fuel or damage icon can be shown. An empty tank
            // gives fuel level 2, so the fuel icon wins then.
            warningIcon.sprite = warningFuelSprite;

            warningIcon.gameObject.SetActive(true);
        }
        else if (damageWarningState > 0)
        {
            warningIcon.sprite = warningDamageSprite;

            warningIcon.gameObject.SetActive(true);
        }

        // Serious states blink: alpha climbs by deltaTime to 1 and falls back to 0, a 2 second
        // cycle. Otherwise the icon is fully opaque.
        if (vehicleController.isStuckInMud || fuelWarningState == 2 || damageWarningState == 2)
        {
            if (isWarningIconOn)
            {
                warningIconAlpha += Time.deltaTime;
                if (warningIconAlpha >= 1f)
                {
                    warningIconAlpha = 1f;
                    isWarningIconOn = false;
                }
            }
            else
            {
                warningIconAlpha -= Time.deltaTime;
                if (warningIconAlpha <= 0f)
                {
                    warningIconAlpha = 0f;
                    isWarningIconOn = true;
                }
            }

            warningIcon.color = new Color(1f, 1f, 1f, warningIconAlpha);
        }
        else
        {
            warningIcon.color = new Color(1f, 1f, 1f, 1f);
        }

        // Smoke and engine sound change only when the damage level changes. Level 1 plays the
        // damaged engine at 0.25 volume and level 2 at 0.5, while level 0 disables it and stops
        // the smoke emission.
        if (lastDamageState != damageWarningState)
        {
            if (damageWarningState == 2)
            {
                damagedEngineAudioSource.enabled = true;
                damagedEngineAudioSource.volume = 0.5f;
            }
            else if (damageWarningState == 1)
            {
                damagedEngineAudioSource.enabled = true;
                damagedEngineAudioSource.volume = 0.25f;
            }
            else
            {
                damagedEngineAudioSource.enabled = false;
            }

            foreach (ParticleSystem particle in damageSmokeParticles)
            {
                var emission = particle.emission;
                if (damageWarningState != 0)
                {
                    particle.gameObject.SetActive(true);

                    var mainModule = particle.main;
                    emission.enabled = true;

                    Color color = mainModule.startColor.color;
                    // Each non-zero level sets the smoke start colour to one of two fixed colours.
                    if (damageWarningState == 2)
                    {
                        ColorUtility.TryParseHtmlString("#545454FF", out color);
                    }
                    else
                    {
                        ColorUtility.TryParseHtmlString("#9AA1A170", out color);
                    }
                    mainModule.startColor = color;
                }
                else
                {
                    emission.enabled = false;
                }
            }
            lastDamageState = damageWarningState;
        }

        // The car counts as covered when anything on the Default layer is within 15 units straight
        // above it; hail uses this to skip damage and cracks.
        isProtectedFromPrecipitations = Physics.Raycast(rainDetectionPosition.position, Vector3.up, 15f, LayerMask.GetMask("Default"));

        // Counts toward damageEnableTime for onImpact.
        damageTimer += Time.deltaTime;

        // walkieTalkieSpeak resets the timer, so a new message keeps the panel up another 4
        // seconds.
        if (carWalkieTalkieUIObject.GetActive())
        {
            walkieTalkieTimer += Time.deltaTime;
            if (walkieTalkieTimer > walkieTalkieVisibleTime)
            {
                carWalkieTalkieUIObject.SetActive(false);
            }
        }

        // Dirt builds by 0.04 for each once-per-second check on soft ground spent above 10 speed,
        // so it reaches the cap of 4 after 100 such checks.
        if (vehicleController.getGroundMaterial() != null
            && vehicleController.getGroundMaterial().surfaceType == GroundMaterial.SurfaceType.Soft)
        {
            dustTimer += Time.deltaTime;
            if (dustTimer > 1f)
            {
                dustTimer = 0f;
                if (Mathf.Abs(getSpeed()) > 10f)
                {
                    dustValue = Mathf.Min(4f, dustValue + 0.04f);
                    truckController.SetDust(dustValue);
                }
            }
        }

        // Red and blue follow sine waves whose times differ by 1.57 seconds, and the lens flare
        // copies the light colour.
        if (isSirenEnabled)
        {
            currentSirensRed = Mathf.Sin(Time.time * truckController.SirenBlinkSpeed);
            currentSirensBlue = Mathf.Sin((Time.time + 1.57f) * truckController.SirenBlinkSpeed);

            sirenLight.GetComponent<Light>().color = new Color(currentSirensRed, 0f, currentSirensBlue);
            sirenLight.GetComponent<LensFlare>().color = sirenLight.GetComponent<Light>().color;
        }

        // val rises from 0 to 1 over 0.5 seconds and then the fade direction flips, so an icon
        // goes from off to on and back once per second. Side 0 blinks the left icon, 2 the right
        // and 1 both.
        if (turnSignalActivated > -1)
        {
            turnIconBlinkTimer += Time.deltaTime;
            float val = Mathf.Min(1f, turnIconBlinkTimer / 0.5f);

            Color color = isTurnIconBlinking ? Color.Lerp(enabledIconColor, disabledIconColor, val) : Color.Lerp(disabledIconColor, enabledIconColor, val);

            if (turnSignalActivated == 0)
            {
                leftTurnIcon.color = color;
                rightTurnIcon.color = disabledIconColor;
            }
            else if (turnSignalActivated == 1)
            {
                leftTurnIcon.color = color;
                rightTurnIcon.color = color;
            }
            else if (turnSignalActivated == 2)
            {
                leftTurnIcon.color = disabledIconColor;
                rightTurnIcon.color = color;
            }

            if (val >= 1f)
            {
                turnIconBlinkTimer = 0f;
                isTurnIconBlinking = !isTurnIconBlinking;
            }
        }

        // Brake lights follow the brake input, which remote copies receive through the stream.
        truckController.setBrake(vehicleController.brakeInput > 0f);

        //check if the player is trying to push the car
        if (isBeingPushed)
        {
            // Pushing runs on whichever copy called startPushingCar. Each time the whole-second
            // count advances by 2, the car moves 0.1 forward and gets a forward impulse of ten
            // times its mass.
            pushInMudTimer += Time.deltaTime;

            //varios steps to check to push the car
            if ((int)pushInMudTimer - lastPushTime >= 2)
            {//push each some seconds
                lastPushTime = (int)pushInMudTimer;
                transform.position += transform.forward * 0.1f;
                GetComponent<Rigidbody>().AddForceAtPosition(transform.forward * GetComponent<Rigidbody>().mass * 10f, transform.position, ForceMode.Impulse);
            }

            // Once the push time is exceeded the car gets a last shove, the mud flag and the pause
            // are cleared, and the local player says the done line.
            if (pushInMudTimer > pushInMudTime)
            {
                transform.position += transform.forward * 0.1f;
                GetComponent<Rigidbody>().AddForceAtPosition(transform.forward * GetComponent<Rigidbody>().mass * 10f, transform.position, ForceMode.Impulse);

                pushInMudTimer = 0f;
                lastPushTime = 0;

                //this is used to not stuck the car again
                stuckInMudTimer = -100f;

                // The -100 above gives over 100 seconds of neutral idling before the idle rule can
                // stick the car again, but shifting out of neutral or stopping the engine resets
                // the timer to 0 in the owner branch below.
                vehicleController.isStuckInMud = false;
                isBeingPushed = false;
                GameController.Instance.isPause = false;

                if (gameController.getLocalPlayer() != null)
                {
                    gameController.getLocalPlayer().think(LanguageManager.Instance.GetTextValue("Player.Speak.CarStuckDone"));
                }
            }
        }

        // Non-owner copies ease position and rotation toward the last received pose at 3 times
        // deltaTime per frame, and the body is made kinematic without gravity so local physics
        // does not fight the stream. Nothing after this runs on them.
        if (!photonView.isMine)
        {
            //check if there is network position and rotation already calculated
            if (networkTransformPosition != Vector3.zero && networkTransformRotation != Quaternion.identity)
            {
                transform.position = Vector3.Lerp(transform.position, networkTransformPosition, Time.deltaTime * 3f);
                transform.rotation = Quaternion.Lerp(transform.rotation, networkTransformRotation, Time.deltaTime * 3f);
            }
            truckController.SetWheelAngle(Mathf.Lerp(truckController.WheelAngle, networkWheelAngle, Time.deltaTime * 3f));

            gameObject.GetComponent<Rigidbody>().useGravity = false;
            gameObject.GetComponent<Rigidbody>().isKinematic = true;

            return;
        }

        //update user tire damages
        if (Mathf.Abs(getSpeed()) > 10f)
        {
            // While moving above 10 speed, each wheel hit harder than 9000 first drains its buffer
            // and then rolls for a flat. Example: a force of 18000 gives a chance of 9000/27000,
            // one in three, checked every frame the force stays that high.
            for (int i = 0; i < vehicleController.wheelData.Length; i++)
            {
                WheelData wheel = vehicleController.wheelData[i];
                if (wheel.hit.force > flatTireMinForceNeeded)
                {
                    if (flatTiresUses[i] == 0f)
                    {
                        float chance = Mathf.Min(1f, (wheel.hit.force - flatTireMinForceNeeded) / (flatTireMinForceNeeded * 3));
                        if (Random.value < chance)
                        {
                            // Refilling all buffers means another run of hard hits is needed
                            // before any tire can go flat again.
                            flatTiresUses = new float[4] { 1f, 1f, 1f, 1f };
                            toggleFlatTireRPC(i, true);
                        }
                    }
                    else
                    {
                        flatTiresUses[i] = Mathf.Max(0f, flatTiresUses[i] - flatTiresUseValue);
                    }
                }
            }
        }

        // Hazard lights (side 1) stay on. A one-sided signal is cancelled after turnSignalMaxTime
        // by resending its own side, which useTurnSignalsRPC treats as switching off.
        if (turnSignalActivated != -1 && turnSignalActivated != 1)
        {
            turnSignalTimer += Time.deltaTime;
            if (turnSignalTimer > turnSignalMaxTime)
            {
                useTurnSignalsRPC(turnSignalActivated);
            }
        }

        // After 5 seconds without an accepted honk, the burst count starts again from 0.
        if (hornSuccesiveCount > 0)
        {
            hornSuccesiveTimer += Time.deltaTime;
            if (hornSuccesiveTimer > hornSuccesiveMaxTime)
            {
                hornSuccesiveCount = 0;
            }
        }

        //alert messages for the user for sensors
        if (!isInsideTornado && vehicleIsActive)
        {
            // Spoken warnings while driven and outside a tornado: each line is said when its
            // condition starts and can be said again only after the condition has ended.
            if (vehicleController.isStuckInMud)
            {
                if (!playerStuckWarningShown)
                {
                    playerStuckWarningShown = true;
                    if (gameController.getLocalPlayer() != null)
                    {
                        gameController.getLocalPlayer().think(LanguageManager.Instance.GetTextValue("Player.Speak.CarStuckWarning"));
                    }
                }
            }
            else
            {
                playerStuckWarningShown = false;
            }
            if (fuelWarningState == 2)
            {
                if (!playerFuelWarningShown)
                {
                    playerFuelWarningShown = true;
                    if (gameController.getLocalPlayer() != null)
                    {
                        gameController.getLocalPlayer().think(LanguageManager.Instance.GetTextValue("Player.Speak.CarFuelWarning"));
                    }
                }
            }
            else
            {
                playerFuelWarningShown = false;
            }
            if (damageWarningState == 2)
            {
                if (!playerDamagesWarningShown)
                {
                    playerDamagesWarningShown = true;
                    if (gameController.getLocalPlayer() != null)
                    {
                        gameController.getLocalPlayer().think(LanguageManager.Instance.GetTextValue("Player.Speak.CarDamagesWarning"));
                    }
                }
            }
            else
            {
                playerDamagesWarningShown = false;
            }
        }

        // The stuck timer only grows while the engine runs in neutral, where the gear is 0.
        // Reverse or any forward gear resets it.
        if (lastGear == 0 && isEngineStarted)
        {
            stuckInMudTimer += Time.deltaTime;
        }
        else
        {
            stuckInMudTimer = 0f;
        }

        // The fuel prompt shows in a fuel zone below FuelRefillValue, or with a can on board below
        // half of FuelMaxValue. Example: 40 fuel with one can shows it, while 60 fuel with a can
        // outside a zone does not.
        if ((insideFuelZone && fuel < FuelRefillValue) || (portableGasCount > 0 && fuel < FuelMaxValue * 0.5f))
        {
            fuelUI.SetActive(true);
            fuelUI.transform.GetChild(0).gameObject.SetActive(!hideFuelUI);
        }
        else
        {
            fuelUI.SetActive(false);
        }

        // The repair prompt needs the repair zone and some missing health.
        if (insideRepairZone && health < maxHealth)
        {
            repairUI.SetActive(true);
            repairUI.transform.GetChild(0).gameObject.SetActive(!hideRepairUI);
        }
        else
        {
            repairUI.SetActive(false);
        }

        // One marker per wheel, so changingTireUI needs at least as many entries as flatTires,
        // which has four.
        if (hasFlatTires)
        {
            for (int i = 0; i < flatTires.Length; i++)
            {
                changingTireUI[i].SetActive(flatTires[i]);
                changingTireUI[i].transform.GetChild(0).gameObject.SetActive(!hideChangingTireUI);
            }
        }
        else
        {
            for (int i = 0; i < flatTires.Length; i++)
            {
                changingTireUI[i].SetActive(false);
            }
        }

        // fuelTimer paces both refuelling, at one unit per 0.1 seconds, and burning, at one step
        // per second.
        fuelTimer += Time.deltaTime;
        if (insideFuelZone || portableGasCount > 0)
        {
            //refuelling the fuel
            if (refillingFuel)
            {
                if (fuelTimer > 0.1f)
                {
                    fuelTimer = 0f;
                    // Example: in a zone from 40 fuel the refill adds one unit per tick and ends
                    // at 100 after 6 seconds. From a can it stops after 25 units, leaving 65, and
                    // the can is removed.
                    if ((insideFuelZone || (portableGasCount > 0 && refuelQuantity < portableFuelTankQuantity)) && fuel < FuelMaxValue)
                    {
                        refuelQuantity++;
                        fuel = Mathf.Min(FuelMaxValue, fuel + 1f);
                        gameController.getLocalPlayer().carFuelRefill(false);
                    }
                    else
                    {
                        // A can is removed only when the refill ran outside a fuel zone.
                        if (!insideFuelZone && portableGasCount > 0)
                        {
                            changePortableGas(-1);
                        }

                        gameController.getLocalPlayer().carFuelRefill(true);
                        refillingFuel = false;
                    }
                    vehicleController.hasFuel = true;
                }
            }
            else
            {
                // Once per second above 10 speed, fuel drops by the absolute throttle times
                // fuelConsomption, so 0.5 per second at full throttle with the default. No fuel is
                // burned while refilling.
                if (fuelTimer > 1f)
                {
                    fuelTimer = 0f;

                    if (Mathf.Abs(getSpeed()) > 10f && GlobalValues.Instance.carFuelEnabled())
                    {
                        fuel = Mathf.Max(0, fuel - Mathf.Abs(vehicleController.throttleInput * fuelConsomption));
                    }
                }
            }
        }
        else
        {
            // Same burn step for a car with no fuel source nearby.
            if (fuelTimer > 1f)
            {
                fuelTimer = 0f;

                if (Mathf.Abs(getSpeed()) > 10f && GlobalValues.Instance.carFuelEnabled())
                {
                    fuel = Mathf.Max(0, fuel - Mathf.Abs(vehicleController.throttleInput * fuelConsomption));
                }
            }
        }

        // An empty tank stops the controller, and refuelling sets hasFuel back to true.
        if (fuel <= 0f)
        {
            vehicleController.hasFuel = false;
        }

        // Every hailDamageTime seconds an exposed car loses hailDamage, but only while health is
        // above half. Example with 1000 health: hits continue at 505 and stop once health reaches
        // 490.
        if (isInsideHail)
        {
            hailTimer += Time.deltaTime;
            if (hailTimer > hailDamageTime)
            {
                if (!isProtectedFromPrecipitations && health > maxHealth * 0.5f)
                {
                    damage(hailDamage);
                }

                hailTimer = 0f;
            }

            if (!windowsAreBroken)
            {
                hailCracksTimer += Time.deltaTime;
                // Every five damage periods, 25 seconds with the defaults, an exposed windshield
                // shows one more random crack with a random roll and a size between half and all
                // of its current scale. When no crack is left, the windshield breaks for everyone.
                // The timer resets even when the car is covered.
                if (hailCracksTimer > hailDamageTime * 5f)
                {
                    if (!isProtectedFromPrecipitations)
                    {
                    if (tmpGlassCracks.Count == 0)
                    {
                        breakWindshieldRPC();
                    }
                    else
                    {
                        int id = Random.Range(0, tmpGlassCracks.Count);
                        tmpGlassCracks[id].SetActive(true);
                        tmpGlassCracks[id].transform.localEulerAngles = new Vector3(
                            tmpGlassCracks[id].transform.localEulerAngles.x,
                            tmpGlassCracks[id].transform.localEulerAngles.y,
                            Random.Range(0f, 360f)
                        );

                        float val = Random.Range(tmpGlassCracks[id].transform.localScale.x * 0.5f, tmpGlassCracks[id].transform.localScale.x);
                        tmpGlassCracks[id].transform.localScale = new Vector3(val, val, val);

                        tmpGlassCracks.RemoveAt(id);

                        //sound only when this odds happens
                        brokenGlassesAudioSource.PlayOneShot(glassCrackAudioClips[Random.Range(0, glassCrackAudioClips.Length)]);
                    }
                    }

                    hailCracksTimer = 0f;
                }
            }
        }
        else
        {
            hailTimer = 0f;
            hailCracksTimer = 0f;
        }

        // Mirror cameras render up to carMirrorDepth. A depth of 0 or no driver turns both mirrors
        // off, and the right mirror is turned on only when the depth exceeds 300.
        leftMirrorCamera.farClipPlane = gameController.carMirrorDepth;
        rightMirrorCamera.farClipPlane = gameController.carMirrorDepth;

        if (gameController.carMirrorDepth <= 0f || !vehicleIsActive)
        {
            if (leftMirrorCamera.enabled)
            {
                leftMirrorCamera.transform.parent.GetComponent<MeshRenderer>().enabled = false;
                rightMirrorCamera.transform.parent.GetComponent<MeshRenderer>().enabled = false;

                leftMirrorCamera.enabled = false;
                rightMirrorCamera.enabled = false;
            }
        }
        else if (gameController.carMirrorDepth > 0f && !leftMirrorCamera.enabled && vehicleIsActive)
        {
            leftMirrorCamera.transform.parent.GetComponent<MeshRenderer>().enabled = true;

            leftMirrorCamera.enabled = true;

            if (gameController.carMirrorDepth > 300f)
            {
                rightMirrorCamera.transform.parent.GetComponent<MeshRenderer>().enabled = true;
                rightMirrorCamera.enabled = true;
            }
            else
            {
                rightMirrorCamera.transform.parent.GetComponent<MeshRenderer>().enabled = false;
                rightMirrorCamera.enabled = false;
            }
        }

        // The owner simulates physics itself, so this undoes the kinematic state remote copies
        // use.
        gameObject.GetComponent<Rigidbody>().useGravity = true;
        gameObject.GetComponent<Rigidbody>().isKinematic = false;

        checkMapSizeLimits();

        // After a quarter of repairTime, 1.25 seconds, the body mesh is repaired if any damage
        // remains. After the full 5 seconds the windows are repaired, health is restored, the hood
        // is toggled back and synced, and the pause ends.
        if (isRepairingEngine)
        {
            repairTimer += Time.deltaTime;
            if (repairTimer > repairTime)
            {
                repairWindowsRPC();
                health = maxHealth;

                //toggle the hood for animate the repair of the hood
                truckController.ToggleHood();
                photonView.RPC("updateHood", PhotonTargets.Others, truckController.bOpenHood);

                isRepairingEngine = false;
                GameController.Instance.isPause = false;
            }
            else if (repairTimer > repairTime * 0.25f && !GetComponent<VehicleDamage>().isRepairing)
            {//repair the mesh and visual damage before of the body and wheel repair (25% of the repair time)
                if (GetComponent<VehicleDamage>().colliderDamage > 0f ||
                    GetComponent<VehicleDamage>().meshDamage > 0f ||
                    GetComponent<VehicleDamage>().nodeDamage > 0f)
                    GetComponent<VehicleDamage>().Repair();
            }
        }

        if (isRepairingFlatTire)
        {
            changeTireTimer += Time.deltaTime;
            // After changeTireTime the wheel is restored, one spare is used and synced, and the
            // pause ends.
            if (changeTireTimer > changeTireTime)
            {
                toggleFlatTire(repairingTireIndex, false);
                changeReplacementTire(-1);

                isRepairingFlatTire = false;
                hideChangingTireUI = false;
                GameController.Instance.isPause = false;
            }
        }
    }

    /// <summary>
    /// Acts when the leaving player is the copilot: it hides the copilot name canvas and removes
    /// the copilot body.
    /// </summary>
    public void checkDisconnectedPlayer(PhotonPlayer player)
    {
        if (copilotPlayerId != -1 && player.GetViewId() == copilotPlayerId)
        {
            //this is the copilot disconnected	
            hideInfoCanvas(false);
            //destroy the body
            CopilotCharacter.deletePlayerBody();
        }
    }

    /// <summary>
    /// Hands setting 0 is transparent, 1 (the default) translucent, and 2 a skin matching
    /// GlobalValues.skinColor; any other value leaves the materials unchanged.
    /// </summary>
    public void updateHandsMaterial()
    {
        switch (PlayerPrefs.GetInt(PlayerPrefsManager.Settings_HandsTransparency, 1))
        {
            case 0:
                foreach (Renderer hand in handsRenderers)
                {
                    hand.material = handTransparentSkinMaterial;
                }
                break;
            case 1:
                foreach (Renderer hand in handsRenderers)
                {
                    hand.material = handTranslucentSkinMaterial;
                }
                break;
            case 2:
                switch (GlobalValues.Instance.skinColor)
                {
                    case PlayerBody.SkinColor.WHITE:
                        foreach (Renderer hand in handsRenderers)
                        {
                            hand.material = handWhiteSkinMaterial;
                        }
                        break;
                    case PlayerBody.SkinColor.BLACK:
                        foreach (Renderer hand in handsRenderers)
                        {
                            hand.material = handBlackSkinMaterial;
                        }
                        break;
                    case PlayerBody.SkinColor.YELLOW:
                        foreach (Renderer hand in handsRenderers)
                        {
                            hand.material = handYellowSkinMaterial;
                        }
                        break;
                    case PlayerBody.SkinColor.BROWN:
                        foreach (Renderer hand in handsRenderers)
                        {
                            hand.material = handBrownSkinMaterial;
                        }
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// return the progress of repair in decimals, 1f = 100%
    /// </summary>
    public float getRepairDecimalPercent()
    {
        // Example: 2.5 seconds into a 5 second repair gives 0.5, and the result is capped at 1.
        return Mathf.Min(1f, repairTimer / repairTime);
    }

    /// <summary>
    /// return the progress of repair in decimals, 1f = 100%
    /// </summary>
    public float getRepairTireDecimalPercent()
    {
        // Example: 4 of 10 seconds gives 0.4.
        return Mathf.Min(1f, changeTireTimer / changeTireTime);
    }

    public float getFuelDecimalPercent()
    {
        // Example: 75 fuel gives 0.75, and values above FuelMaxValue are capped at 1.
        return Mathf.Min(1f, fuel / FuelMaxValue);
    }

    /// <summary>
    /// Draws the seat icon over this car for its owner at a middle distance. point.z above 0 means
    /// the seat is in front of the camera, and the y flip converts screen space, with its origin at
    /// the bottom left, to GUI space, with its origin at the top left.
    /// </summary>
    void OnGUI()
    {
        //draw the seat driver icon
        if (photonView.isMine && !gameController.snapshotScript.isCameraUp() && gameController.getLocalPlayer() != null)
        {
            float distance = Vector3.Distance(gameController.getLocalPlayer().transform.position, transform.position);
            if (distance > minIconDistance && distance < maxIconDistance)
            {
                Vector3 point = gameController.getLocalPlayer().mainCamera.WorldToScreenPoint(DriverSeat.transform.position);
                if (point.z > 0f)
                {
                    GUI.DrawTexture(new Rect(point.x - iconSize * 0.5f, Screen.height - point.y - iconSize * 0.5f, iconSize, iconSize), icon);
                }
            }
        }
    }

    /// <summary>
    /// The background gets the red or blue team colour, or the neutral one for any other team,
    /// while keeping its own alpha.
    /// </summary>
    private void updatePlayerNameColor(Image nameBackground)
    {
        Color color = nameBackground.color;
        if (carTeam == PunTeams.Team.red)
        {
            color = GlobalValues.Instance.redTeamColor;
        }
        else if (carTeam == PunTeams.Team.blue)
        {
            color = GlobalValues.Instance.blueTeamColor;
        }
        else
        {
            color = GlobalValues.Instance.neutralTeamColor;
        }

        color.a = nameBackground.color.a;
        nameBackground.color = color;
    }

    /// <summary>
    /// Refreshes the wind arrow and speed text each frame. The sampled angle and speed change only
    /// at fixed intervals, 2 seconds normally and 0.5 seconds within maxHailDistance of the closest
    /// tornado, so the readout does not depend on frame rate.
    /// </summary>
    private void updateWind()
    {
        windTimer += Time.deltaTime;

        float timer = 2f;
        float speed = 0.1f;

        if (gameController.closerFakeOrRealTornado != null && gameController.closerFakeOrRealTornadoDistance < gameController.closerFakeOrRealTornado.maxHailDistance)
        {
            timer = 0.5f;
            speed = 0.5f;
        }

        //calcule all data once every few seconds (just to not rely to the fps, fix the value to not be affect by fps speed changing)
        if (windTimer >= timer)
        {
            windTimer = 0f;

            // Vector2.Angle gives 0 to 180, and mirroring for negative x turns that into a 0 to
            // 360 bearing from up. Example: direction (-1, 0) gives 90, mirrored to 270. Up to 2
            // degrees of jitter are then added.
            windAngle = Vector2.Angle(Vector2.up, gameController.windDirection);
            windAngle = gameController.windDirection.x < 0 ? 360f - windAngle : windAngle;
            windAngle = Random.Range(windAngle - 2f, windAngle + 2f);

            // The base speed gets up to 0.75 of jitter either way.
            windSpeed = gameController.windSpeed;
            windSpeed = Random.Range(windSpeed - 0.75f, windSpeed + 0.75f);

            if (gameController.closerFakeOrRealTornado != null && gameController.closerFakeOrRealTornadoDistance < gameController.closerFakeOrRealTornado.maxHailDistance)
            {
                // Near a tornado the bearing spreads by up to 90 degrees, shrinking with distance;
                // at half of maxHailDistance the spread is 45.
                float rotationValue = 90f - 90f * gameController.closerFakeOrRealTornadoDistance / gameController.closerFakeOrRealTornado.maxHailDistance;
                windAngle = Random.Range(windAngle - rotationValue, windAngle + rotationValue);

                float initializationSpeedValue = 17f, tornadoSpeedValue = 32f;

                // Peak wind per category, cut to 40 percent when the tornado is not ENABLED. Only
                // tornadoSpeedValue feeds the result.
                switch (gameController.closerFakeOrRealTornado.category)
                {
                    case Tornado.TornadoCategory.EF1:
                        initializationSpeedValue = 32f;
                        tornadoSpeedValue = 49f;
                        break;
                    case Tornado.TornadoCategory.EF2:
                        initializationSpeedValue = 50f;
                        tornadoSpeedValue = 70f;
                        break;
                    case Tornado.TornadoCategory.EF3:
                        initializationSpeedValue = 70f;
                        tornadoSpeedValue = 91f;
                        break;
                    case Tornado.TornadoCategory.EF4:
                        initializationSpeedValue = 92f;
                        tornadoSpeedValue = 115f;
                        break;
                    case Tornado.TornadoCategory.EF5:
                        initializationSpeedValue = 116f;
                        tornadoSpeedValue = 142f;
                        break;
                }

                if (gameController.closerFakeOrRealTornado.state != Tornado.TornadoState.ENABLED)
                {
                    initializationSpeedValue *= 0.4f;
                    tornadoSpeedValue *= 0.4f;
                }

                // Example: EF3 enabled at a quarter of maxHailDistance gives 91 - 22.75 = 68.25, a
                // whole value from 51 to 68 is drawn, and the shown speed is the larger of that
                // and the base speed.
                float windValueWithSpeed = tornadoSpeedValue - tornadoSpeedValue * gameController.closerFakeOrRealTornadoDistance / gameController.closerFakeOrRealTornado.maxHailDistance;
                windSpeed = Mathf.Max(windSpeed, (int)Random.Range(windValueWithSpeed * 0.75f, windValueWithSpeed));
            }
        }

        // The arrow turns on z toward the bearing by speed times deltaTime each frame.
        windArrow.transform.localEulerAngles = Vector3.Lerp(
            windArrow.transform.localEulerAngles,
            new Vector3(windArrow.transform.localEulerAngles.x, windArrow.transform.localEulerAngles.y, windAngle),
            Time.deltaTime * speed
        );

        // Speed is kept in metres per second and shown in km/h or mph, following the player's unit
        // setting.
        windSpeedText.text = string.Format(LanguageManager.Instance.GetTextValue("UI.Ingame.CarWindSpeed"),
            (GlobalValues.Instance.isUsingMetricSystem) ?
            (getWindSpeedInKPH(windSpeed) + " k/h") :
            getWindSpeedInMPH(windSpeed) + " mph"
        );
    }

    /// <summary>
    /// Side gusts happen while driving above 10 speed within half of maxHailDistance of an ENABLED
    /// tornado. The cycle waits gustsOfWindTime with no force, picks a target, eases to it, holds
    /// it for 0 to 3 seconds, waits 2 to 5 seconds, then eases back to 0 and starts over. Outside
    /// those conditions the force is zeroed at once.
    /// </summary>
    private void updateGustsOfWind()
    {
        if (getSpeed() > 10f && gameController.closerFakeOrRealTornado != null 
            && gameController.closerFakeOrRealTornado.state == Tornado.TornadoState.ENABLED && gameController.closerFakeOrRealTornadoDistance < gameController.closerFakeOrRealTornado.maxHailDistance * 0.5f)
        {
            if (isReceivingGustsOfWind)
            {
                if (gustsOfWindForce == targetGustsOfWind)
                {
                    gustsOfWindTimer += Time.deltaTime;
                    if (gustsOfWindTimer > gustsOfWindTime)
                    {
                        isReceivingGustsOfWind = false;
                        gustsOfWindTimer = 0f;
                        gustsOfWindTime = Random.Range(betweenGustsOfWindMinTime, betweenGustsOfWindMaxTime);
                    }
                }
                else
                {
                    // The Lerp factor grows by 4 per second and Lerp clamps it at 1, so the force
                    // reaches the target within a quarter second.
                    gustsOfWindTimer += Time.deltaTime * 4f;
                    gustsOfWindForce = Mathf.Lerp(gustsOfWindForce, targetGustsOfWind, gustsOfWindTimer);
                    if (gustsOfWindForce == targetGustsOfWind)
                    {
                        gustsOfWindTimer = 0f;
                    }
                }
            }
            else
            {
                if (gustsOfWindForce == 0f)
                {
                    gustsOfWindTimer += Time.deltaTime;
                    if (gustsOfWindTimer > gustsOfWindTime)
                    {
                        // Signed angle between the wind and the car's heading on the ground plane.
                        // Strength is 0 for wind along the car, peaks at 0.5 for wind from the
                        // side and falls back to 0 for wind from behind; 90 degrees gives 0.5 and
                        // 135 gives 0.25. The sign keeps the side.
                        float windAngleWithCar = Vector2.SignedAngle(gameController.windDirection, new Vector3(transform.forward.x, transform.forward.z));
                        float targetValue = 0f;

                        if (Mathf.Abs(windAngleWithCar) <= 90f)
                        {
                            targetValue = Mathf.Abs(windAngleWithCar) / 180f;
                        }
                        else
                        {
                            targetValue = 0.5f - (((Mathf.Abs(windAngleWithCar) - 90f) / 180f));
                        }
                        targetValue = windAngleWithCar < 0f ? -targetValue : targetValue;

                        isReceivingGustsOfWind = true;
                        // Scaled by windSpeed over 142, the EF5 peak used in updateWind. Example:
                        // a side wind of 71 gives a target of 0.25.
                        targetGustsOfWind = targetValue * (windSpeed / 142f);
                        gustsOfWindTimer = 0f;
                        gustsOfWindTime = Random.Range(gustsOfWindMinTime, gustsOfWindMaxTime);
                        gustsOfWindForce = 0f;
                    }
                }
                else
                {
                    // Easing back to 0 uses the same factor, and the gust sources are silenced
                    // when it arrives.
                    gustsOfWindTimer += Time.deltaTime * 4f;

                    gustsOfWindForce = Mathf.Lerp(gustsOfWindForce, 0f, gustsOfWindTimer);

                    if (gustsOfWindForce == 0f)
                    {
                        leftGustsOfWindAudioSource.enabled = false;
                        rightGustsOfWindAudioSource.enabled = false;

                        gustsOfWindTimer = 0f;
                    }
                }
            }
        }
        else
        {
            targetGustsOfWind = 0f;
            gustsOfWindForce = 0f;
        }

        // Sound comes from the left source for positive targets and the right one otherwise, with
        // a volume that grows with gustsOfWindTimer and the force.
        if (gustsOfWindForce != 0f)
        {
            if (targetGustsOfWind > 0f)
            {
                leftGustsOfWindAudioSource.volume = gustsOfWindMaxVolume * gustsOfWindTimer * Mathf.Abs(gustsOfWindForce);
                leftGustsOfWindAudioSource.enabled = true;
                rightGustsOfWindAudioSource.enabled = false;
            }
            else
            {
                rightGustsOfWindAudioSource.volume = gustsOfWindMaxVolume * gustsOfWindTimer * Mathf.Abs(gustsOfWindForce);
                rightGustsOfWindAudioSource.enabled = true;
                leftGustsOfWindAudioSource.enabled = false;
            }
        }
        else
        {
            leftGustsOfWindAudioSource.enabled = false;
            rightGustsOfWindAudioSource.enabled = false;
        }
    }

    /// <summary>
    /// True when a sphere of radius 2 swept left from the driver seat, as far as the driver camera
    /// is from driverSpawn, hits terrain, default or road colliders. Triggers are ignored.
    /// </summary>
    public bool isDriverSpawnBlocked()
    {
        RaycastHit hitInfo = new RaycastHit();
        return Physics.SphereCast(DriverSeat.transform.position, 2f, -transform.right, out hitInfo, Vector3.Distance(DriverCamera.transform.position, driverSpawn.position),
            LayerMask.GetMask("Terrain", "Default", "Road"), QueryTriggerInteraction.Ignore);
    }

    /// <summary>
    /// Same test on the copilot side, sweeping right.
    /// </summary>
    public bool isCopilotSpawnBlocked()
    {
        RaycastHit hitInfo = new RaycastHit();
        return Physics.SphereCast(CopilotSeat.transform.position, 2f, transform.right, out hitInfo, Vector3.Distance(CopilotCamera.transform.position, copilotSpawn.position),
            LayerMask.GetMask("Terrain", "Default", "Road"), QueryTriggerInteraction.Ignore);
    }

    /// <summary>
    /// Truncates toward zero, so 10 m/s gives 22 mph.
    /// </summary>
    public int getWindSpeedInMPH(float windSpeedInMPS)
    {
        return (int)(windSpeedInMPS * 2.237f);
    }

    /// <summary>
    /// 10 m/s gives 36 km/h.
    /// </summary>
    public int getWindSpeedInKPH(float windSpeedInMPS)
    {
        return (int)(windSpeedInMPS * 3.6f);
    }

    /// <summary>
    /// Shows the seated player's nickname over the car in the team colour; the map marker is turned
    /// on while either name canvas is active.
    /// </summary>
    public void showInfoCanvas(Player player, bool isDriver)
    {
        if (isDriver)
        {
            driverInfoCanvas.SetActive(true);
            driverNameLabelText.text = player.photonView.owner.NickName;
            updatePlayerNameColor(driverNameBackground);
        }
        else
        {
            copilotInfoCanvas.SetActive(true);
            copilotNameLabelText.text = player.photonView.owner.NickName;
            updatePlayerNameColor(copilotNameBackground);
        }

        if (driverInfoCanvas.activeInHierarchy || copilotInfoCanvas.activeInHierarchy)
        {
            mapMarker.SetActive(true);
        }
    }

    /// <summary>
    /// The map marker is hidden once neither name canvas is active.
    /// </summary>
    public void hideInfoCanvas(bool isDriver)
    {
        if (isDriver)
        {
            driverInfoCanvas.SetActive(false);
        }
        else
        {
            copilotInfoCanvas.SetActive(false);
        }

        if (!driverInfoCanvas.activeInHierarchy && !copilotInfoCanvas.activeInHierarchy)
        {
            mapMarker.SetActive(false);
        }
    }

    /// <summary>
    /// Each new message restarts the 5 second display, and Update hides the bubble and clears its
    /// text when the time runs out.
    /// </summary>
    public void showChatBubble(bool isDriver, string text)
    {
        if (isDriver)
        {
            driverChatBubbleLabelText.text = text;
            driverChatTimeRemaining = chatDurationInSeconds;
            driverChatBubbleUIObject.SetActive(true);
        }
        else
        {
            copilotChatBubbleLabelText.text = text;
            copilotChatTimeRemaining = chatDurationInSeconds;
            copilotChatBubbleUIObject.SetActive(true);
        }
    }

    /// <summary>
    /// Entering a zone clears the hidden flag so the prompt is shown again.
    /// </summary>
    public void setInsideRepairZone()
    {
        hideRepairUI = false;
        insideRepairZone = true;
    }

    public void setOutsideRepairZone()
    {
        insideRepairZone = false;
    }

    public void setInsideFuelZone()
    {
        hideFuelUI = false;
        insideFuelZone = true;
    }

    public void setOutsideFuelZone()
    {
        insideFuelZone = false;
    }

    /// <summary>
    /// Does nothing at or above FuelRefillValue. Otherwise refuelQuantity restarts at 0, so a can
    /// is counted from this refill's first unit.
    /// </summary>
    public void startFuelRefill()
    {
        if (fuel < FuelRefillValue)
        {
            refuelQuantity = 0f;
            refillingFuel = true;
        }
    }

    /// <summary>
    /// Ends the refill and tells the local player it is over.
    /// </summary>
    public void stopFuelRefill()
    {
        refillingFuel = false;

        if (gameController.getLocalPlayer() != null)
        {
            gameController.getLocalPlayer().carFuelRefill(true);
        }
    }

    /// <summary>
    /// Seats a player on the copy that calls it. The local player's own call tells the owner the
    /// seat is taken and, for the driver, enables input and hands. With door animation the door is
    /// forced open before seating and toggled after. The player is parented to the seat camera at
    /// its origin.
    /// </summary>
    public void enterCar(Player player, bool isDriver, bool animateDoor)
    {
        if (isDriver)
        {
            if (player.photonView.isMine)
            {
                photonView.RPC("changeDriverSeatState", photonView.owner, false, player.GetComponent<PhotonView>().viewID);
                DriverCamera.gameObject.SetActive(true);

                rightHand.SetActive(true);
                leftHand.SetActive(true);

                GetComponent<VehicleInput>().enabled = true;
            }

            if (animateDoor)
            {
                truckController.forceOpenLeftDoor();
            }

            // Entering the driver seat sets the trunk flag to closed.
            truckController.bOpenTrunk = false;

            player.transform.parent = DriverCamera;
            player.transform.localPosition = Vector3.zero;
            player.transform.localEulerAngles = Vector3.zero;

            DriverSeat.transform.localPosition = Vector3.zero;
            DriverSeat.transform.localEulerAngles = Vector3.zero;

            // Marks the car as driven on this copy, which enables the hand animation, mirrors and
            // spoken warnings.
            vehicleIsActive = true;

            if (animateDoor)
            {
                truckController.ToggleLeftDoor();
            }
        }
        else
        {
            if (animateDoor)
            {
                truckController.forceOpenRightDoor();
            }

            if (player.photonView.isMine)
            {
                photonView.RPC("changeCopilotSeatState", photonView.owner, false, player.GetComponent<PhotonView>().viewID);
            }
            CopilotCamera.gameObject.SetActive(true);

            player.transform.parent = CopilotCamera;
            player.transform.localPosition = Vector3.zero;
            player.transform.localEulerAngles = Vector3.zero;

            CopilotSeat.transform.localPosition = Vector3.zero;
            CopilotSeat.transform.localEulerAngles = Vector3.zero;

            if (animateDoor)
            {
                truckController.ToggleRightDoor();
            }
        }

        // The local player's radio volume multiplier is 1 inside the car and 0.5 after exitCar.
        if (player.photonView.isMine)
        {
            radioPlayer.setRadioVolumeMultiplier(1f);
        }
    }

	/// <summary>
	/// Reverse of enterCar. The player gets the spawn point's local position while still parented,
	/// then is unparented keeping that world position. The local player's own call frees the seat
	/// on the owner and, for the driver, disables input.
	/// </summary>
	public void exitCar(Player player, bool isDriver, bool animateDoor)
	{	
		if(isDriver){
            if (animateDoor)
            {
                truckController.forceOpenLeftDoor();
            }

            rightHand.SetActive(false);
			leftHand.SetActive(false);

            player.transform.localPosition = driverSpawn.transform.localPosition;
            player.transform.rotation = Quaternion.identity;
            player.transform.parent = null;

            vehicleIsActive = false;

            DriverCamera.gameObject.SetActive(false);

            if (player.photonView.isMine)
            {
                photonView.RPC("changeDriverSeatState", photonView.owner, true, player.GetComponent<PhotonView>().viewID);
                GetComponent<VehicleInput>().enabled = false;
            }

            if (animateDoor)
            {
                truckController.ToggleLeftDoor();
            }
        }
		else{
            if (animateDoor)
            {
                truckController.forceOpenRightDoor();
            }

            player.transform.localPosition = copilotSpawn.transform.localPosition;
            player.transform.rotation = Quaternion.identity;
            player.transform.parent = null;

            CopilotCamera.gameObject.SetActive(false);

            if (player.photonView.isMine)
            {
                photonView.RPC("changeCopilotSeatState", photonView.owner, true, player.GetComponent<PhotonView>().viewID);
            }

            if (animateDoor)
            {
                truckController.ToggleRightDoor();
            }
        }

        if (player.photonView.isMine)
        {
            radioPlayer.setRadioVolumeMultiplier(0.5f);
            // Clears the driving input with the same values toggleEngine uses when stopping.
            GetComponent<VehicleInput>().updateVehicleControl(0f, 1f, 0f, 0f);
        }
	}

    /** car information and configuration (all lights, radios, engines, colors, etc */

    public void toggleGPSRPC()
    {
        // Sends the current flag to everyone, including this client.
        photonView.RPC("toggleGPS", PhotonTargets.All, isGPSEnabled);
    }

    [PunRPC]
    private void toggleGPS(bool isEnabled)
    {
    }

    public void toggleWindCompassRPC()
    {
        photonView.RPC("toggleWindCompass", PhotonTargets.All, isWindCompassEnabled);
    }

    /// <summary>
    /// Shows or hides every compass part.
    /// </summary>
    [PunRPC]
    private void toggleWindCompass(bool isEnabled)
    {
        foreach (GameObject part in windCompassParts)
        {
            part.SetActive(isEnabled);
        }
    }

    /// <summary>
    /// Sends the negation of the current light state to all clients.
    /// </summary>
    public void toggleLightRPC()
    {
        photonView.RPC("changeLight", PhotonTargets.All, !isLightEnabled);
    }

    public void toggleEngineRPC(bool isStarted)
    {
        photonView.RPC("toggleEngine", PhotonTargets.All, isStarted);
    }

    /// <summary>
    /// A start request on a car that is not wrecked begins the timed start sequence, and Update
    /// calls startEngine after startEngineTime; a repeated request during the sequence does
    /// nothing. A stop request, or a start on a wrecked car, shuts the engine down at once.
    /// </summary>
    [PunRPC]
    private void toggleEngine(bool isStarted)
    {
        if (isStarted && !vehicleController.isWrecked)
        {
            if (!isStartingEngine)
            {
                isStartingEngine = true;
                startEngineTimer = 0f;
                startEngineAudioSource.PlayOneShot(startEngineAudioClip);
            }

            return;
        }

        isEngineStarted = isStarted;
        vehicleController.engineStopped = true;

        isEngineStarted = false;
        isStartingEngine = false;

        // changeLight(false) sets the dashboard to 1 and the line after then darkens it to 0, so
        // this order matters.
        changeLight(false);
        changeSiren(false);
        truckController.SetDashboardEmission(0f);

        if (radioPlayer != null)
        {
            radioPlayer.turnEngineOff();
        }

        GetComponent<VehicleInput>().updateVehicleControl(0f, 1f, 0f, 0f);

        // The gear display shows neutral; updateGear sets the icons again on its next run.
        gearBoxN.color = enabledIconColor;

        vehicleAudio.simulatedEngineRpm = 0f;
        // Zeroed speed and rpm keep the gauges and sound idle until the engine is started again.
        vehicleController.speed = 0f;
    }

    /// <summary>
    /// Reapplies the stored flags to the wheels; used after updateCarInfo copies the owner's flags.
    /// </summary>
    private void initFlatTires()
    {
        for (int i = 0; i < flatTires.Length; i++)
        {
            toggleFlatTire(i, flatTires[i]);
        }
    }

    /// <summary>
    /// All clients apply the change, which keeps the wheel setup and flags in step.
    /// </summary>
    public void toggleFlatTireRPC(int index, bool isFlat)
    {
        photonView.RPC("toggleFlatTire", PhotonTargets.All, index, isFlat);
    }

    [PunRPC]
    private void toggleFlatTire(int index, bool isFlat)
    {
        // Only indices 0 to 3 are handled, matching the four-entry arrays.
        if (index < 0 || index > 3)
        {
            return;
        }

        // A flat wheel has its collider scaled to 0.6 and loses brake, drive and steering, and
        // both LOD levels show the flat mesh.
        if (isFlat)
        {
            vehicleController.wheels[index].wheelCollider.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            vehicleController.wheels[index].brake = false;
            vehicleController.wheels[index].drive = false;
            vehicleController.wheels[index].steer = false;

            LODGroup lodGroup = vehicleController.wheels[index].wheelTransform.GetComponent<LODGroup>();
            LOD[] lods = lodGroup.GetLODs();

            lods[0].renderers[0].GetComponent<MeshFilter>().mesh = lodWheelMesh[2];
            lods[1].renderers[0].GetComponent<MeshFilter>().mesh = lodWheelMesh[2];

            lodGroup.SetLODs(lods);
        }
        else
        {
            // Restoring gives the wheel its brakes back, drive to indices 2 and 3 and steering to
            // 0 and 1, and puts the sound wheel mesh on each LOD level.
            vehicleController.wheels[index].wheelCollider.transform.localScale = new Vector3(1f, 1f, 1f);
            vehicleController.wheels[index].brake = true;
            vehicleController.wheels[index].drive = (index > 1);
            vehicleController.wheels[index].steer = (index < 2);

            LODGroup lodGroup = vehicleController.wheels[index].wheelTransform.GetComponent<LODGroup>();
            LOD[] lods = lodGroup.GetLODs();

            lods[0].renderers[0].GetComponent<MeshFilter>().mesh = lodWheelMesh[0];
            lods[1].renderers[0].GetComponent<MeshFilter>().mesh = lodWheelMesh[1];

            lodGroup.SetLODs(lods);
        }

        flatTires[index] = isFlat;

        // Recomputed from all four flags so that repairing one tire does not hide another flat
        // one.
        hasFlatTires = false;
        foreach (bool tireFlat in flatTires)
        {
            if (tireFlat)
            {
                hasFlatTires = true;
                break;
            }
        }
    }

    /// <summary>
    /// End of the start sequence on each client that ran it: the engine is on, the lights are
    /// chosen by weather and time of day, and the radio plays.
    /// </summary>
    private void startEngine()
    {
        isStartingEngine = false;

        isEngineStarted = true;
        vehicleController.engineStopped = false;

        // Lights stay off at start only in clear weather by day. In every
        // other case starting the engine switches them on.
        if (gameController.unistorm.weatherForecaster == GlobalValues.WEATHER_CLEAR && !gameController.isNightTime())
        {
            changeLight(false);
        }
        else
        {
            changeLight(true);
        }

        if (radioPlayer != null)
        {
            radioPlayer.playRadioPlayer();
        }
    }

    /// <summary>
    /// Applies the light state to the icon, the headlight object and every truck light group.
    /// Dashboard emission is 0.7 with the lights on and 1 with them off. Police front lights follow
    /// the lights on police and military types and stay off on the normal pickup.
    /// </summary>
    [PunRPC]
    private void changeLight(bool isEnabled)
    {
        isLightEnabled = isEnabled;

        lightIcon.color = isLightEnabled ? enabledIconColor : disabledIconColor;

        frontLight.gameObject.SetActive(isLightEnabled);

        truckController.SetBottomYellow(isLightEnabled);
        truckController.SetRings(isLightEnabled);
        truckController.SetWhiteHeadlights(isLightEnabled);
        truckController.SetWhiteSide(isLightEnabled);
        truckController.SetWhiteSub(isLightEnabled);
        truckController.SetTail(isLightEnabled);
        truckController.SetWhiteSubHeadlights(isLightEnabled);
        truckController.SetDashboardEmission(isLightEnabled ? 0.7f : 1f);

        switch (vehicleType)
        {
            case VehicleType.PICKUP_NORMAL:
                truckController.SetFrontPoliceLights(false);
                break;
            case VehicleType.PICKUP_POLICE_BLACK_WHITE:
            case VehicleType.PICKUP_MILITARY:
            case VehicleType.PICKUP_POLICE_RED_BLUE:
                truckController.SetFrontPoliceLights(isLightEnabled);
                break;
        }

        truckController.setLightsOn(isLightEnabled);
    }

    /// <summary>
    /// The same side again switches the signals off; another side replaces the current one and
    /// restarts the auto-cancel timer on this client.
    /// </summary>
    public void useTurnSignalsRPC(int side)
    {
        if (turnSignalActivated == side)
        {//toggle off
            photonView.RPC("stopTurnSignals", PhotonTargets.All);
        }
        else
        {
            turnSignalTimer = 0f;
            photonView.RPC("startTurnSignals", PhotonTargets.All, side);
        }
    }

    /// <summary>
    /// Starts blinking on the truck and plays the signal sound; Update animates the icons.
    /// </summary>
    [PunRPC]
    private void startTurnSignals(int side)
    {
        turnSignalActivated = side;
        truckController.startTurnSignals(side);
        turnSignalAudioSource.Play();
    }

    /// <summary>
    /// Resets the icons and the fade state so the next signal starts from off.
    /// </summary>
    [PunRPC]
    private void stopTurnSignals()
    {
        leftTurnIcon.color = disabledIconColor;
        rightTurnIcon.color = disabledIconColor;

        isTurnIconBlinking = false;
        turnIconBlinkTimer = 0f;
        turnSignalActivated = -1;
        truckController.stopTurnSignals();
        turnSignalAudioSource.Stop();
    }

    /// <summary>
    /// The check passes for counts 0 to 3, so up to four honks are accepted in a burst, and further
    /// ones are dropped until 5 seconds pass without an accepted honk.
    /// </summary>
    public void useHornRPC()
    {
        if (hornSuccesiveCount <= maxHornSuccesiveUses)
        {
            hornSuccesiveCount++;
            hornSuccesiveTimer = 0f;
            photonView.RPC("useHorn", PhotonTargets.All);
        }
    }

    [PunRPC]
    private void useHorn()
    {
        hornAudioSource.Play();
    }

    /// <summary>
    /// Sends the opposite of the current lock state to all clients.
    /// </summary>
    public void lockCarRPC()
    {
        photonView.RPC("lockCar", PhotonTargets.All, !onlineLock);
    }

    /// <summary>
    /// Sets the lock, updates the icon and plays the lock clip through the horn source.
    /// </summary>
    [PunRPC]
    private void lockCar(bool isLock)
    {
        onlineLock = isLock;

        lockIcon.color = onlineLock ? enabledIconColor : disabledIconColor;

        hornAudioSource.PlayOneShot(lockDoorAudioClip);
    }

    public void toggleSirenRPC()
    {
        photonView.RPC("changeSiren", PhotonTargets.All, !isSirenEnabled);
    }

    /// <summary>
    /// Only the two police types can turn sirens on. Every other type forces the siren, icon and
    /// siren light off whatever is asked.
    /// </summary>
    [PunRPC]
    private void changeSiren(bool isEnabled)
    {
        isSirenEnabled = isEnabled;

        switch (vehicleType)
        {
            case VehicleType.PICKUP_POLICE_RED_BLUE:
            case VehicleType.PICKUP_POLICE_BLACK_WHITE:
                sirenIcon.color = isSirenEnabled ? enabledIconColor : disabledIconColor;
                truckController.SetSirens(isSirenEnabled);
                sirenLight.SetActive(isSirenEnabled);
                break;
            default:
                truckController.SetSirens(false);
                sirenIcon.color = disabledIconColor;
                sirenLight.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Walks the list backward so that removing destroyed sources does not skip the next entry.
    /// Reduced mode sets pitch 0.6 and tells VehicleAudio to lower its own pitch.
    /// </summary>
    public void reduceCarSounds(bool isReducedVolume)
    {
        for (int i = carModifierSounds.Count - 1; i >= 0; i--)
        {
            AudioSource audio = carModifierSounds[i];
            if (audio == null)
            {
                carModifierSounds.Remove(audio);
            }
            else
            {
                audio.pitch = isReducedVolume ? 0.6f : 1f;
            }
        }

        GetComponent<VehicleAudio>().lowerPitch = isReducedVolume;
    }

    /// <summary>
    /// Runs on the owner. A free seat stores -1 and a taken seat stores the player's view id.
    /// </summary>
    [PunRPC]
    private void changeDriverSeatState(bool isFree, int playerPhotonId)
    {
        isDriverSeatFree = isFree;

        if (isFree)
        {
            driverPlayerId = -1;
        }
        else
        {
            driverPlayerId = playerPhotonId;
        }
    }

    [PunRPC]
    private void changeCopilotSeatState(bool isFree, int playerPhotonId)
    {
        isCopilotSeatFree = isFree;

        if (isFree)
        {
            copilotPlayerId = -1;
        }
        else
        {
            copilotPlayerId = playerPhotonId;
        }
    }

    /// <summary>
    /// Configures a truck's paint and police parts from menu choices. It edits the Material object
    /// passed in, so every renderer sharing that material changes with it. The type picks the
    /// material and the siren and front light state, then colour, rust and reflection are written
    /// to it, and finally it is handed to a paint template.
    /// </summary>
    public static void updateVehicleType(TruckController truckController, Material paintNoPatternMaterial, Material paintMilitaryMaterial, 
        Material paintPoliceBlackWhitePatternMaterial, Material paintPoliceRedBluePatternMaterial, 
        VehicleType vehicleType, VehicleColor vehicleColor, VehicleRust vehicleRust, VehicleReflection vehicleMetallic, bool isLightEnabled, bool isSirenEnabled)
    {
        Material vehicleMaterial = paintNoPatternMaterial;

        switch (vehicleType)
        {
            case VehicleType.PICKUP_NORMAL:
                truckController.SetSirens(false);
                truckController.SetFrontPoliceLights(false);
                break;
            case VehicleType.PICKUP_MILITARY:
                vehicleMaterial = paintMilitaryMaterial;
                truckController.SetSirens(false);
                truckController.SetFrontPoliceLights(isLightEnabled);
                break;
            case VehicleType.PICKUP_POLICE_RED_BLUE:
                vehicleMaterial = paintPoliceRedBluePatternMaterial;
                truckController.SetSirens(isSirenEnabled);
                truckController.SetFrontPoliceLights(isLightEnabled);
                break;
            case VehicleType.PICKUP_POLICE_BLACK_WHITE:
                vehicleMaterial = paintPoliceBlackWhitePatternMaterial;
                truckController.SetSirens(isSirenEnabled);
                truckController.SetFrontPoliceLights(isLightEnabled);
                break;
        }

        // Each colour choice is parsed from a fixed HTML colour string into _Color.
        Color color = new Color();
        switch (vehicleColor)
        {
            case VehicleColor.RED:
                ColorUtility.TryParseHtmlString("#FF1A00", out color);
                vehicleMaterial.SetColor("_Color", color);
                break;
            case VehicleColor.BLUE:
                ColorUtility.TryParseHtmlString("#0F2C81", out color);
                vehicleMaterial.SetColor("_Color", color);
                break;
            case VehicleColor.GREEN:
                ColorUtility.TryParseHtmlString("#58AB6D", out color);
                vehicleMaterial.SetColor("_Color", color);
                break;
            case VehicleColor.WHITE:
                ColorUtility.TryParseHtmlString("#FFFFFF", out color);
                vehicleMaterial.SetColor("_Color", color);
                break;
            case VehicleColor.GREY:
                ColorUtility.TryParseHtmlString("#606060FF", out color);
                vehicleMaterial.SetColor("_Color", color);
                break;
            case VehicleColor.BLACK:
                ColorUtility.TryParseHtmlString("#000000", out color);
                vehicleMaterial.SetColor("_Color", color);
                break;
            case VehicleColor.GOLD:
                ColorUtility.TryParseHtmlString("#C8BA52", out color);
                vehicleMaterial.SetColor("_Color", color);
                break;
        }

        switch (vehicleRust)
        {
            case VehicleRust.FULL:
                vehicleMaterial.SetFloat("_RustAmount", 4f);
                break;
            case VehicleRust.HALF:
                vehicleMaterial.SetFloat("_RustAmount", 2f);
                break;
            case VehicleRust.NONE:
                vehicleMaterial.SetFloat("_RustAmount", 0.1f);
                break;
        }

        switch (vehicleMetallic)
        {
            case VehicleReflection.METALLIC:
                vehicleMaterial.SetFloat("_Metallic", 0.75f);
                vehicleMaterial.SetFloat("_Smoothness", 0.75f);
                break;
            case VehicleReflection.NORMAL:
                vehicleMaterial.SetFloat("_Metallic", 0.35f);
                vehicleMaterial.SetFloat("_Smoothness", 0.35f);
                break;
            case VehicleReflection.MATTE:
                vehicleMaterial.SetFloat("_Metallic", 0f);
                vehicleMaterial.SetFloat("_Smoothness", 0f);
                break;
        }

        // Military uses paintTemplate with the armor update, both police types use the police
        // template, and any other type uses paintTemplate with the normal update.
        switch (vehicleType)
        {
            case VehicleType.PICKUP_MILITARY:
                truckController.paintTemplate = vehicleMaterial;
                truckController.updateArmorPaintTemplate();
                break;
            case VehicleType.PICKUP_POLICE_BLACK_WHITE:
            case VehicleType.PICKUP_POLICE_RED_BLUE:
                truckController.policePaintTemplate = vehicleMaterial;
                truckController.updatePolicePaintTemplate();
                break;
            default:
                truckController.paintTemplate = vehicleMaterial;
                truckController.updateNormalPaintTemplate();
                break;
        }
    }

    /// <summary>
    /// Light, extra-light and medium static objects without a Rigidbody get physics when hit and
    /// are remembered, so onImpact skips damage for this hit; heavier ones are left as they are. An
    /// animal hit at more than 9 units per second dies.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        StaticTornadoObject staticObject = collision.gameObject.GetComponent<StaticTornadoObject>();
        if (staticObject != null && collision.gameObject.GetComponent<Rigidbody>() == null)
        {
            //light static objects get physics when the car hits them
            if (staticObject.objectMassType == StaticTornadoObject.ObjectMass.EXTRA_LIGHT ||
                staticObject.objectMassType == StaticTornadoObject.ObjectMass.LIGHT ||
                staticObject.objectMassType == StaticTornadoObject.ObjectMass.MEDIUM)
            {
                hitStaticObject = collision.gameObject;
                staticObject.activatePhysic();
            }
        }
        else if (collision.gameObject.GetComponent<Animal>() != null)
        {
            if (GetComponent<Rigidbody>().velocity.magnitude > 9f)
            {
                collision.gameObject.GetComponent<Animal>().Die();
            }
        }
    }

    /// <summary>
    /// Owner-only impact handler. At most one impact per damageEnableTime counts, and only impacts
    /// whose local z position is at least 7 from zero deal damage, equal to half the squared impact
    /// speed. Example: speed 20 deals 200, and speed 35 deals 612.5, which also breaks all windows
    /// in damage.
    /// </summary>
    private void onImpact()
    {
        if (damageTimer < damageEnableTime)
        {
            return;
        }

        damageTimer = 0f;

        //impacts against static objects that got physics don't damage the car
        if (hitStaticObject == null && Mathf.Abs(vehicleController.localImpactPosition.z) >= 7f)
        {
            damage(vehicleController.localImpactVelocity.sqrMagnitude * 0.5f);
        }

        // Cleared after every counted impact, so an old hit object does not shield a later crash.
        hitStaticObject = null;
    }

    /// <summary>
    /// Tells each seated player the car entered this tornado, raises angular drag to 1 and counts
    /// the mission objective.
    /// </summary>
    public void enterTornado(Tornado tornado)
    {
        isInsideTornado = true;

        if (driverPlayerId != -1)
        {
            Player player = PhotonView.Find(driverPlayerId).GetComponent<Player>();
            player.enterCarTornado(tornado);
        }

        if (copilotPlayerId != -1)
        {
            Player player = PhotonView.Find(copilotPlayerId).GetComponent<Player>();
            player.enterCarTornado(tornado);
        }

        if (GetComponent<Rigidbody>() != null)
        {
            GetComponent<Rigidbody>().angularDrag = 1f;
        }

        gameController.updateMissionObjective(MissionValues.MissionObjective.CAR_INSIDE_TORNADO, 1);
    }

    /// <summary>
    /// Angular drag returns to 0 on leaving.
    /// </summary>
    public void exitTornado()
    {
        isInsideTornado = false;

        if (GetComponent<Rigidbody>() != null)
        {
            GetComponent<Rigidbody>().angularDrag = 0f;
        }
    }

    //enter car interior objects
    public void selectInteriorObject(InteriorObjectSelected objectSelected)
    {
        // Reselecting the current object does nothing; otherwise exactly one of the laptop and
        // walkie-talkie glows, or neither for NONE.
        if (interiorObjectSelected == objectSelected)
        {
            return;
        }

        switch (objectSelected)
        {
            case InteriorObjectSelected.NONE:
                selectLaptop(false);
                selectWalkieTalkie(false);
                break;
            case InteriorObjectSelected.LAPTOP:
                selectLaptop(true);
                selectWalkieTalkie(false);
                break;
            case InteriorObjectSelected.WALKIE_TALKIE:
                selectLaptop(false);
                selectWalkieTalkie(true);
                break;
        }

        interiorObjectSelected = objectSelected;
    }

    /// <summary>
    /// renderer.materials returns this renderer's own material instances, so the emission keyword
    /// changes only this car's laptop.
    /// </summary>
    private void selectLaptop(bool isSelected)
    {
        Renderer[] renderers = carLaptopMeshRoot.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            foreach (Material material in renderer.materials)
            {
                if (isSelected)
                {
                    material.EnableKeyword("_EMISSION");
                }
                else
                {
                    material.DisableKeyword("_EMISSION");
                }
            }
        }
    }

    private void selectWalkieTalkie(bool isSelected)
    {
        foreach (Material material in carWalkieTalkieMeshObject.GetComponent<Renderer>().materials)
        {
            if (isSelected)
            {
                material.EnableKeyword("_EMISSION");
            }
            else
            {
                material.DisableKeyword("_EMISSION");
            }
        }
    }

    /// <summary>
    /// Passing true breaks only the windshield, as hail does; breakWindowsRPC passes false for all
    /// windows, as heavy damage does.
    /// </summary>
    public void breakWindshieldRPC()
    {
        photonView.RPC("breakWindows", PhotonTargets.All, true);
    }

    public void breakWindowsRPC()
    {
        photonView.RPC("breakWindows", PhotonTargets.All, false);
    }

    /// <summary>
    /// Ignored once the windows are broken. It hides the crack overlay, plays the breaking sound
    /// and calls reduceCarSounds on each seated player known on this copy.
    /// </summary>
    [PunRPC]
    public void breakWindows(bool onlyWindshield)
    {
        if (windowsAreBroken)
        {
            return;
        }

        if (onlyWindshield)
        {
            foreach (Destructible d in windshieldDestructibles)
            {
                d.BreakObject();
            }
        }
        else
        {
            foreach (Destructible d in carDestructibles)
            {
                d.BreakObject();
            }
        }

        glassCracksParent.SetActive(false);

        brokenGlassesAudioSource.Play();
        windowsAreBroken = true;

        if (driverPlayerId != -1)
        {
            Player player = PhotonView.Find(driverPlayerId).GetComponent<Player>();
            player.reduceCarSounds();
        }

        if (copilotPlayerId != -1)
        {
            Player player = PhotonView.Find(copilotPlayerId).GetComponent<Player>();
            player.reduceCarSounds();
        }
    }

    public void repairWindowsRPC()
    {
        photonView.RPC("repairWindows", PhotonTargets.All);
    }

    /// <summary>
    /// Cracks are always hidden and the crack pool refilled, even when the windows were not broken;
    /// the broken-window part runs only when windowsAreBroken is set.
    /// </summary>
    [PunRPC]
    public void repairWindows()
    {
        foreach (GameObject crack in glassCracks)
        {
            crack.SetActive(false);
        }

        //to not unrepeating the cracks positions
        tmpGlassCracks = new List<GameObject>(glassCracks);

        glassCracksParent.SetActive(true);

        if (!windowsAreBroken)
        {
            return;
        }

        foreach (Destructible d in carDestructibles)
        {
            d.RepairObject();
        }
        foreach (Destructible d in windshieldDestructibles)
        {
            d.RepairObject();
        }
        windowsAreBroken = false;

        if (driverPlayerId != -1)
        {
            Player player = PhotonView.Find(driverPlayerId).GetComponent<Player>();
            player.reduceCarSounds();
        }

        if (copilotPlayerId != -1)
        {
            Player player = PhotonView.Find(copilotPlayerId).GetComponent<Player>();
            player.reduceCarSounds();
        }
    }

    /// <summary>
    /// Keeps the car inside the playable square: crossing an edge puts it 1 unit inside and stops
    /// it. The square's y range is checked against world z.
    /// </summary>
    private void checkMapSizeLimits()
    {
        if (transform.position.x > GameController.Instance.getPlayableSquare().xMax)
        {
            transform.position = new Vector3(GameController.Instance.getPlayableSquare().xMax - 1f,
                transform.position.y, transform.position.z);

            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
        else if (transform.position.x < GameController.Instance.getPlayableSquare().xMin)
        {
            transform.position = new Vector3(GameController.Instance.getPlayableSquare().xMin + 1f,
                transform.position.y, transform.position.z);

            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
        if (transform.position.z > GameController.Instance.getPlayableSquare().yMax)
        {
            transform.position = new Vector3(transform.position.x,
                transform.position.y, GameController.Instance.getPlayableSquare().yMax - 1f);

            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
        else if (transform.position.z < GameController.Instance.getPlayableSquare().yMin)
        {
            transform.position = new Vector3(transform.position.x,
                transform.position.y, GameController.Instance.getPlayableSquare().yMin + 1f);

            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Tints interior materials red or blue by team and leaves them unchanged for other teams. For
    /// other players' cars it also shrinks the marker to 75 percent, lowers it 10 units and colours
    /// it by team, using blue for teamless cars in online free roaming.
    /// </summary>
    private void changeCarColor()
    {
        //check which renderers are interiors, to just change the color of the materials with the name contain the word Interior.
        foreach (SkinnedMeshRenderer renderer in teamColorRenderers)
        {
            for (int i = 0; i < renderer.materials.Length; i++)
            {
                Material material = renderer.materials[i];

                // Only material names containing Interior are tinted, and renderer.materials gives
                // this renderer's own copies.
                if (material.name.Contains("Interior"))
                {
                    if (carTeam == PunTeams.Team.red)
                    {
                        renderer.materials[i].SetColor("_CustomColor", GlobalValues.Instance.redTeamColor);
                    }
                    else if (carTeam == PunTeams.Team.blue)
                    {
                        renderer.materials[i].SetColor("_CustomColor", GlobalValues.Instance.blueTeamColor);
                    }
                }
            }
        }

        //force to change only for the other users, because the local player will see allways red or it's own team color
        if (!photonView.isMine)
        {
            mapMarker.transform.localScale = initialMapMarkerScale * 0.75f;
            mapMarker.gameObject.GetComponent<MeshRenderer>().material = teamMapMarkerMaterial;
            mapMarker.GetComponent<MapMarker>().fixedYPosition = initialMapMarkerYPosition - 10;

            if (carTeam == PunTeams.Team.red)
            {
                mapMarker.GetComponent<MeshRenderer>().material.color = GlobalValues.Instance.redTeamColor;
            }
            else if (carTeam == PunTeams.Team.blue)
            {
                mapMarker.GetComponent<MeshRenderer>().material.color = GlobalValues.Instance.blueTeamColor;
            }
            else if (GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING)
            {
                mapMarker.GetComponent<MeshRenderer>().material.color = GlobalValues.Instance.blueTeamColor;
            }
        }
    }

    /// <summary>
    /// Toggles locally, then sends the new state to the others.
    /// </summary>
    public void toggleCarTrunk()
    {
        truckController.ToggleTrunk();
        photonView.RPC("updateTrunk", PhotonTargets.Others, truckController.bOpenTrunk);
    }

    [PunRPC]
    public void updateTrunk(bool isOpen)
    {
        truckController.bOpenTrunk = isOpen;
    }

    [PunRPC]
    public void updateHood(bool isOpen)
    {
        truckController.bOpenHood = isOpen;
    }

    public bool isTrunkOpen()
    {
        return truckController.bOpenTrunk;
    }

    /// <summary>
    /// Starts the timed engine repair: it toggles the hood open, syncs it and pauses. Update
    /// toggles the hood again and ends the pause after repairTime.
    /// </summary>
    public void repairCar()
    {
        repairTimer = 0f;
        isRepairingEngine = true;
        GameController.Instance.isPause = true;

        truckController.ToggleHood();
        photonView.RPC("updateHood", PhotonTargets.Others, truckController.bOpenHood);
    }

    /// <summary>
    /// Starts the timed tire change for this wheel; Update finishes it after changeTireTime.
    /// </summary>
    public void changeTire(int tireIndex)
    {
        repairingTireIndex = tireIndex;

        changeTireTimer = 0f;
        isRepairingFlatTire = true;
        GameController.Instance.isPause = true;
    }

    public int getDamagesMoneyCost()
    {
        // The cast applies before the integer division: with 1000 max and 373.5 health, 626.5
        // becomes 626 and the cost is 156.
        return (int)(maxHealth - health) / 4;
    }

    /// <summary>
    /// Shows the text with its sound and restarts the 4 second visibility timer; the text and time
    /// are kept for later readers.
    /// </summary>
    public void walkieTalkieSpeak(string text)
    {
        lastWalkieTalkieText = text;
        lastWalkieTalkieTime = Time.time;

        carWalkieTalkieUIObject.SetActive(true);
        carWalkieTalkieLabelText.text = text;
        walkieTalkieTimer = 0f;
        carWalkieTalkieUIObject.GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// True while the car is less than 10 units above the active terrain height under it; damage is
    /// ignored above that.
    /// </summary>
    public bool isOnGround()
    {
        return transform.position.y < Terrain.activeTerrain.SampleHeight(transform.position) + Terrain.activeTerrain.transform.position.y + 10f;
    }

    /// <summary>
    /// Damage applies only on the owner, on the ground and with damage enabled. A single hit above
    /// 600 breaks all windows, health drops by the amount and seated players get the same amount.
    /// Once health is below 0 the car is wrecked and its engine stopped on all clients, and a
    /// single hit above 1000 then also explodes it.
    /// </summary>
    public void damage(float damage)
    {
        if (!photonView.isMine || !isOnGround() || !GlobalValues.Instance.carDamagesEnabled())
        {
            return;
        }

        if (damage > 600f)
        {
            breakWindowsRPC();
        }

        health -= damage;

        if (driverPlayerId != -1)
        {
            PhotonView view = PhotonView.Find(driverPlayerId);
            if (view != null)
            {
                Player player = view.GetComponent<Player>();
                if (player != null)
                {
                    player.carDamage(damage);
                }
            }
        }

        if (copilotPlayerId != -1)
        {
            PhotonView view = PhotonView.Find(copilotPlayerId);
            if (view != null)
            {
                Player player = view.GetComponent<Player>();
                if (player != null)
                {
                    player.carDamage(damage);
                }
            }
        }

        if (health < 0f)
        {
            if (vehicleController != null && !vehicleController.isWrecked)
            {
                vehicleController.isWrecked = true;
                photonView.RPC("toggleEngine", PhotonTargets.All, false);
            }

            if (damage > 1000f)
            {
                //the car is completely smashed
                explode();
            }
        }
    }

    /// <summary>
    /// Runs once. The death effect spawns on all clients; an empty car is destroyed at once,
    /// otherwise the players are ejected and playerEjected destroys the car after the last one
    /// reports.
    /// </summary>
    private void explode()
    {
        if (hasExploded)
        {
            return;
        }
        else
        {
            hasExploded = true;
        }

        instantiateDeathRPC();

        if (driverPlayerId == -1 && copilotPlayerId == -1)
        {
            PhotonNetwork.Destroy(gameObject);
            return;
        }

        ejectAllPlayers();
    }

    /// <summary>
    /// Sent to the owner, which counts it in playerEjected.
    /// </summary>
    public void playerEjectedRPC()
    {
        photonView.RPC("playerEjected", photonView.owner);
    }

    /// <summary>
    /// Counts ejections only after an explosion. Once every ejected player has reported, the owner
    /// destroys the car for everyone.
    /// </summary>
    [PunRPC]
    private void playerEjected()
    {
        if (!hasExploded)
        {
            return;
        }

        currentPlayersEjected++;

        if (currentPlayersEjected >= playersEjected)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }

    /// <summary>
    /// Counts occupied seats into playersEjected and asks each occupant to leave, copilot first,
    /// passing whether the car exploded.
    /// </summary>
    public void ejectAllPlayers()
    {
        playersEjected = 0;
        currentPlayersEjected = 0;

        if (driverPlayerId == -1 && copilotPlayerId == -1)
        {
            return;
        }

        if (driverPlayerId != -1)
        {
            playersEjected++;
        }

        if (copilotPlayerId != -1)
        {
            playersEjected++;
        }

        //eject the copilot, and then the driver (exit car Send RPC to all)
        if (copilotPlayerId != -1)
        {
            Player player = PhotonView.Find(copilotPlayerId).GetComponent<Player>();
            player.exitCarRPC(false, hasExploded);
        }

        if (driverPlayerId != -1)
        {
            Player player = PhotonView.Find(driverPlayerId).GetComponent<Player>();
            player.exitCarRPC(true, hasExploded);
        }
    }

    public void instantiateDeathRPC()
    {
        photonView.RPC("instantiateDeath", PhotonTargets.All);
    }

    /// <summary>
    /// Does nothing when no prefab is set.
    /// </summary>
    [PunRPC]
    private void instantiateDeath()
    {
        if (deathInstanciate != null)
        {
            Instantiate(deathInstanciate, transform.position, Quaternion.identity);
        }
    }

    /// <summary>
    /// Owner side of the join handshake. It broadcasts its counts, engine and equipment state and
    /// the paint choices from its own GlobalValues to all other clients, not only to the one that
    /// asked.
    /// </summary>
    [PunRPC]
    private void retrieveCarInfo()
    {
        photonView.RPC("updateCarInfo", PhotonTargets.Others, carTeam, tornadoPodsCount, portableGasCount, replacementTireCount, isEngineStarted, 
            GlobalValues.Instance.vehicleType, GlobalValues.Instance.vehicleColor, GlobalValues.Instance.vehicleRust, GlobalValues.Instance.vehicleReflection, isLightEnabled, isSirenEnabled, isGPSEnabled, isWindCompassEnabled, 
            hornSoundIndex, onlineLock, flatTires);
    }

    /// <summary>
    /// Receiver of retrieveCarInfo, so the parameter order must match the values sent there. Counts
    /// are clamped by their update methods, an out-of-range horn index keeps the current one, and
    /// flat flags are copied up to the shorter array. A received running engine starts the timed
    /// start sequence here. It ends by asking the owner for the position.
    /// </summary>
    [PunRPC]
    private void updateCarInfo(PunTeams.Team carTeam, int podsCount, int portableGasCount, int replacementTireCount, bool isEngineStarted,
        VehicleType vehicleType, VehicleColor vehicleColor, VehicleRust vehicleRust, VehicleReflection vehicleMetallic, bool lightEnabled, 
        bool sirenEnabled, bool isGPSEnabled, bool isWindCompassEnabled, int hornSoundIndex, bool onlineLock, bool[] flatTires)
    {
        this.carTeam = carTeam;

        tornadoPodsCount = podsCount;
        updatePods();

        this.portableGasCount = portableGasCount;
        updatePortableGas();

        this.replacementTireCount = replacementTireCount;
        updateReplacementTire();

        this.vehicleType = vehicleType;
        this.isEngineStarted = isEngineStarted;
        this.isGPSEnabled = isGPSEnabled;
        if (hornSoundIndex >= 0 && hornSoundIndex < hornAudioClips.Length)
        {
            this.hornSoundIndex = hornSoundIndex;
        }
        this.isWindCompassEnabled = isWindCompassEnabled;
        this.onlineLock = onlineLock;
        if (flatTires != null)
        {
            for (int i = 0; i < this.flatTires.Length && i < flatTires.Length; i++)
            {
                this.flatTires[i] = flatTires[i];
            }
        }

        updateVehicleType(truckController, paintNoPatternMaterial, paintMilitaryPatternMaterial, paintPoliceBlackWhitePatternMaterial, paintPoliceRedBluePatternMaterial, 
            vehicleType, vehicleColor, vehicleRust, vehicleMetallic, lightEnabled, sirenEnabled);
        toggleEngine(isEngineStarted);
        changeCarColor();
        changeLight(lightEnabled);
        changeSiren(sirenEnabled);

        toggleGPS(isGPSEnabled);
        toggleWindCompass(isWindCompassEnabled);

        hornAudioSource.clip = hornAudioClips[this.hornSoundIndex];

        initFlatTires();

        toggleGPS(isGPSEnabled);

        photonView.RPC("retrieveCarPosition", photonView.owner);
    }

    /// <summary>
    /// The owner answers with its current position to all others, which jump there in
    /// updatePosition.
    /// </summary>
    [PunRPC]
    private void retrieveCarPosition()
    {
        photonView.RPC("updatePosition", PhotonTargets.Others, transform.position);
    }

    /// <summary>
    /// Remote side of changePod, changePortableGas and changeReplacementTire: the received count is
    /// applied and clamped again.
    /// </summary>
    [PunRPC]
    private void updatePodsInfo(int podsCount)
    {
        tornadoPodsCount = podsCount;
        updatePods();
    }

    [PunRPC]
    private void updatePortableGasInfo(int portableGasCount)
    {
        this.portableGasCount = portableGasCount;
        updatePortableGas();
    }

    [PunRPC]
    private void updateReplacementTireInfo(int replacementTireCount)
    {
        this.replacementTireCount = replacementTireCount;
        updateReplacementTire();
    }

    [PunRPC]
    private void updatePosition(Vector3 position)
    {
        transform.position = position;
    }

    public bool isStuckInMud()
    {
        return vehicleController.isStuckInMud;
    }

    public bool isWrecked()
    {
        return vehicleController.isWrecked;
    }

    /// <summary>
    /// The push runs in Update and ends after pushInMudTime.
    /// </summary>
    public void startPushingCar()
    {
        isBeingPushed = true;
        GameController.Instance.isPause = true;
    }

    /// <summary>
    /// Updates the gear icons and detects shifts. When leaving neutral in light or heavy rain, on
    /// soft ground, after idling in neutral longer than stuckInMudTime, the car gets stuck with
    /// probability stuckInMudProbability. A change of the clamped gear starts the hand move to the
    /// lever.
    /// </summary>
    private void updateGear()
    {
        // Clamping to 1 makes all forward gears one value, so shifting between forward gears does
        // not count as a change.
        int currentGear = Mathf.Min(1, vehicleAudio.simulatedGear);
        //if change the direction from back to 1st gear
        if (lastGear == 0 && currentGear != 0)
        {
            if (gameController.unistorm.weatherForecaster == GlobalValues.WEATHER_HEAVY_RAIN || gameController.unistorm.weatherForecaster == GlobalValues.WEATHER_LIGHT_RAIN)
            {
                if (stuckInMudTimer > stuckInMudTime && vehicleController.getGroundMaterial() != null && vehicleController.getGroundMaterial().surfaceType == GroundMaterial.SurfaceType.Soft && Random.Range(0f, 1f) < stuckInMudProbability)
                {
                    vehicleController.isStuckInMud = true;
                }
            }
        }

        gearBoxR.color = disabledIconColor;
        gearBoxN.color = disabledIconColor;
        gearBoxD.color = disabledIconColor;

        if (vehicleAudio.simulatedGear < 0)
        {
            gearBoxR.color = enabledIconColor;
        }
        else if (vehicleAudio.simulatedGear == 0)
        {
            gearBoxN.color = enabledIconColor;
        }
        else
        {
            gearBoxD.color = enabledIconColor;
        }

        // lastGear is updated after the mud check, which needs the previous value.
        if (lastGear != currentGear)
        {
            lastGear = currentGear;

            isChangingGear = true;
        }
    }

    /// <summary>
    /// Clamps the pod count to the range from 0 to the number of positions and matches the spawned
    /// pods to it. Example with three positions going from 3 to 1: at i 1 the object at index 1 is
    /// destroyed, leaving two, and at i 2 the same happens again, leaving one.
    /// </summary>
    private void updatePods()
    {
        tornadoPodsCount = Mathf.Max(0, Mathf.Min(tornadoPodsPositions.Length, tornadoPodsCount));
        for (int i = 0; i < tornadoPodsPositions.Length; i++)
        {
            if (i < tornadoPodsCount)
            {
                if (tornadoPodsObjects.Count <= i)
                {
                    GameObject obj = Instantiate(tornadoPodPrefab, tornadoPodsPositions[i].position, Quaternion.identity, tornadoPodsPositions[i]);
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localEulerAngles = Vector3.zero;
                    // Inverse of the car's scale, so pods keep their prefab size under a scaled
                    // car.
                    obj.transform.localScale = new Vector3(1f / transform.localScale.x, 1f / transform.localScale.y, 1f / transform.localScale.z);

                    tornadoPodsObjects.Add(obj);
                }
            }
            else if (tornadoPodsObjects.Count > tornadoPodsCount)
            {
                Destroy(tornadoPodsObjects[tornadoPodsCount]);
                tornadoPodsObjects.RemoveAt(tornadoPodsCount);
            }
        }
    }

    /// <summary>
    /// Clamps the can count, writes it back to GlobalValues on the owner and shows that many can
    /// objects.
    /// </summary>
    private void updatePortableGas()
    {
        portableGasCount = Mathf.Max(0, Mathf.Min(portableGasPositions.Length, portableGasCount));
        // The clamped count of the player's own car is written back to the global upgrade value.
        if (photonView.isMine)
        {
            GlobalValues.Instance.currentPortableGasUpgrade = portableGasCount;
        }

        for (int i = 0; i < portableGasPositions.Length; i++)
        {
            if (i < portableGasCount)
            {
                portableGasPositions[i].gameObject.SetActive(true);
            }
            else if (portableGasPositions[i].gameObject.activeInHierarchy)
            {
                portableGasPositions[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same pattern for spare tires.
    /// </summary>
    private void updateReplacementTire()
    {
        replacementTireCount = Mathf.Max(0, Mathf.Min(replacementTirePositions.Length, replacementTireCount));
        if (photonView.isMine)
        {
            GlobalValues.Instance.currentReplacementTireUpgrade = replacementTireCount;
        }

        for (int i = 0; i < replacementTirePositions.Length; i++)
        {
            if (i < replacementTireCount)
            {
                replacementTirePositions[i].gameObject.SetActive(true);
            }
            else if (replacementTirePositions[i].gameObject.activeInHierarchy)
            {
                replacementTirePositions[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Adds the change locally, then sends the clamped count to the other clients. Example: 1 pod
    /// with changeCount -2 clamps to 0.
    /// </summary>
    public void changePod(int changeCount)
    {
        tornadoPodsCount += changeCount;
        updatePods();

        photonView.RPC("updatePodsInfo", PhotonTargets.Others, tornadoPodsCount);
    }

    public void changePortableGas(int changeCount)
    {
        portableGasCount += changeCount;
        updatePortableGas();

        photonView.RPC("updatePortableGasInfo", PhotonTargets.Others, portableGasCount);
    }

    public void changeReplacementTire(int changeCount)
    {
        replacementTireCount += changeCount;
        updateReplacementTire();

        photonView.RPC("updateReplacementTireInfo", PhotonTargets.Others, replacementTireCount);
    }

    public PunTeams.Team getCarTeam()
    {
        return carTeam;
    }

    /// <summary>
    /// Remote copies return the streamed speed, which keeps the speed checks in the shared part of
    /// Update working there.
    /// </summary>
    public float getSpeed()
    {
        if (!photonView.isMine)
        {
            return onlineSpeed;
        }

        return vehicleController.speed;
    }

    /// <summary>
    /// Speed times 2.5 for either source.
    /// </summary>
    public float getSpeedInKMH()
    {
        if (!photonView.isMine)
        {
            return onlineSpeed * 2.5f;
        }

        return vehicleController.speed * 2.5f;
    }

    public float getEngineRPM()
    {
        return vehicleAudio.simulatedEngineRpm;
    }

    public float getFuel()
    {
        return fuel;
    }

    /// <summary>
    /// Every 0.1 seconds, while the car is grounded and grass is drawn beyond 50 units, maps the
    /// car position to detail-map cells and caps each detail layer's density at 1 within a diamond
    /// around the car. The loop never ends by itself; Unity stops it when the object is deactivated
    /// or destroyed.
    /// </summary>
    private IEnumerator removeTerrainDetails()
    {
        while (true)
        {
            if (vehicleController.isGrounded && gameController != null && gameController.terrain != null && gameController.terrain.detailObjectDistance > 50f)
            {
                int terrainDetailWidth = gameController.terrain.terrainData.detailWidth;
                int terrainDetailHeight = gameController.terrain.terrainData.detailHeight;

                Vector3 tmpTerrainPosition = transform.position - gameController.terrain.gameObject.transform.position;
                Vector3 tmpPercentPosition = new Vector3();

                // Example: for a terrain 1000 wide with a detail width of 1024 and the car 500
                // from the terrain origin, 0.5 of the width gives cell 512.
                tmpPercentPosition.x = tmpTerrainPosition.x / gameController.terrain.terrainData.size.x;
                tmpPercentPosition.y = tmpTerrainPosition.y / gameController.terrain.terrainData.size.y;
                tmpPercentPosition.z = tmpTerrainPosition.z / gameController.terrain.terrainData.size.z;

                int tmpDetailPositionX = (int)(tmpPercentPosition.x * terrainDetailWidth);
                int tmpDetailPositionY = (int)(tmpPercentPosition.z * terrainDetailHeight);

                // With the default size 5, halfGrassSize is 2, so the block starts two cells
                // before the car's cell in each direction.
                int halfGrassSize = terrainGrassSize / 2;

                int grassLayersCount = gameController.terrain.terrainData.detailPrototypes.Length;
                List<int[,]> grassLayers = new List<int[,]>();

                for (int i = 0; i < grassLayersCount; i++)
                {
                    grassLayers.Add(gameController.terrain.terrainData.GetDetailLayer(tmpDetailPositionX - halfGrassSize, tmpDetailPositionY - halfGrassSize, terrainGrassSize, terrainGrassSize, i));
                }

                for (int z = 0; z < terrainGrassSize; z++)
                {
                    for (int x = 0; x < terrainGrassSize; x++)
                    {
                        // Cells whose Manhattan distance from the centre is at most 0.65 of the
                        // size qualify; for size 5 that is a distance of 3 or less, which leaves
                        // out only the four corner cells.
                        if (Mathf.Abs(halfGrassSize - x) + Mathf.Abs(halfGrassSize - z) <= terrainGrassSize * 0.65f)
                        {
                            for (int i = 0; i < grassLayersCount; i++)
                            {
                                grassLayers[i][x, z] = Mathf.Min(1, grassLayers[i][x, z]);
                            }
                        }
                    }
                }

                for (int i = 0; i < grassLayersCount; i++)
                {
                    gameController.terrain.terrainData.SetDetailLayer(tmpDetailPositionX - halfGrassSize, tmpDetailPositionY - halfGrassSize, i, grassLayers[i]);
                }
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// The owner writes and copies read 20 values in the same order, so adding or moving one on
    /// either side shifts every later value.
    /// </summary>
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            //normal position and rotation
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);

            stream.SendNext(health);

            stream.SendNext(isDriverSeatFree);
            stream.SendNext(isCopilotSeatFree);

            stream.SendNext(vehicleController.speed);

            stream.SendNext(vehicleController.throttleInput);
            stream.SendNext(vehicleController.brakeInput);

            stream.SendNext(fuel);

            stream.SendNext(vehicleController.isStuckInMud);
            stream.SendNext(vehicleController.isWrecked);

            stream.SendNext(vehicleAudio.simulatedEngineRpm);

            stream.SendNext(truckController.WheelAngle);

            stream.SendNext(vehicleAudio.lowerPitch);

            stream.SendNext(vehicleAudio.engine.audioSource.volume);
            stream.SendNext(vehicleAudio.wheels.offroadAudioSource.volume);
            stream.SendNext(vehicleAudio.wheels.skidAudioSource.volume);

            stream.SendNext(vehicleAudio.engine.audioSource.pitch);
            stream.SendNext(vehicleAudio.wheels.offroadAudioSource.pitch);
            stream.SendNext(vehicleAudio.wheels.skidAudioSource.pitch);
        }
        else
        {
            networkTransformPosition = (Vector3)stream.ReceiveNext();
            networkTransformRotation = (Quaternion)stream.ReceiveNext();

            health = (float)stream.ReceiveNext();

            isDriverSeatFree = (bool)stream.ReceiveNext();
            isCopilotSeatFree = (bool)stream.ReceiveNext();

            onlineSpeed = (float)stream.ReceiveNext();

            vehicleController.throttleInput = (float)stream.ReceiveNext();
            vehicleController.brakeInput = (float)stream.ReceiveNext();

            fuel = (float)stream.ReceiveNext();

            vehicleController.isStuckInMud = (bool)stream.ReceiveNext();
            vehicleController.isWrecked = (bool)stream.ReceiveNext();

            vehicleAudio.simulatedEngineRpm = (float)stream.ReceiveNext();

            networkWheelAngle = (float)stream.ReceiveNext();

            // Pitch is adjusted when the listener and the sender differ in reduced-volume mode: a
            // reduced listener multiplies the sent pitch by lowerPitchMultiplier, and an unreduced
            // listener hearing a reduced sender divides by it. All three values are read in every
            // branch, which keeps the stream order.
            bool senderIsReducedVolume = (bool)stream.ReceiveNext();

            vehicleAudio.engine.audioSource.volume = (float)stream.ReceiveNext();
            vehicleAudio.wheels.offroadAudioSource.volume = (float)stream.ReceiveNext();
            vehicleAudio.wheels.skidAudioSource.volume = (float)stream.ReceiveNext();

            if (gameController != null && gameController.getLocalPlayer() != null && gameController.getLocalPlayer().isReducedVolume() && !senderIsReducedVolume)
            {
                vehicleAudio.engine.audioSource.pitch = (float)stream.ReceiveNext() * vehicleAudio.lowerPitchMultiplier;
                vehicleAudio.wheels.offroadAudioSource.pitch = (float)stream.ReceiveNext() * vehicleAudio.lowerPitchMultiplier;
                vehicleAudio.wheels.skidAudioSource.pitch = (float)stream.ReceiveNext() * vehicleAudio.lowerPitchMultiplier;
            }
            else if (gameController != null && gameController.getLocalPlayer() != null && !gameController.getLocalPlayer().isReducedVolume() && senderIsReducedVolume)
            {
                vehicleAudio.engine.audioSource.pitch = (float)stream.ReceiveNext() / vehicleAudio.lowerPitchMultiplier;
                vehicleAudio.wheels.offroadAudioSource.pitch = (float)stream.ReceiveNext() / vehicleAudio.lowerPitchMultiplier;
                vehicleAudio.wheels.skidAudioSource.pitch = (float)stream.ReceiveNext() / vehicleAudio.lowerPitchMultiplier;
            }
            else
            {
                vehicleAudio.engine.audioSource.pitch = (float)stream.ReceiveNext();
                vehicleAudio.wheels.offroadAudioSource.pitch = (float)stream.ReceiveNext();
                vehicleAudio.wheels.skidAudioSource.pitch = (float)stream.ReceiveNext();
            }

            // On the first stream after enabling, the car jumps straight to the received pose
            // instead of easing from where the object was created.
            if (firstTake)
            {
                firstTake = false;

                transform.position = networkTransformPosition;
                transform.rotation = networkTransformRotation;
            }
        }
    }
}
