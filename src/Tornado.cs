/*
 * Simulates one networked tornado and its parent storm in a Unity scene, using Photon for
 * multiplayer. The owning client rolls the tornado's category, rain, hail, thunderstorm and timing
 * in Start. Other clients request those values with retrieveTornadoValues, and the owner answers
 * through updateTornadoValues. Every client's Update drives the visuals: cloud height, rain and
 * thunderstorm amount follow completionPercent, and the column's particles, sound and physics root
 * follow how far the column has come down. Only the owner advances timer-based transitions
 * (GROWING → ENABLED → DISABLED, category changes, finishing, deletion), and it sends them to
 * everyone by RPC. updateTornadoSettings maps a category, or a blend of two, to particle, audio
 * and force values, while a coroutine flattens grass and draws ground marks under a REAL tornado.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tornado : Photon.MonoBehaviour
{

    /// <summary>
    /// Current EF category. It selects the row that updateTornadoSettings applies. On the owner,
    /// Start replaces it with a random roll when randomGeneration is on, and a controlled tornado
    /// always starts at EF0. While a category change is blending it keeps the old value until the
    /// blend ends.
    /// </summary>
    public TornadoCategory category;

    /// <summary>
    /// When true on the owner of an uncontrolled tornado, Start rolls category, rain, hail,
    /// thunderstorm amount, formation speed, start time and duration. When false those keep their
    /// serialized values.
    /// </summary>
    public bool randomGeneration = true;

    /// <summary>
    /// Life-cycle state. GROWING is the first enum member and so the default. changeEnableTornado
    /// moves the tornado to ENABLED and changeDisableTornado moves it to DISABLED, both sent by RPC
    /// to all clients.
    /// </summary>
    public TornadoState state;
    [HideInInspector]
    public TornadoCategory newCategory;

    /// <summary>
    /// A controlled tornado skips random generation and never leaves GROWING on its own timer.
    /// toggleColumn enables it or starts its finish, and it gets a ForceFixedRotation component.
    /// </summary>
    public bool isControlled;
    /// <summary>
    /// REAL columns reach the ground and leave grass cuts and ground marks. Other types stop at
    /// fakeTornadoColumnTargetPosition, and the owner deletes a NONE tornado in Update.
    /// </summary>
    public TornadoType tornadoType;

    [HideInInspector]
    public int attachedTornadoPhotonId = -1;

    [HideInInspector]
    public float maxCategoryForce = 3300;

    [HideInInspector]
    public float tornadoCategoryForce;

    /// <summary>
    /// Time, as a fraction of particle lifetime, of the third key of the column's size curve. Start
    /// rolls it between 0.75 and 0.9.
    /// </summary>
    [HideInInspector]
    public float sizeConeEnlargeTime;
    /// <summary>
    /// Width of the first two size-curve keys before the touching-ground scaling. It is rolled per
    /// category, from 0.15–0.18 for EF0 up to 0.5–0.75 for EF5, and 0.3–0.7 for controlled
    /// tornadoes.
    /// </summary>
    [HideInInspector]
    public float sizeConeBase;
    /// <summary>
    /// Velocity-over-lifetime multipliers, applied doubled. Stronger categories roll smaller ranges
    /// (EF0 0–10, EF5 0–1), so weaker columns bend more.
    /// </summary>
    [HideInInspector]
    public float curveMultiplierX;
    [HideInInspector]
    public float curveMultiplierY;
    [HideInInspector]
    public float curveMultiplierZ;
    /// <summary>
    /// Three in four tornadoes keep this true. When false, updateTornadoSettings removes one key
    /// from the X velocity curve, and curveKeyRemoved stops that from happening twice.
    /// </summary>
    private bool curveGoingUp = true;
    private bool curveKeyRemoved = false;
    /// <summary>
    /// The object's name before any suffix, captured on the first full settings update so repeated
    /// updates do not stack suffixes.
    /// </summary>
    private string baseName;

    [HideInInspector]
    public Vector3 tornadoPolygonScale;
    [HideInInspector]
    public Vector3 tornadoPolygonTranslation;
    [HideInInspector]
    public float tornadoPolygonRotation;

    [HideInInspector]
    public Vector3 thunderstormPolygonScale;
    [HideInInspector]
    public Vector3 thunderstormPolygonTranslation;
    [HideInInspector]
    public float thunderstormPolygonRotation;

    /// <summary>
    /// Map warning shapes. Start moves them under the warnings parent, and updateTornadoWarnings
    /// toggles them and places them at the tornado's x and z while keeping their own height.
    /// </summary>
    public GameObject tornadoMapPolygon;
    public GameObject thunderstormMapPolygon;

    public Thunderstorm thunderstorm;
    /// <summary>
    /// Rolled per category. When true, rainAmount is forced to 1, and the rain wall is always
    /// activated in updateTornadoSettings.
    /// </summary>
    public bool emitHail;
    /// <summary>
    /// Peak storm strength. currentThunderstormAmount is this times completionPercent, and the
    /// thunderstorm polygon shows once that product reaches strongThunderstormWarningValue.
    /// </summary>
    public float thunderstormAmount;
    private float strongThunderstormWarningValue = 0.7f;
    [HideInInspector]
    public float currentThunderstormAmount;
    /// <summary>
    /// Peak rain. Emission is 20 × (rainAmount × completion)². For example, 0.8 at completion 0.5
    /// gives 0.4, and 20 × 0.16 = 3.2 particles per second.
    /// </summary>
    public float rainAmount;
    [HideInInspector]
    public float currentRainAmount;
    /// <summary>
    /// Layer 1 raises the rolled rain minimum from 0.3 to 0.6. The value is also sent to other
    /// clients and copied into TornadoRadar.
    /// </summary>
    public int surroundTornadoLayerIndex;
    public bool radarWindDirectionInside = true;
    /// <summary>
    /// Base hail chance, divided by 6 for EF0 down to 1 for EF5: about 8.3% up to 50%. A non-REAL
    /// tornado must also pass a second roll below 0.5/6.
    /// </summary>
    private float hailProbability = 0.5f;


    /// <summary>
    /// Column local z at or below which a REAL column counts as reaching the ground.
    /// </summary>
    public float groundHeight = 9f;
    [HideInInspector]
    public float columnTouchingGroundPercent;
    /// <summary>
    /// Volumes come from setTornadoVolume. maxDistance is the value captured in Start scaled by
    /// columnAudioVolume, so stronger categories carry farther.
    /// </summary>
    public AudioSource columnAudio;
    public AudioSource groundAudio;
    public float maxHailDistance = 700;
    public float minHailDistance = 200;
    private float columnAudioInitialMaxDistance;
    private float groundAudioInitialMaxDistance;
    /// <summary>
    /// For REAL tornadoes it is detached, zeroed and moved under the object named "Ground Material
    /// Manager" so marks stay in world space. For other types it is destroyed.
    /// </summary>
    public EVP.TireMarksRenderer groundMarksRenderer;
    /// <summary>
    /// Index returned by the last AddMark call and passed back into the next one; -1 before any
    /// mark has been drawn.
    /// </summary>
    private int lastMarksIndex = -1;
    [HideInInspector]
    public float deleteTime = 180;
    [Tooltip("In seconds")]
    public float minStartTime = 10;
    [Tooltip("In seconds")]
    public float maxStartTime = 180;
    [Tooltip("In seconds")]
    public float minDurationTime = 180;
    [Tooltip("In seconds")]
    public float maxDurationTime = 600;

    /// <summary>
    /// Random threshold in [0, 1]. The tornado warning is sent and the map polygon shown once
    /// columnTouchingGroundPercent reaches it.
    /// </summary>
    private float tornadoWarningColumnPercent;
    /// <summary>
    /// Makes notifyNewEnabledTornado fire at most once per tornado.
    /// </summary>
    private bool tornadoWarningSent = false;

    /// <summary>
    /// Owner-side delay. Once timer passes it in GROWING, changeEnableTornado is broadcast.
    /// </summary>
    public float startTime;
    public float fullFormationTime;
    public float durationTime;
    /// <summary>
    /// Seconds in the current state. It resets to 0 on enable and disable, and the owner streams it
    /// to other clients in OnPhotonSerializeView.
    /// </summary>
    public float timer;

    /// <summary>
    /// Storm formation in [0, 1], written by updateTornadoFormation. It scales cloud height, rain
    /// and thunderstorm amount.
    /// </summary>
    public float completionPercent;


    [Tooltip("Object to track in the scene (optional)")]
    public List<GameObject> cameraTargets = new List<GameObject>();
    public GameObject topCameraTarget, centerCameraTarget, bottomCameraTarget;

    // references
    public GameObject tornadoColumn;
    /// <summary>
    /// Holds the force objects. It is hidden until the column is enabled, and its local z is
    /// lowered with the column as it comes down.
    /// </summary>
    public GameObject physicsRoot;
    public GameObject cloudAnvil, cloudUp, cloudMiddle, cloudBase, cloudRotating;
    public ParticleSystem groundCloud, groundRotatingCloud, groundDebris, tornadoDebris, rainWall;
    public GameObject mapMarker;

    /// <summary>
    /// Final height of the rotating cloud. updateTornadoSettings also copies it into
    /// columnStartYPosition, so the column starts at the cloud. It is rolled between 240 and 500.
    /// </summary>
    public float wallCloudHeight = 200;
    /// <summary>
    /// Rotating cloud height at completion 0; the cloud lerps down from here to wallCloudHeight.
    /// </summary>
    private float maxWallCloudHeight = 500;
    private float minWallCloudHeight = 240;
    private float maxRainWallEmissionRate = 20;
    /// <summary>
    /// Range for columnFormationSpeed, in local units per second that the column moves up or down.
    /// </summary>
    public float minColumnFormationSpeed = 2;
    public float maxColumnFormationSpeed = 6;

    /// <summary>
    /// Makes the DISABLED shutdown block in Update run once per disable. changeEnableTornado clears
    /// it.
    /// </summary>
    private bool tornadoDisabled;

    /// <summary>
    /// Latest streamed transform values. A zero position together with an identity rotation means
    /// nothing has arrived yet, so non-owners skip interpolation until then.
    /// </summary>
    private Vector3 networkTransformPosition = Vector3.zero;
    private Quaternion networkTransformRotation = Quaternion.identity;
    private Vector3 networkTornadoColumnTransformPosition = Vector3.zero;
    private Vector3 networkTornadoPhysicsTransformPosition = Vector3.zero;

    /// <summary>
    /// A category-change roll happens every 180 seconds while touching the ground, and an accepted
    /// change blends over 10 seconds.
    /// </summary>
    private float changeCategoryTime = 180;
    private float changeCategoryDuration = 10;
    [HideInInspector]
    public int categoryModifier = -2;
    /// <summary>
    /// Column particle size when fully grounded. The "to" row in updateTornadoSettings overwrites
    /// it directly, not through a local variable.
    /// </summary>
    private float columnStartSize = 10;
    /// <summary>
    /// Column height at which formation starts and to which it returns. updateTornadoSettings
    /// replaces it with wallCloudHeight.
    /// </summary>
    public float columnStartYPosition = 150;
    private float columnColorModifier = 0.2f;
    /// <summary>
    /// Set every frame from the quality level: 100 for level 0, rising by 100 per level to 500 for
    /// level 4 and above.
    /// </summary>
    public int maxPhysicObjetcs = 10;
    [HideInInspector]
    public float columnFormationSpeed = 3;
    /// <summary>
    /// Side length, in detail cells, of the grass patch edited under the column. It comes from the
    /// category row and gets ±20% jitter per pass.
    /// </summary>
    private int terrainGrassSize = 10;

    // temp vars
    private GameController gameController;
    /// <summary>
    /// Particle module handles cached in Awake; assigning their properties changes the particle
    /// systems directly.
    /// </summary>
    private ParticleSystem.MainModule columnParticleModule;
    private ParticleSystem.VelocityOverLifetimeModule columnParticleVelocityModule;
    private ParticleSystem.SizeOverLifetimeModule columnParticleSizeModule;
    private ParticleSystem.MainModule groundCloudParticleModule;
    private ParticleSystem.MainModule groundRotatingCloudParticleModule;
    private ParticleSystem.ShapeModule groundRotatingCloudShapeModule;
    private ParticleSystem.MainModule groundDebrisParticleModule;
    private ParticleSystem.MainModule tornadoDebrisParticleModule;
    private ParticleSystem.EmissionModule tornadoDebrisEmissionModule;
    private ParticleSystem.ShapeModule tornadoDebrisShapeModule;
    private ParticleSystem.MainModule rainWallParticleModule;
    private ParticleSystem.EmissionModule rainWallEmissionModule;

    /// <summary>
    /// Timer value of the next category roll. It starts at 180 and advances by 180 on each roll.
    /// </summary>
    private float nextChangeCategoryTime;
    /// <summary>
    /// Shared by the category blend and the finishing fade; each resets it to 0 when it starts.
    /// </summary>
    private float changeCategoryTimer;
    [HideInInspector]
    public bool isFinishing, playerDiscoverCategoryChange;
    /// <summary>
    /// Length of the finishing fade. For a controlled tornado it is 1 + 10 × the category index, so
    /// EF3 fades in 31 seconds. Otherwise it is the remaining duration.
    /// </summary>
    private float finishingTime;
    [HideInInspector]
    public float finishingPercent;
    /// <summary>
    /// Category loudness. The actual volume is this times columnTouchingGroundPercent cubed.
    /// </summary>
    private float columnAudioVolume;
    private bool isChangingCategory;
    /// <summary>
    /// Subtracted from the physics root's local z, so weaker categories hold the force objects
    /// lower, at up to 20 for EF0.
    /// </summary>
    private int physicRootOffset;

    /// <summary>
    /// Inward objects pull with negative power at radii r, 1.35r and 2r. Outward objects push at
    /// ten times the force.
    /// </summary>
    public CircularGravityForce.CircularGravity forceInStrong, forceInMedium, forceInWeak;
    public CircularGravityForce.CircularGravity[] forceOutObjects;

    /// <summary>
    /// Particle lifetime once fully grounded, set to 12 + wallCloudHeight × 0.02 by
    /// updateTornadoSettings. For example, a height of 300 gives 18 seconds.
    /// </summary>
    private float columnLifeTime;
    /// <summary>
    /// Lowest local z of a non-REAL column: max(groundHeight + 10, columnStartYPosition ×
    /// 0.25–0.75). Start computes it before updateTornadoSettings copies wallCloudHeight into
    /// columnStartYPosition.
    /// </summary>
    private float fakeTornadoColumnTargetPosition;

    private int _spawnerId = -1;
    /// <summary>
    /// Passed to updateTornadoSpawner when a SURROUND tornado reaches its delete time.
    /// </summary>
    public int spawnerId
    {
        get { return _spawnerId; }
        set { _spawnerId = value; }
    }
    /// <summary>
    /// Set by discover. It shows the map marker while enabled and flags category changes for the
    /// player.
    /// </summary>
    public bool discovered;
    /// <summary>
    /// Ground-mark pressure now being drawn. It rises toward groundMarkPressure while the column is
    /// down and is reset to 0 otherwise.
    /// </summary>
    private float currentGroundMarkPressure = 0;
    private float groundMarkPressure = 1;
    public float controlledTornadoAlpha = 0.1f;
    /// <summary>
    /// Rolled per category (EF0 0.4–0.55, EF5 0.9–1) and sent to other clients; this class only
    /// stores it.
    /// </summary>
    private float tornadoAlpha = 1f;

    /// <summary>
    /// Set by deleteTornado. From then on Update only fades particle emission.
    /// </summary>
    private bool isDeleted = false;

    // clima
    private bool isNight;

    /// <summary>
    /// The tornado whose viewID equals attachedTornadoPhotonId, found by updateParentTornado. It
    /// bounds this tornado's fullFormationTime.
    /// </summary>
    private Tornado parentTornado;
    /// <summary>
    /// Each enable re-arms the one-time touching-ground notification.
    /// </summary>
    void OnEnable()
    {
        firstTake = true;
    }
    /// <summary>
    /// Caches particle modules and hides ground effects and the physics root until the column
    /// reaches the ground. It places the column and the physics root at the start height along
    /// local z, which is the axis the column moves on.
    /// </summary>
    void Awake()
    {
        columnParticleModule = tornadoColumn.GetComponent<ParticleSystem>().main;
        columnParticleVelocityModule = tornadoColumn.GetComponent<ParticleSystem>().velocityOverLifetime;
        columnParticleSizeModule = tornadoColumn.GetComponent<ParticleSystem>().sizeOverLifetime;
        groundCloudParticleModule = groundCloud.main;
        groundRotatingCloudParticleModule = groundRotatingCloud.main;
        groundRotatingCloudShapeModule = groundRotatingCloud.shape;
        groundDebrisParticleModule = groundDebris.main;
        tornadoDebrisParticleModule = tornadoDebris.main;
        tornadoDebrisEmissionModule = tornadoDebris.emission;
        tornadoDebrisShapeModule = tornadoDebris.shape;
        rainWallParticleModule = rainWall.main;
        rainWallEmissionModule = rainWall.emission;

        // Rain starts off; updateRainAmount sets the real rate from completion.
        rainWallEmissionModule.rateOverTime = 0;

        groundCloud.gameObject.SetActive(false);
        groundRotatingCloud.gameObject.SetActive(false);
        groundDebris.gameObject.SetActive(false);
        tornadoDebris.gameObject.SetActive(false);
        physicsRoot.SetActive(false);

        tornadoColumn.transform.localPosition = new Vector3(0, 0, columnStartYPosition);
        physicsRoot.transform.localPosition = new Vector3(physicsRoot.transform.localPosition.x, physicsRoot.transform.localPosition.y, columnStartYPosition);
        // The controller singleton is needed by Start, Update and the coroutine.
        gameController = GameController.Instance;
    }

    void Start()
    {
        // Registers with the controller so lookups like getSpecifiedTornados and getTornados can
        // find this tornado.
        gameController.addTornado(this);
        if (!isControlled)
        {
            // Controlled tornadoes keep their current parent; others are grouped under the
            // controller's tornado parent.
            transform.parent = gameController.tornadoParent;
        }
        // Captured before updateTornadoSettings scales maxDistance, so each scaling starts from
        // the original range.
        columnAudioInitialMaxDistance = columnAudio.maxDistance;
        groundAudioInitialMaxDistance = groundAudio.maxDistance;

        // The first category-change roll comes after 180 seconds.
        nextChangeCategoryTime = changeCategoryTime;
        fakeTornadoColumnTargetPosition = columnStartYPosition * 0.5f;


        // The grass and ground-mark coroutine runs on every client. For non-REAL types it ends on
        // its first pass.
        StartCoroutine(removeTerrainDetails());

        // Starts from the particle system's lifetime; the updateTornadoSettings call at the end of
        // Start overwrites it.
        columnLifeTime = columnParticleModule.startLifetime.constant;
        // Reparented so the map shapes do not inherit the tornado's rotation.
        // updateTornadoWarnings moves them every frame.
        tornadoMapPolygon.transform.parent = gameController.tornadoWarningsParent;
        thunderstormMapPolygon.transform.parent = gameController.tornadoWarningsParent;


        // Non-owners stop local movement, ask the owner for every rolled value and return, so all
        // random rolls below happen only on the owner.
        if (!photonView.isMine)
        {
            GetComponent<NoiseMove>().enabled = false;
            photonView.RPC("retrieveTornadoValues", photonView.owner);
            return;
        }

        if (GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_VERSUS)
        {
            maxStartTime = gameController.gameDuration * 0.5f;
        }

        // Ground marks exist only for REAL tornadoes. They are reparented to a world-space manager
        // at the origin so marks are not dragged with the tornado.
        if (tornadoType == TornadoType.REAL)
        {
            groundMarksRenderer.transform.parent = null;
            groundMarksRenderer.transform.position = Vector3.zero;
            groundMarksRenderer.transform.eulerAngles = Vector3.zero;
            groundMarksRenderer.transform.parent = GameObject.Find("Ground Material Manager").transform;
        }
        else
        {
            Destroy(groundMarksRenderer.gameObject);
        }
        // Looks up the parent before fullFormationTime is derived from it.
        updateParentTornado();

        // A controlled tornado gets fixed light weather, fast formation and no automatic movement
        // or column sway.
        if (isControlled)
        {
            category = TornadoCategory.EF0;
            rainWall.gameObject.SetActive(false);
            wallCloudHeight = Random.Range(minWallCloudHeight, maxWallCloudHeight);
            emitHail = false;
            thunderstormAmount = 0;
            rainAmount = 0.3f;
            columnFormationSpeed = maxColumnFormationSpeed * 2;
            GetComponent<NoiseMove>().enabled = false;
            tornadoColumn.GetComponent<ColumnMove>().enabled = false;

            // Very large values keep the zero checks in Update and updateTornadoValues from
            // treating a controlled tornado's times as unset.
            startTime = 999999;
            fullFormationTime = 0;
            durationTime = 999999;


            gameObject.AddComponent<ForceFixedRotation>();
        }
        else if (randomGeneration)
        {
            columnFormationSpeed = Random.Range(minColumnFormationSpeed, maxColumnFormationSpeed);
            // Roll in [0, 10): below 3 gives EF0 (30%), 3–5.5 EF1 (25%), 5.5–7.5 EF2 (20%),
            // 7.5–8.75 EF3 (12.5%), 8.75–9.7 EF4 (9.5%), and 9.7 or more EF5 (3%).
            float randomCategory = Random.Range(0f, 10f);
            if (randomCategory >= 9.7f)
            {
                category = TornadoCategory.EF5;
            }
            else if (randomCategory >= 8.75f)
            {
                category = TornadoCategory.EF4;
            }
            else if (randomCategory >= 7.5f)
            {
                category = TornadoCategory.EF3;
            }
            else if (randomCategory >= 5.5f)
            {
                category = TornadoCategory.EF2;
            }
            else if (randomCategory >= 3f)
            {
                category = TornadoCategory.EF1;
            }
            else
            {
                category = TornadoCategory.EF0;
            }

            wallCloudHeight = Random.Range(minWallCloudHeight, maxWallCloudHeight);

            if (surroundTornadoLayerIndex == 1)
            {
                rainAmount = Random.Range(0.6f, 0.9f);
            }
            else
            {
                rainAmount = Random.Range(0.3f, 0.9f);
            }

            // Stronger categories get higher hail odds and higher thunderstorm ranges. For
            // example, EF2 rolls hail below 0.125 and thunder in [0.1, 0.7).
            switch (category)
            {
                case TornadoCategory.EF0:
                    emitHail = Random.value < hailProbability / 6;
                    thunderstormAmount = Random.Range(0, 0.6f);
                    break;
                case TornadoCategory.EF1:
                    emitHail = Random.value < hailProbability / 5;
                    thunderstormAmount = Random.Range(0, 0.65f);
                    break;
                case TornadoCategory.EF2:
                    emitHail = Random.value < hailProbability / 4;
                    thunderstormAmount = Random.Range(0.1f, 0.7f);
                    break;
                case TornadoCategory.EF3:
                    emitHail = Random.value < hailProbability / 3;
                    thunderstormAmount = Random.Range(0.1f, 0.8f);
                    break;
                case TornadoCategory.EF4:
                    emitHail = Random.value < hailProbability / 2;
                    thunderstormAmount = Random.Range(0.15f, 0.9f);
                    break;
                case TornadoCategory.EF5:
                    emitHail = Random.value < hailProbability;
                    thunderstormAmount = Random.Range(0.2f, 1);
                    break;
            }

            // Non-REAL tornadoes rarely hail, get 50–100% of the rolled thunder, and start later
            // on average.
            if (tornadoType != TornadoType.REAL)
            {
                emitHail = emitHail && Random.value < hailProbability / 6;
                thunderstormAmount = thunderstormAmount * Random.Range(0.5f, 1f);
                startTime = Random.Range(minStartTime, maxStartTime * 5);
            }
            else
            {
                startTime = Random.Range(minStartTime, maxStartTime);
            }

            durationTime = Random.Range(minDurationTime, maxDurationTime);

            // How far the column must come down before this tornado raises a warning.
            tornadoWarningColumnPercent = Random.Range(0, 1f);
            if (emitHail)
            {
                rainAmount = 1f;
            }
        }

        // A controlled tornado forms instantly. A child forms in 50–100% of its parent's time, and
        // an independent tornado in 75–100% of startTime; startTime 100 gives 75–100 seconds.
        if (isControlled)
        {
            fullFormationTime = 0;

        }
        else if (parentTornado != null)
        {
            fullFormationTime = Random.Range(parentTornado.fullFormationTime * 0.5f, parentTornado.fullFormationTime);
        }
        else
        {
            fullFormationTime = Random.Range(startTime * 0.75f, startTime);
        }

        // Applies cloud, rain and thunder levels for the current timer at once rather than on the
        // first Update.
        updateTornadoFormation();

        tornadoPolygonScale = new Vector3(Random.Range(0.75f, 1), Random.Range(0.75f, 1), 1);
        tornadoPolygonTranslation = new Vector3(Random.Range(-250, 250), 0, Random.Range(-250, 250));
        tornadoPolygonRotation = Random.Range(0, 360);

        thunderstormPolygonScale = new Vector3(Random.Range(0.75f, 1), Random.Range(0.75f, 1), 1);
        thunderstormPolygonTranslation = new Vector3(Random.Range(-250, 250), 0, Random.Range(-250, 250));
        thunderstormPolygonRotation = Random.Range(0, 360);

        // Picks the height where a non-REAL column stops; it never goes below 10 units above
        // groundHeight.
        if (tornadoType != TornadoType.REAL)
        {
            fakeTornadoColumnTargetPosition = Mathf.Max(groundHeight + 10, columnStartYPosition * Random.Range(0.25f, 0.75f));
        }
        newCategory = category;
        sizeConeEnlargeTime = Random.Range(0.75f, 0.9f);


        // The curve direction and a category-specific table of bend, opacity and cone base are
        // rolled once here.
        curveGoingUp = (Random.value < 0.75f);
        switch (category)
        {
            case TornadoCategory.EF0:
                curveMultiplierX = Random.Range(0f, 10f);
                curveMultiplierY = Random.Range(0f, 10f);
                curveMultiplierZ = Random.Range(0f, 10f);
                tornadoAlpha = Random.Range(0.4f, 0.55f);
                sizeConeBase = Random.Range(0.15f, 0.18f);
                break;
            case TornadoCategory.EF1:
                curveMultiplierX = Random.Range(0f, 8f);
                curveMultiplierY = Random.Range(0f, 8f);
                curveMultiplierZ = Random.Range(0f, 8f);
                tornadoAlpha = Random.Range(0.5f, 0.65f);
                sizeConeBase = Random.Range(0.15f, 0.2f);
                break;
            case TornadoCategory.EF2:
                curveMultiplierX = Random.Range(0f, 6f);
                curveMultiplierY = Random.Range(0f, 6f);
                curveMultiplierZ = Random.Range(0f, 6f);
                tornadoAlpha = Random.Range(0.6f, 0.75f);
                sizeConeBase = Random.Range(0.2f, 0.25f);
                break;
            case TornadoCategory.EF3:
                curveMultiplierX = Random.Range(0f, 4f);
                curveMultiplierY = Random.Range(0f, 4f);
                curveMultiplierZ = Random.Range(0f, 4f);
                tornadoAlpha = Random.Range(0.7f, 0.85f);
                sizeConeBase = Random.Range(0.25f, 0.35f);
                break;
            case TornadoCategory.EF4:
                curveMultiplierX = Random.Range(0f, 2f);
                curveMultiplierY = Random.Range(0f, 2f);
                curveMultiplierZ = Random.Range(0f, 2f);
                tornadoAlpha = Random.Range(0.8f, 0.95f);
                sizeConeBase = Random.Range(0.3f, 0.5f);
                break;
            case TornadoCategory.EF5:
                curveMultiplierX = Random.Range(0f, 1f);
                curveMultiplierY = Random.Range(0f, 1f);
                curveMultiplierZ = Random.Range(0f, 1f);
                tornadoAlpha = Random.Range(0.9f, 1f);
                sizeConeBase = Random.Range(0.5f, 0.75f);
                break;
        }
        // Controlled tornadoes ignore the category cone base and use their own range.
        if (isControlled)
        {
            sizeConeBase = Random.Range(0.3f, 0.7f);
        }
        // Applies the full row for the chosen category, and replaces columnStartYPosition and
        // columnLifeTime from wallCloudHeight.
        updateTornadoSettings();
    }

    /// <summary>
    /// Runs on the owner. It answers to all other clients, not just the requester, and the argument
    /// order must match updateTornadoValues parameter by parameter.
    /// </summary>
    [PunRPC]
    private void retrieveTornadoValues()
    {
        photonView.RPC("updateTornadoValues", PhotonTargets.Others, timer, isControlled, tornadoType, state,
                               curveGoingUp, curveMultiplierX, curveMultiplierY, curveMultiplierZ, sizeConeEnlargeTime, sizeConeBase,
                               category, isChangingCategory, categoryModifier, changeCategoryTimer, newCategory,
                               isFinishing, columnFormationSpeed,
                emitHail, thunderstormAmount, rainAmount, tornadoAlpha,
                               startTime, fullFormationTime, durationTime, fakeTornadoColumnTargetPosition,
                                attachedTornadoPhotonId, radarWindDirectionInside,
                                tornadoPolygonTranslation, tornadoPolygonScale, tornadoPolygonRotation,
                                thunderstormPolygonTranslation, thunderstormPolygonScale, thunderstormPolygonRotation,
                                wallCloudHeight, tornadoWarningColumnPercent, surroundTornadoLayerIndex);
    }

    /// <summary>
    /// Copies the owner's rolled state on a non-owner, then rebuilds particles, forces and
    /// formation from it. A reply can arrive more than once, since every request is answered to all
    /// other clients.
    /// </summary>
    [PunRPC]
    private void updateTornadoValues(float timer, bool isControlled, TornadoType tornadoType, TornadoState state,
                               bool curveGoingUp, float curveMultiplierX, float curveMultiplierY, float curveMultiplierZ, float sizeCurveEnlargeTime, float sizeConeBase,
                               TornadoCategory category, bool isChangingCategory, int categoryModifier,
                               float changeCategoryTimer, TornadoCategory newCategory, bool isFinishing, float columnFormationSpeed,
                bool emitHail, float thunderstormAmount, float rainAmount, float tornadoAlpha,
                               float startTime, float fullFormationTime, float durationTime, float fakeTornadoColumnTargetPosition,
                               int attachedTornadoPhotonId, bool radarWindDirectionInside,
                               Vector3 tornadoPolygonTranslation, Vector3 tornadoPolygonScale, float tornadoPolygonRotation,
                                Vector3 thunderstormPolygonTranslation, Vector3 thunderstormPolygonScale, float thunderstormPolygonRotation,
                                float wallCloudHeight, float tornadoWarningColumnPercent, int surroundTornadoLayerIndex)
    {

        this.timer = timer;
        this.isControlled = isControlled;
        this.tornadoType = tornadoType;
        this.state = state;
        this.curveGoingUp = curveGoingUp;
        this.curveMultiplierX = curveMultiplierX;
        this.curveMultiplierY = curveMultiplierY;
        this.curveMultiplierZ = curveMultiplierZ;
        // The parameter named sizeCurveEnlargeTime fills sizeConeEnlargeTime.
        this.sizeConeEnlargeTime = sizeCurveEnlargeTime;
        this.sizeConeBase = sizeConeBase;
        this.category = category;
        this.isChangingCategory = isChangingCategory;
        this.newCategory = newCategory;
        this.categoryModifier = categoryModifier;
        this.changeCategoryTimer = changeCategoryTimer;
        this.isFinishing = isFinishing;
        this.columnFormationSpeed = columnFormationSpeed;

        this.emitHail = emitHail;
        this.thunderstormAmount = thunderstormAmount;
        this.rainAmount = rainAmount;
        this.tornadoAlpha = tornadoAlpha;

        this.startTime = startTime;
        this.fullFormationTime = fullFormationTime;
        this.durationTime = durationTime;

        this.attachedTornadoPhotonId = attachedTornadoPhotonId;

        this.fakeTornadoColumnTargetPosition = fakeTornadoColumnTargetPosition;

        this.radarWindDirectionInside = radarWindDirectionInside;


        this.tornadoPolygonTranslation = tornadoPolygonTranslation;
        this.tornadoPolygonScale = tornadoPolygonScale;
        this.tornadoPolygonRotation = tornadoPolygonRotation;

        this.thunderstormPolygonTranslation = thunderstormPolygonTranslation;
        this.thunderstormPolygonScale = thunderstormPolygonScale;
        this.thunderstormPolygonRotation = thunderstormPolygonRotation;

        this.wallCloudHeight = wallCloudHeight;

        this.tornadoWarningColumnPercent = tornadoWarningColumnPercent;

        this.surroundTornadoLayerIndex = surroundTornadoLayerIndex;
        // Settings run before formation so the column values exist before clouds and rain are set.
        updateTornadoSettings();
        updateTornadoFormation();
        if (isControlled)
        {
            gameObject.AddComponent<ForceFixedRotation>();
        }
        // The renderer may already have been destroyed by an earlier reply, so it is only handled
        // while it still exists.
        if (groundMarksRenderer != null)
        {
            if (tornadoType == TornadoType.REAL)
            {
                groundMarksRenderer.transform.parent = null;
                groundMarksRenderer.transform.position = Vector3.zero;
                groundMarksRenderer.transform.eulerAngles = Vector3.zero;
                groundMarksRenderer.transform.parent = GameObject.Find("Ground Material Manager").transform;
            }
            else
            {
                Destroy(groundMarksRenderer.gameObject);
            }
        }

        // When both times arrive as zero, the values are requested from the owner again.
        if (startTime == 0 && durationTime == 0)
        {
            photonView.RPC("retrieveTornadoValues", photonView.owner);
        }

    }

    /// <summary>
    /// Runs visuals for the current state on every client, then returns early on non-owners. Only
    /// the owner advances timer, state, category and deletion.
    /// </summary>
    void Update()
    {
        if (gameController.currentQuality == 0)
        {
            maxPhysicObjetcs = 100;
        }
        else if (gameController.currentQuality == 1)
        {
            maxPhysicObjetcs = 200;
        }
        else if (gameController.currentQuality == 2)
        {
            maxPhysicObjetcs = 300;
        }
        else if (gameController.currentQuality == 3)
        {
            maxPhysicObjetcs = 400;
        }
        else
        {
            maxPhysicObjetcs = 500;
        }


        updateTornadoFormation();

        // Example: start height 300, ground 9, column at 159 gives 1 − 150/300 = 0.5. A grounded
        // column sits at 0.2, giving 1 − (−8.8/300), which is clamped to 1.
        columnTouchingGroundPercent = Mathf.Min(1, 1 - ((tornadoColumn.transform.localPosition.z - groundHeight) / columnStartYPosition));

        // The warning is sent once, only for uncontrolled enabled tornadoes, when the column
        // passes the random threshold.
        if (!tornadoWarningSent && !isControlled)
        {
            if (state == TornadoState.ENABLED && columnTouchingGroundPercent >= tornadoWarningColumnPercent)
            {
                tornadoWarningSent = true;
                GameController.Instance.notifyNewEnabledTornado(this);
            }
        }
        updateTornadoWarnings();
        // A SURROUND tornado keeps looking for its parent until one with the matching viewID
        // appears.
        if (tornadoType == TornadoType.SURROUND && parentTornado == null)
        {
            updateParentTornado();
        }


        // After deletion, each particle system's emission moves toward zero by Time.deltaTime ×
        // 0.05 of the remaining rate per frame.
        if (isDeleted)
        {
            ParticleSystem[] particles = transform.GetComponentsInChildren<ParticleSystem>();
            foreach (var ps in particles)
            {
                var emission = ps.emission;
                emission.rateOverTime = Mathf.Lerp(emission.rateOverTime.constant, 0, Time.deltaTime * 0.05f);
            }

        }
        else
            switch (state)
            {
                case TornadoState.ENABLED:

                    if (discovered)
                    {
                        mapMarker.SetActive(true);
                    }
                    var tornadoColumnEmission = tornadoColumn.GetComponent<ParticleSystem>().emission;
                    // Restores the column, ground cloud, ground sound and physics after a disable
                    // or on first enable.
                    if (!tornadoColumn.GetActive() || !tornadoColumnEmission.enabled)
                    {
                        tornadoColumnEmission.enabled = true;
                        tornadoColumn.SetActive(true);

                        groundCloud.gameObject.SetActive(true);
                        var groundCloudEmission = groundCloud.emission;
                        groundCloudEmission.enabled = true;
                        groundAudio.enabled = true;

                        physicsRoot.SetActive(true);
                        if (discovered)
                        {
                            discover();
                        }
                    }

                    if (!touchingGround)
                    {
                        // First ground contact: the column is pinned at z 0.2, below groundHeight,
                        // and debris, every child particle emission and the rotating ground cloud
                        // are switched on.
                        if (tornadoColumn.transform.localPosition.z <= groundHeight)
                        {

                            tornadoColumn.transform.localPosition = new Vector3(tornadoColumn.transform.localPosition.x,
                                                                    tornadoColumn.transform.localPosition.y, 0.2f);
                            touchingGround = true;
                            // Only the first contact after OnEnable notifies the controller.
                            if (firstTake)
                            {
                                firstTake = false;
                                gameController.notifyNewTouchingGroundTornado(this);
                            }
                            if (groundDebris != null)
                            {
                                groundDebris.gameObject.SetActive(true);
                            }
                            if (tornadoDebris != null)
                            {
                                tornadoDebris.gameObject.SetActive(true);
                            }
                            for (int i = 0; i < transform.childCount; i++)
                            {
                                GameObject g = transform.GetChild(i).gameObject;
                                if (g.GetComponent<ParticleSystem>() != null)
                                {
                                    var em = g.GetComponent<ParticleSystem>().emission;
                                    em.enabled = true;
                                }
                            }

                            if (groundRotatingCloud != null)
                            {
                                groundRotatingCloud.gameObject.SetActive(true);
                                groundRotatingCloud.GetComponent<TornadoRotatingCloudParticles>().started = true;
                            }

                        }
                    }
                    // While descending, or while lifetime is still below full, the column scales
                    // with p = columnTouchingGroundPercent. With p 0.5, a lifetime of 18 and a
                    // size of 60 give lifetime 9 and size 30, and the floors are 2 and 10.
                    if (!touchingGround || columnParticleModule.startLifetime.constant < columnLifeTime)
                    {
                        columnParticleModule.startLifetime = Mathf.Max(2, columnLifeTime * columnTouchingGroundPercent);

                        columnParticleModule.startSizeXMultiplier = Mathf.Max(10, columnStartSize * columnTouchingGroundPercent);

                        columnParticleModule.startSizeYMultiplier = Mathf.Max(10, columnStartSize * columnTouchingGroundPercent);

                        Color c = groundCloudParticleModule.startColor.color;
                        // The ground cloud's alpha is p², so it stays faint until the column is
                        // close.
                        c.a = columnTouchingGroundPercent * columnTouchingGroundPercent;
                        groundCloudParticleModule.startColor = c;

                        // Sound rises with p³; p 0.5 plays at 12.5% of the category volume.
                        setTornadoVolume(Mathf.Min(1, columnTouchingGroundPercent * columnTouchingGroundPercent * columnTouchingGroundPercent) * columnAudioVolume);
                        // The physics root drops with p². For example, start 300, p 0.5 and offset
                        // 10 give 300 − 75 − 10 = 215.
                        physicsRoot.transform.localPosition = new Vector3(physicsRoot.transform.localPosition.x, physicsRoot.transform.localPosition.y, columnStartYPosition - columnTouchingGroundPercent * columnTouchingGroundPercent * columnStartYPosition - physicRootOffset);
                        // The first two keys scale with p⁸, which keeps the lower column narrow
                        // until it almost touches. At p 0.5, p⁸ is about 0.0039.
                        Keyframe[] ks = new Keyframe[3];
                        ks[0] = new Keyframe(0, sizeConeBase * 0.7f * Mathf.Pow(columnTouchingGroundPercent, 8));
                        ks[0].inTangent = 0;
                        ks[0].outTangent = 0;
                        ks[1] = new Keyframe(0.2f, sizeConeBase * Mathf.Pow(columnTouchingGroundPercent, 8));
                        ks[1].inTangent = 0;
                        ks[1].outTangent = 0;
                        ks[2] = new Keyframe(sizeConeEnlargeTime, 1 * columnTouchingGroundPercent);
                        ks[2].inTangent = 1.5708f * columnTouchingGroundPercent;
                        AnimationCurve curve = new AnimationCurve(ks);
                        columnParticleSizeModule.size = new ParticleSystem.MinMaxCurve(columnParticleSizeModule.sizeMultiplier, curve);
                    }

                    // Finishing blends from newCategory down to EF0 over finishingTime;
                    // finishingPercent is clamped at 1.
                    if (isFinishing)
                    {
                        changeCategoryTimer += Time.deltaTime;
                        finishingPercent = Mathf.Min(1, changeCategoryTimer / finishingTime);
                        updateTornadoSettings(newCategory, TornadoCategory.EF0, finishingPercent);
                        // A controlled tornado disables itself, through its owner, once the fade
                        // completes.
                        if (isControlled)
                        {
                            if (finishingPercent >= 1)
                            {
                                newCategory = category;
                                isFinishing = false;
                                if (photonView != null && photonView.isMine)
                                {
                                    disableTornadoRPC();
                                }
                            }
                        }
                        else
                        {
                            // Other tornadoes take their category from the current column size:
                            // below 10 EF0, below 20 EF1, below 40 EF2, below 60 EF3, below 90
                            // EF4, and 90 or more leaves it unchanged. For example, halfway from
                            // EF4 (90) to EF0 (15) gives 52.5, which is EF3.
                            if (columnParticleModule.startSizeXMultiplier < 10)
                            {
                                category = TornadoCategory.EF0;
                            }
                            else if (columnParticleModule.startSizeXMultiplier < 20)
                            {
                                category = TornadoCategory.EF1;
                            }
                            else if (columnParticleModule.startSizeXMultiplier < 40)
                            {
                                category = TornadoCategory.EF2;
                            }
                            else if (columnParticleModule.startSizeXMultiplier < 60)
                            {
                                category = TornadoCategory.EF3;
                            }
                            else if (columnParticleModule.startSizeXMultiplier < 90)
                            {
                                category = TornadoCategory.EF4;
                            }
                        }
                    }
                    else if (isChangingCategory)
                    {
                        changeCategoryTimer += Time.deltaTime;
                        float percent = Mathf.Min(1, changeCategoryTimer / changeCategoryDuration);
                        updateTornadoSettings(category, newCategory, percent);
                        if (changeCategoryTimer > changeCategoryDuration)
                        {
                            category = newCategory;
                            isChangingCategory = false;
                        }
                    }
                    break;


                // The shutdown runs once per disable. It stops all column and ground emissions and
                // hides physics and the map marker.
                case TornadoState.DISABLED:
                    if (!tornadoDisabled)
                    {
                        tornadoDisabled = true;

                        var emission = tornadoColumn.GetComponent<ParticleSystem>().emission;
                        emission.enabled = false;
                        var emission1 = groundCloud.GetComponent<ParticleSystem>().emission;
                        emission1.enabled = false;
                        var emission2 = groundRotatingCloud.GetComponent<ParticleSystem>().emission;
                        emission2.enabled = false;
                        var emission3 = groundDebris.GetComponent<ParticleSystem>().emission;
                        emission3.enabled = false;
                        tornadoDebrisEmissionModule.enabled = false;

                        physicsRoot.SetActive(false);
                        mapMarker.SetActive(false);
                        touchingGround = false;
                        groundAudio.enabled = false;
                    }
                    // Volume keeps following the column as it rises back up.
                    setTornadoVolume(Mathf.Min(1, columnTouchingGroundPercent * columnTouchingGroundPercent * columnTouchingGroundPercent) * columnAudioVolume);
                    break;
            }

        // Non-owners ease toward the streamed transforms at 5 × deltaTime per frame and skip all
        // timing, because the owner broadcasts state changes by RPC and streams the timer.
        if (photonView != null && !photonView.isMine)
        {

            if (networkTransformPosition != Vector3.zero && networkTransformRotation != Quaternion.identity)
            {
                transform.position = Vector3.Lerp(transform.position, networkTransformPosition, Time.deltaTime * 5);
                transform.rotation = Quaternion.Lerp(transform.rotation, networkTransformRotation, Time.deltaTime * 5);
                tornadoColumn.transform.localPosition = Vector3.Lerp(tornadoColumn.transform.localPosition, networkTornadoColumnTransformPosition, Time.deltaTime * 5);
                physicsRoot.transform.localPosition = Vector3.Lerp(physicsRoot.transform.localPosition, networkTornadoPhysicsTransformPosition, Time.deltaTime * 5);
            }
            return;
        }

        // Uncontrolled tornadoes on the owner always keep NoiseMove running.
        if (!isControlled)
        {
            if (!GetComponent<NoiseMove>().enabled)
            {
                GetComponent<NoiseMove>().enabled = true;
            }

            // A zero start or duration time, or the NONE type, deletes this tornado and every
            // SURROUND tornado attached to it.
            if (startTime == 0 || durationTime == 0 || tornadoType == TornadoType.NONE)
            {
                foreach (var tornado in gameController.getSpecifiedTornados(TornadoType.SURROUND))
                {
                    if (tornado.attachedTornadoPhotonId == GetComponent<PhotonView>().viewID)
                    {
                        tornado.deleteTornado();
                    }
                }
                deleteTornado();
            }

        }

        timer += Time.deltaTime;
        switch (state)
        {
            // The owner broadcasts the enable once the timer passes startTime; controlled
            // tornadoes wait for toggleColumn.
            case TornadoState.GROWING:
                if (!isControlled)
                {
                    if (timer > startTime && photonView != null)
                    {
                        photonView.RPC("changeEnableTornado", PhotonTargets.All);
                    }
                }
                break;


            case TornadoState.ENABLED:

                // The column descends at columnFormationSpeed, down to groundHeight for REAL and
                // to the stop height for others, never below 0. At speed 4, coming down from 300
                // to 9 takes about 73 seconds.
                if ((tornadoType == TornadoType.REAL && tornadoColumn.transform.localPosition.z > groundHeight) || (tornadoType != TornadoType.REAL && tornadoColumn.transform.localPosition.z > fakeTornadoColumnTargetPosition))
                {

                    tornadoColumn.transform.localPosition = new Vector3(tornadoColumn.transform.localPosition.x, tornadoColumn.transform.localPosition.y,
                                                        Mathf.Max(0, tornadoColumn.transform.localPosition.z - Time.deltaTime * columnFormationSpeed));
                }

                if (!isControlled)
                {
                    if (tornadoType != TornadoType.REAL)
                    {
                        // A non-REAL column disables itself and its attached tornadoes as soon as
                        // it reaches its stop height.
                        if (tornadoColumn.transform.localPosition.z <= fakeTornadoColumnTargetPosition)
                        {
                            foreach (var tornado in gameController.getSpecifiedTornados(TornadoType.SURROUND))
                            {
                                if (tornado.attachedTornadoPhotonId == GetComponent<PhotonView>().viewID)
                                {
                                    tornado.disableTornadoRPC();
                                }
                            }
                            disableTornadoRPC();
                        }

                    }
                    else
                    {
                        // A REAL tornado is disabled, along with its attached tornadoes, when the
                        // timer passes durationTime.
                        if (timer > durationTime)
                        {
                            foreach (var tornado in gameController.getSpecifiedTornados(TornadoType.SURROUND))
                            {
                                if (tornado.attachedTornadoPhotonId == GetComponent<PhotonView>().viewID)
                                {
                                    tornado.disableTornadoRPC();
                                }
                            }
                            disableTornadoRPC();
                        }
                        else if (isTouchingGround() && tornadoType == TornadoType.REAL && !isFinishing)
                        {
                            // Finishing starts earlier for stronger categories: EF1 at 95% of
                            // duration, down to EF5 at 60%; EF0 has no case here. For example,
                            // duration 400 at EF3 starts at 320 and fades over the remaining 80
                            // seconds.
                            switch (category)
                            {
                                case TornadoCategory.EF1:
                                    if (timer > durationTime * 0.95f)
                                    {
                                        setFinishingRPC();
                                    }
                                    break;
                                case TornadoCategory.EF2:
                                    if (timer > durationTime * 0.9f)
                                    {
                                        setFinishingRPC();
                                    }
                                    break;
                                case TornadoCategory.EF3:
                                    if (timer > durationTime * 0.8f)
                                    {
                                        setFinishingRPC();
                                    }
                                    break;
                                case TornadoCategory.EF4:
                                    if (timer > durationTime * 0.7f)
                                    {
                                        setFinishingRPC();
                                    }
                                    break;
                                case TornadoCategory.EF5:
                                    if (timer > durationTime * 0.6f)
                                    {
                                        setFinishingRPC();
                                    }
                                    break;
                            }

                            // Every 180 seconds outside single-player missions an integer in −3..4
                            // is rolled. Only ±1, two of eight outcomes (25%), triggers a one-step
                            // change.
                            if (timer > nextChangeCategoryTime && GlobalValues.Instance.gameType != GlobalValues.GameType.SINGLEPLAYER_MISSION)
                            {
                                nextChangeCategoryTime += changeCategoryTime;
                                categoryModifier = Random.Range(-3, 5);

                                if (Mathf.Abs(categoryModifier) == 1)
                                {
                                    changeCategoryRPC(categoryModifier);
                                }
                            }
                        }
                    }
                }
                break;

            case TornadoState.DISABLED:
                // A controlled column returns to its start height at once; others rise at
                // formation speed.
                if (isControlled)
                {
                    tornadoColumn.transform.localPosition = new Vector3(tornadoColumn.transform.localPosition.x, tornadoColumn.transform.localPosition.y, columnStartYPosition);
                }
                else
                {
                    if (tornadoColumn.transform.localPosition.z < columnStartYPosition)
                    {
                        tornadoColumn.transform.localPosition = new Vector3(tornadoColumn.transform.localPosition.x, tornadoColumn.transform.localPosition.y,
                                                        Mathf.Min(columnStartYPosition, tornadoColumn.transform.localPosition.z + Time.deltaTime * columnFormationSpeed));

                    }
                    // Outside missions, deleteTime seconds after disabling, a SURROUND tornado
                    // updates its spawner and deletes itself only if unattached. Any other type
                    // deletes itself and its attached SURROUND tornadoes.
                    if (GlobalValues.Instance.gameType != GlobalValues.GameType.SINGLEPLAYER_MISSION)
                    {
                        if (!isDeleted && timer > deleteTime)
                        {
                            if (tornadoType != TornadoType.SURROUND)
                            {
                                foreach (var tornado in gameController.getSpecifiedTornados(TornadoType.SURROUND))
                                {
                                    if (tornado.attachedTornadoPhotonId == GetComponent<PhotonView>().viewID)
                                    {
                                        tornado.deleteTornado();
                                    }
                                }
                                deleteTornado();
                            }
                            else
                            {
                                gameController.updateTornadoSpawner(spawnerId);
                                if (attachedTornadoPhotonId == -1)
                                {
                                    deleteTornado();
                                }
                            }
                        }
                    }
                }
                break;

        }

    }
    public void changeHeatmapValuesRPC()
    {
        photonView.RPC("changeHeatmapValues", PhotonTargets.All);
    }

    [PunRPC]
    private void changeHeatmapValues()
    {

    }

    /// <summary>
    /// Asks the owner, which answers only the requesting player through updateHeatmapValues.
    /// </summary>
    public void retrieveHeatmapValues()
    {
        photonView.RPC("updateHeatmapValues", photonView.owner, PhotonNetwork.player);
    }

    [PunRPC]
    private void updateHeatmapValues(PhotonPlayer photonPlayer)
    {
        photonView.RPC("changeHeatmapValues", photonPlayer);
    }

    /// <summary>
    /// For SURROUND tornadoes, finds the first registered tornado whose viewID matches
    /// attachedTornadoPhotonId, skipping null entries and entries without a PhotonView.
    /// </summary>
    private void updateParentTornado()
    {
        if (tornadoType != TornadoType.SURROUND)
        {
            return;
        }
        foreach (Tornado t in gameController.getTornados())
        {
            if (t != null)
            {
                if (t.GetComponent<PhotonView>() != null && t.GetComponent<PhotonView>().viewID == attachedTornadoPhotonId)
                {
                    parentTornado = t;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Moves one category in the sign's direction, clamped at EF0 and EF5, and broadcasts only if
    /// it changed, so +1 at EF5 sends nothing. Controlled tornadoes step from newCategory, so
    /// repeated requests build on the pending target.
    /// </summary>
    public void changeCategoryRPC(int newCategoryModifier)
    {
        TornadoCategory newCategory = category;
        if (isControlled)
        {
            newCategory = this.newCategory;
            if (newCategoryModifier < 0 && this.newCategory != TornadoCategory.EF0)
            {
                newCategory = (TornadoCategory)((int)this.newCategory - 1);
            }
            else if (newCategoryModifier > 0 && this.newCategory != TornadoCategory.EF5)
            {
                newCategory = (TornadoCategory)((int)this.newCategory + 1);
            }
            if (newCategory != this.newCategory)
            {
                photonView.RPC("changeCategory", PhotonTargets.All, newCategoryModifier, newCategory);
            }

        }
        else
        {
            if (newCategoryModifier < 0 && category != TornadoCategory.EF0)
            {
                newCategory = (TornadoCategory)((int)category - 1);
            }
            else if (newCategoryModifier > 0 && category != TornadoCategory.EF5)
            {
                newCategory = (TornadoCategory)((int)category + 1);
            }

            if (newCategory != category)
            {
                photonView.RPC("changeCategory", PhotonTargets.All, newCategoryModifier, newCategory);
            }
        }


    }

    /// <summary>
    /// Starts a blend on every client from the current category to newCategory, restarting the
    /// shared timer.
    /// </summary>
    [PunRPC]
    private void changeCategory(int newCategoryModifier, TornadoCategory newCategory)
    {
        isChangingCategory = true;
        this.newCategory = newCategory;
        this.categoryModifier = newCategoryModifier;
        changeCategoryTimer = 0;
        if (discovered)
        {
            playerDiscoverCategoryChange = true;
        }

    }

    /// <summary>
    /// Sets the flag locally before broadcasting so later Update frames on this client do not
    /// request finishing again.
    /// </summary>
    private void setFinishingRPC()
    {
        isFinishing = true;
        photonView.RPC("setFinishing", PhotonTargets.All, category);
    }

    /// <summary>
    /// Starts the finishing fade on every client. Discovered tornadoes not already finishing report
    /// a −1 change to the player.
    /// </summary>
    [PunRPC]
    private void setFinishing(TornadoCategory category)
    {
        if (!isFinishing && discovered)
        {
            this.categoryModifier = -1;
            this.playerDiscoverCategoryChange = true;
        }
        this.category = category;
        this.newCategory = category;
        if (isControlled)
        {
            // For example, EF0 fades in 1 second and EF5 in 51 seconds.
            finishingTime = 1 + 10 * (int)newCategory;
        }
        else
        {
            // Uses the time left before durationTime, so the fade ends as the tornado would be
            // disabled.
            finishingTime = durationTime - timer;
        }
        changeCategoryTimer = 0;
        finishingPercent = 0;
        this.isFinishing = true;
    }

    public void disableTornadoRPC()
    {
        photonView.RPC("changeDisableTornado", PhotonTargets.All);
    }
    /// <summary>
    /// Reapplies the current row, clears the disable guard, restarts the timer and puts the column
    /// back at its start height to descend again.
    /// </summary>
    [PunRPC]
    private void changeEnableTornado()
    {
        updateTornadoSettings();
        tornadoDisabled = false;
        state = TornadoState.ENABLED;
        timer = 0;
        tornadoColumn.transform.localPosition = new Vector3(tornadoColumn.transform.localPosition.x, tornadoColumn.transform.localPosition.y, columnStartYPosition);
    }

    /// <summary>
    /// Switches to DISABLED; the next Update on each client runs the one-time shutdown.
    /// </summary>
    [PunRPC]
    private void changeDisableTornado()
    {
        state = TornadoState.DISABLED;
        cameraTargets = new List<GameObject>();
        timer = 0;
    }

    /// <summary>
    /// The master client removes the object for everyone with PhotonNetwork.Destroy; other clients
    /// destroy only their local copy.
    /// </summary>
    private void deleteTornado()
    {
        isDeleted = true;
        StopAllCoroutines();
        gameController.removeTornado(this);
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Reduced-volume players hear 65%, and the ground loop always plays at 30% of the column. For
    /// example, 0.8 becomes 0.52 and 0.156.
    /// </summary>
    private void setTornadoVolume(float volume)
    {
        float reducedVolume = volume;
        if (GameController.Instance.getLocalPlayer() != null && GameController.Instance.getLocalPlayer().isReducedVolume())
        {
            reducedVolume = reducedVolume * 0.65f;
        }
        columnAudio.volume = reducedVolume;
        groundAudio.volume = reducedVolume * 0.3f;
    }

    /// <summary>
    /// Ignored while finishing. An enabled tornado starts its finish; otherwise it is enabled on
    /// all clients.
    /// </summary>
    public void toggleColumn()
    {
        if (!isFinishing)
        {
            if (state == TornadoState.ENABLED)
            {
                setFinishingRPC();
            }
            else
            {
                photonView.RPC("changeEnableTornado", PhotonTargets.All);
            }
        }
    }

    /// <summary>
    /// Only the owner broadcasts strikes, so every client computes the same strike.
    /// </summary>
    public void lightningStrikeRPC(Vector2 horizontalPosition, float verticalPosition)
    {
        if (photonView.isMine)
        {
            photonView.RPC("lightningStrike", PhotonTargets.All, horizontalPosition, verticalPosition);
        }
    }

    [PunRPC]
    private void lightningStrike(Vector2 horizontalPosition, float verticalPosition)
    {
        thunderstorm.calculateLightningStrike(horizontalPosition, verticalPosition, true);
    }

    /// <summary>
    /// The player's team has seen this tornado: from now on it shows on the map while it is
    /// enabled, and the player is told when its category changes.
    /// </summary>
    public void discover()
    {
        discovered = true;
        if (state == TornadoState.ENABLED)
        {
            mapMarker.SetActive(true);
        }
    }

    /// <summary>
    /// The tornado polygon is shown only while enabled and past the warning threshold; the storm
    /// polygon shows at thunderstorm amount 0.7 or more.
    /// </summary>
    public void updateTornadoWarnings()
    {
        if (state == TornadoState.ENABLED)
        {

            if (columnTouchingGroundPercent >= tornadoWarningColumnPercent)
            {
                tornadoMapPolygon.SetActive(true);
            }
            else
            {
                tornadoMapPolygon.SetActive(false);

            }
        }
        else
        {
            tornadoMapPolygon.SetActive(false);
        }
        if (currentThunderstormAmount >= strongThunderstormWarningValue)
        {
            thunderstormMapPolygon.SetActive(true);
        }
        else
        {
            thunderstormMapPolygon.SetActive(false);
        }

        tornadoMapPolygon.transform.position = new Vector3(transform.position.x, tornadoMapPolygon.transform.position.y, transform.position.z);
        thunderstormMapPolygon.transform.position = new Vector3(transform.position.x, thunderstormMapPolygon.transform.position.y, transform.position.z);
    }

    /// <summary>
    /// GROWING ramps from 0 to 1 over fullFormationTime (always 1 in missions), ENABLED holds 1,
    /// and DISABLED fades, so timer 45 with deleteTime 180 gives 0.75.
    /// </summary>
    private void updateTornadoFormation()
    {
        switch (state)
        {
            case TornadoState.GROWING:
                if (GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION)
                {
                    completionPercent = 1;
                }
                else
                {
                    completionPercent = Mathf.Min(1, timer / fullFormationTime);
                }

                break;
            case TornadoState.ENABLED:
                completionPercent = 1;
                break;
            case TornadoState.DISABLED:
                completionPercent = Mathf.Max(0, 1 - timer / deleteTime);
                break;
        }
        updateClouds(completionPercent);
        updateThunderstormAmount(completionPercent);
        updateRainAmount(completionPercent);
    }

    /// <summary>
    /// SURROUND tornadoes show only the upper cloud; others show the anvil and the rotating cloud.
    /// </summary>
    private void updateClouds(float formationPercent)
    {
        if (tornadoType == TornadoType.SURROUND)
        {
            cloudRotating.SetActive(false);
            cloudAnvil.SetActive(false);
            cloudUp.SetActive(true);
        }
        else
        {
            cloudAnvil.SetActive(true);
            cloudUp.SetActive(false);
            cloudRotating.SetActive(true);
        }

        // A controlled tornado has fullFormationTime 0, so timer 0 gives 0/0, which is NaN. In
        // that case the height update is skipped.
        if (float.IsNaN(formationPercent))
        {
            return;
        }

        // update cloud rotating height
        cloudRotating.transform.localPosition = new Vector3(cloudRotating.transform.localPosition.x, cloudRotating.transform.localPosition.y,
            Mathf.Lerp(maxWallCloudHeight, wallCloudHeight, formationPercent));
    }

    private void updateThunderstormAmount(float formationPercent)
    {
        currentThunderstormAmount = thunderstormAmount * formationPercent;
    }

    private void updateRainAmount(float formationPercent)
    {
        currentRainAmount = rainAmount * formationPercent;
        rainWallEmissionModule.rateOverTime = maxRainWallEmissionRate * currentRainAmount * currentRainAmount;
    }

    /// <summary>
    /// Applies the current category's row in full.
    /// </summary>
    public void updateTornadoSettings()
    {
        updateTornadoSettings(TornadoCategory.EF0, category, 1.0f);
    }

    /// <summary>
    /// Loads a "from" row and a "to" row of tuning values. Below LerpValue 1 it blends them; at 1
    /// it applies the "to" row alone. The force object offset and columnStartSize always come
    /// straight from the "to" row.
    /// </summary>
    public void updateTornadoSettings(TornadoCategory fromCategory, TornadoCategory tornadoCategory, float LerpValue)
    {
        // The category and type suffixes follow the object's first name on every full settings
        // update.
        if (LerpValue == 1 && !isControlled)
        {
            if (baseName == null)
            {
                baseName = gameObject.name;
            }
            gameObject.name = baseName + "_" + tornadoCategory.ToString();
            if (tornadoType == TornadoType.FAKE)
            {
                gameObject.name = gameObject.name + "_Fake";
            }
            else if (tornadoType == TornadoType.SURROUND)
            {
                gameObject.name = gameObject.name + "_Surround";
            }
        }
        // The column's start height follows the cloud height, and its lifetime grows 0.02 seconds
        // per unit of height.
        columnStartYPosition = wallCloudHeight;
        columnLifeTime = 12 + wallCloudHeight * 0.02f;
        float sFromCategoryForce = 0;
        float sFromColumnStartRadius = 0;
        float sFromColumnStartSize = 0;
        float sFromGroundCloudLifeTime = 0;
        float sFromGroundCloudStartSize = 0;
        float sFromGroundRotatingCloudLifeTime = 0;
        float sFromGroundRotatingCloudStartSizeX = 0;
        float sFromGroundRotatingCloudStartSizeY = 0;
        float sFromGroundRotatingCloudStartRadius = 0;
        float sFromGroundDebrisLifeTime = 0;
        float sFromTornadoDebrisRate = 0;
        float sFromColumnAudioVolume = 0;
        float sFromColumnRadius = 0;
        float sFromGrassSize = 0;
        float sFromGroundMarkPressure = 0;
        float sFromPhysicRootOffset = 0;
        switch (fromCategory)
        {
            case TornadoCategory.EF0:
                sFromCategoryForce = 400;
                sFromColumnStartRadius = 30;
                sFromColumnStartSize = 15;
                sFromGroundCloudLifeTime = 3;
                sFromGroundCloudStartSize = 60;
                sFromGroundRotatingCloudLifeTime = 1.5f;
                sFromGroundRotatingCloudStartSizeX = 70;
                sFromGroundRotatingCloudStartSizeY = 50;
                sFromGroundRotatingCloudStartRadius = 40;
                sFromGroundDebrisLifeTime = 1;
                sFromTornadoDebrisRate = 0.5f;
                sFromColumnAudioVolume = 0.6f;
                sFromColumnRadius = 50;
                sFromGrassSize = 5;
                sFromGroundMarkPressure = 0.4f;
                sFromPhysicRootOffset = 20;
                break;
            case TornadoCategory.EF1:
                sFromCategoryForce = 600;
                sFromColumnStartRadius = 35;
                sFromColumnStartSize = 20;
                sFromGroundCloudLifeTime = 3;
                sFromGroundCloudStartSize = 75;
                sFromGroundRotatingCloudLifeTime = 2;
                sFromGroundRotatingCloudStartSizeX = 80;
                sFromGroundRotatingCloudStartSizeY = 50;
                sFromGroundRotatingCloudStartRadius = 45;
                sFromGroundDebrisLifeTime = 2;
                sFromTornadoDebrisRate = 1;
                sFromColumnAudioVolume = 0.65f;
                sFromColumnRadius = 60;
                sFromGrassSize = 6;
                sFromGroundMarkPressure = 0.5f;
                sFromPhysicRootOffset = 15;
                break;
            case TornadoCategory.EF2:
                sFromCategoryForce = 1200;
                sFromColumnStartRadius = 40;
                sFromColumnStartSize = 40;
                sFromGroundCloudLifeTime = 4;
                sFromGroundCloudStartSize = 100;
                sFromGroundRotatingCloudLifeTime = 2.5f;
                sFromGroundRotatingCloudStartSizeX = 95;
                sFromGroundRotatingCloudStartSizeY = 50;
                sFromGroundRotatingCloudStartRadius = 50;
                sFromGroundDebrisLifeTime = 4;
                sFromTornadoDebrisRate = 2;
                sFromColumnAudioVolume = 0.7f;
                sFromColumnRadius = 70;
                sFromGrassSize = 8;
                sFromGroundMarkPressure = 0.6f;
                sFromPhysicRootOffset = 10;
                break;
            case TornadoCategory.EF3:
                sFromCategoryForce = 1600;
                sFromColumnStartRadius = 45;
                sFromColumnStartSize = 60;
                sFromGroundCloudLifeTime = 4;
                sFromGroundCloudStartSize = 150;
                sFromGroundRotatingCloudLifeTime = 3.5f;
                sFromGroundRotatingCloudStartSizeX = 105;
                sFromGroundRotatingCloudStartSizeY = 50;
                sFromGroundRotatingCloudStartRadius = 75;
                sFromGroundDebrisLifeTime = 6;
                sFromTornadoDebrisRate = 4;
                sFromColumnAudioVolume = 0.8f;
                sFromColumnRadius = 80;
                sFromGrassSize = 10;
                sFromGroundMarkPressure = 0.7f;
                sFromPhysicRootOffset = 5;
                break;
            case TornadoCategory.EF4:
                sFromCategoryForce = 2400;
                sFromColumnStartRadius = 60;
                sFromColumnStartSize = 90;
                sFromGroundCloudLifeTime = 5;
                sFromGroundCloudStartSize = 300;
                sFromGroundRotatingCloudLifeTime = 5;
                sFromGroundRotatingCloudStartSizeX = 140;
                sFromGroundRotatingCloudStartSizeY = 60;
                sFromGroundRotatingCloudStartRadius = 110;
                sFromGroundDebrisLifeTime = 8;
                sFromTornadoDebrisRate = 6;
                sFromColumnAudioVolume = 0.9f;
                sFromColumnRadius = 120;
                sFromGrassSize = 15;
                sFromGroundMarkPressure = 0.8f;
                sFromPhysicRootOffset = 0;
                break;
            case TornadoCategory.EF5:
                sFromCategoryForce = maxCategoryForce;
                sFromColumnStartRadius = 120;
                sFromColumnStartSize = 125;
                sFromGroundCloudLifeTime = 6;
                sFromGroundCloudStartSize = 400;
                sFromGroundRotatingCloudLifeTime = 6;
                sFromGroundRotatingCloudStartSizeX = 200;
                sFromGroundRotatingCloudStartSizeY = 100;
                sFromGroundRotatingCloudStartRadius = 200;
                sFromGroundDebrisLifeTime = 10;
                sFromTornadoDebrisRate = 8;
                sFromColumnAudioVolume = 1;
                sFromColumnRadius = 150;
                sFromGrassSize = 40;
                sFromGroundMarkPressure = 1;
                sFromPhysicRootOffset = 0;
                break;
        }

        float sToCategoryForce = 0;
        float sToColumnStartRadius = 0;
        float sToColumnStartSize = 0;
        float sToGroundCloudLifeTime = 0;
        float sToGroundCloudStartSize = 0;
        float sToGroundRotatingCloudLifeTime = 0;
        float sToGroundRotatingCloudStartSizeX = 0;
        float sToGroundRotatingCloudStartSizeY = 0;
        float sToGroundRotatingCloudStartRadius = 0;
        float sToGroundDebrisLifeTime = 0;
        float sToTornadoDebrisRate = 0;
        float sToColumnAudioVolume = 0;
        float sToColumnRadius = 0;
        float sToGrassSize = 0;
        float sToGroundMarkPressure = 0;
        float sToPhysicRootOffset = 0;
        float sToForceObjectsOffset = 0;
        switch (tornadoCategory)
        {
            case TornadoCategory.EF0:
                sToCategoryForce = 400;
                sToColumnStartRadius = 30;
                columnStartSize = 15;
                sToGroundCloudLifeTime = 3;
                sToGroundCloudStartSize = 60;
                sToGroundRotatingCloudLifeTime = 1.5f;
                sToGroundRotatingCloudStartSizeX = 70;
                sToGroundRotatingCloudStartSizeY = 50;
                sToGroundRotatingCloudStartRadius = 40;
                sToGroundDebrisLifeTime = 1;
                sToTornadoDebrisRate = 0.5f;
                sToColumnAudioVolume = 0.6f;
                sToColumnRadius = 50;
                sToGrassSize = 5;
                sToGroundMarkPressure = 0.4f;
                sToPhysicRootOffset = 20;
                sToForceObjectsOffset = 15;
                // Debris emission is switched off only when EF0 or EF1 is applied in full.
                if (LerpValue == 1)
                {
                    tornadoDebrisEmissionModule.enabled = false;
                }
                break;
            case TornadoCategory.EF1:
                sToCategoryForce = 600;
                sToColumnStartRadius = 35;
                columnStartSize = 20;
                sToGroundCloudLifeTime = 3;
                sToGroundCloudStartSize = 75;
                sToGroundRotatingCloudLifeTime = 2;
                sToGroundRotatingCloudStartSizeX = 80;
                sToGroundRotatingCloudStartSizeY = 50;
                sToGroundRotatingCloudStartRadius = 45;
                sToGroundDebrisLifeTime = 2;
                sToTornadoDebrisRate = 1;
                sToColumnAudioVolume = 0.65f;
                sToColumnRadius = 60;
                sToGrassSize = 6;
                sToGroundMarkPressure = 0.5f;
                sToPhysicRootOffset = 15;
                sToForceObjectsOffset = 20;
                if (LerpValue == 1)
                {
                    tornadoDebrisEmissionModule.enabled = false;
                }
                break;
            case TornadoCategory.EF2:
                sToCategoryForce = 1200;
                sToColumnStartRadius = 40;
                columnStartSize = 40;
                sToGroundCloudLifeTime = 4;
                sToGroundCloudStartSize = 100;
                sToGroundRotatingCloudLifeTime = 2.5f;
                sToGroundRotatingCloudStartSizeX = 95;
                sToGroundRotatingCloudStartSizeY = 50;
                sToGroundRotatingCloudStartRadius = 50;
                sToGroundDebrisLifeTime = 4;
                sToTornadoDebrisRate = 2;
                sToColumnAudioVolume = 0.7f;
                sToColumnRadius = 70;
                sToGrassSize = 8;
                sToGroundMarkPressure = 0.6f;
                sToPhysicRootOffset = 10;
                sToForceObjectsOffset = 25;
                break;
            case TornadoCategory.EF3:
                sToCategoryForce = 1600;
                sToColumnStartRadius = 45;
                columnStartSize = 60;
                sToGroundCloudLifeTime = 4;
                sToGroundCloudStartSize = 150;
                sToGroundRotatingCloudLifeTime = 3.5f;
                sToGroundRotatingCloudStartSizeX = 105;
                sToGroundRotatingCloudStartSizeY = 50;
                sToGroundRotatingCloudStartRadius = 75;
                sToGroundDebrisLifeTime = 6;
                sToTornadoDebrisRate = 4;
                sToColumnAudioVolume = 0.8f;
                sToColumnRadius = 80;
                sToGrassSize = 10;
                sToGroundMarkPressure = 0.7f;
                sToPhysicRootOffset = 5;
                sToForceObjectsOffset = 30;
                break;
            case TornadoCategory.EF4:
                sToCategoryForce = 2400;
                sToColumnStartRadius = 60;
                columnStartSize = 90;
                sToGroundCloudLifeTime = 5;
                sToGroundCloudStartSize = 300;
                sToGroundRotatingCloudLifeTime = 5;
                sToGroundRotatingCloudStartSizeX = 140;
                sToGroundRotatingCloudStartSizeY = 60;
                sToGroundRotatingCloudStartRadius = 110;
                sToGroundDebrisLifeTime = 8;
                sToTornadoDebrisRate = 6;
                sToColumnAudioVolume = 0.9f;
                sToColumnRadius = 120;
                sToGrassSize = 15;
                sToGroundMarkPressure = 0.8f;
                sToPhysicRootOffset = 0;
                sToForceObjectsOffset = 40;
                break;
            case TornadoCategory.EF5:
                sToCategoryForce = maxCategoryForce;
                sToColumnStartRadius = 120;
                columnStartSize = 125;
                sToGroundCloudLifeTime = 6;
                sToGroundCloudStartSize = 400;
                sToGroundRotatingCloudLifeTime = 6;
                sToGroundRotatingCloudStartSizeX = 200;
                sToGroundRotatingCloudStartSizeY = 100;
                sToGroundRotatingCloudStartRadius = 200;
                sToGroundDebrisLifeTime = 10;
                sToTornadoDebrisRate = 8;
                sToColumnAudioVolume = 1;
                sToColumnRadius = 150;
                sToGrassSize = 40;
                sToGroundMarkPressure = 1;
                sToPhysicRootOffset = 0;
                sToForceObjectsOffset = 50;
                break;
        }

        // Base radius r for the force objects and their colliders.
        float forceRadius;
        if (LerpValue < 1)
        {

            tornadoCategoryForce = Mathf.Lerp(sFromCategoryForce, sToCategoryForce, LerpValue);

            forceRadius = Mathf.Lerp(sFromColumnStartRadius, sToColumnStartRadius, LerpValue);

            columnParticleModule.startSizeXMultiplier = Mathf.Lerp(sFromColumnStartSize, columnStartSize, LerpValue);
            columnParticleModule.startSizeYMultiplier = Mathf.Lerp(sFromColumnStartSize, columnStartSize, LerpValue);

            groundCloudParticleModule.startLifetime = Mathf.Lerp(sFromGroundCloudLifeTime, sToGroundCloudLifeTime, LerpValue);
            groundCloudParticleModule.startSize = Mathf.Lerp(sFromGroundCloudStartSize, sToGroundCloudStartSize, LerpValue);

            groundRotatingCloudParticleModule.startLifetime = Mathf.Lerp(sFromGroundRotatingCloudLifeTime, sToGroundRotatingCloudLifeTime, LerpValue);
            groundRotatingCloudParticleModule.startSizeXMultiplier = Mathf.Lerp(sFromGroundRotatingCloudStartSizeX, sToGroundRotatingCloudStartSizeX, LerpValue);
            groundRotatingCloudParticleModule.startSizeYMultiplier = Mathf.Lerp(sFromGroundRotatingCloudStartSizeY, sToGroundRotatingCloudStartSizeY, LerpValue);
            groundRotatingCloudShapeModule.radius = Mathf.Lerp(sFromGroundRotatingCloudStartRadius, sToGroundRotatingCloudStartRadius, LerpValue);

            groundDebrisParticleModule.startLifetime = Mathf.Lerp(sFromGroundDebrisLifeTime, sToGroundDebrisLifeTime, LerpValue);
            tornadoDebrisEmissionModule.rateOverTime = Mathf.Lerp(sFromTornadoDebrisRate, sToTornadoDebrisRate, LerpValue);

            columnAudioVolume = Mathf.Lerp(sFromColumnAudioVolume, sToColumnAudioVolume, LerpValue);

            tornadoColumn.GetComponent<CapsuleCollider>().radius = Mathf.Lerp(sFromColumnRadius, sToColumnRadius, LerpValue);
            terrainGrassSize = (int)Mathf.Lerp(sFromGrassSize, sToGrassSize, LerpValue);

            groundMarkPressure = Mathf.Lerp(sFromGroundMarkPressure, sToGroundMarkPressure, LerpValue);
            physicRootOffset = (int)Mathf.Lerp(sFromPhysicRootOffset, sToPhysicRootOffset, LerpValue);
        }
        else
        {
            tornadoCategoryForce = sToCategoryForce;

            forceRadius = sToColumnStartRadius;

            columnParticleModule.startSizeXMultiplier = columnStartSize;
            columnParticleModule.startSizeYMultiplier = columnStartSize;

            groundCloudParticleModule.startLifetime = sToGroundCloudLifeTime;
            groundCloudParticleModule.startSize = sToGroundCloudStartSize;

            groundRotatingCloudParticleModule.startLifetime = sToGroundRotatingCloudLifeTime;
            groundRotatingCloudParticleModule.startSizeXMultiplier = sToGroundRotatingCloudStartSizeX;
            groundRotatingCloudParticleModule.startSizeYMultiplier = sToGroundRotatingCloudStartSizeY;
            groundRotatingCloudShapeModule.radius = sToGroundRotatingCloudStartRadius;

            groundDebrisParticleModule.startLifetime = sToGroundDebrisLifeTime;
            tornadoDebrisEmissionModule.rateOverTime = sToTornadoDebrisRate;

            columnAudioVolume = sToColumnAudioVolume;

            tornadoColumn.GetComponent<CapsuleCollider>().radius = sToColumnRadius;
            terrainGrassSize = (int)sToGrassSize;

            groundMarkPressure = sToGroundMarkPressure;
            physicRootOffset = (int)sToPhysicRootOffset;
        }

        // For example, an initial range of 500 at EF2 (0.7) becomes 350.
        columnAudio.maxDistance = columnAudioInitialMaxDistance * columnAudioVolume;
        groundAudio.maxDistance = groundAudioInitialMaxDistance * columnAudioVolume;

        // EF2 gives −1200, about −923 and −600. The sizes are r, 1.35r and 2r, with sphere
        // colliders at 75% of each size.
        forceInStrong.ForcePower = -tornadoCategoryForce;
        forceInMedium.ForcePower = -(tornadoCategoryForce / 1.3f);
        forceInWeak.ForcePower = -(tornadoCategoryForce / 2);

        forceInStrong.Size = forceRadius;
        forceInStrong.GetComponent<SphereCollider>().radius = forceInStrong.Size * 0.75f;
        forceInStrong.transform.localPosition = new Vector3(sToForceObjectsOffset, forceInStrong.transform.localPosition.y, forceInStrong.transform.localPosition.z);

        forceInMedium.Size = forceRadius * 1.35f;
        forceInMedium.GetComponent<SphereCollider>().radius = forceInMedium.Size * 0.75f;
        forceInMedium.transform.localPosition = new Vector3(sToForceObjectsOffset, forceInMedium.transform.localPosition.y, forceInMedium.transform.localPosition.z);

        forceInWeak.Size = forceRadius * 2;
        forceInWeak.GetComponent<SphereCollider>().radius = forceInWeak.Size * 0.75f;
        forceInWeak.transform.localPosition = new Vector3(sToForceObjectsOffset, forceInWeak.transform.localPosition.y, forceInWeak.transform.localPosition.z);

        // Each outward object pushes with ten times the force over half the radius; EF2 gives
        // 12000 over 20.
        foreach (var cg in forceOutObjects)
        {
            cg.ForcePower = tornadoCategoryForce * 10;
            cg.Size = forceRadius * 0.5f;
            cg.transform.localPosition = new Vector3(sToForceObjectsOffset, cg.transform.localPosition.y, cg.transform.localPosition.z);
        }

        // Places the physics root from p⁴. For example, start 300, p 0.5 and offset 10 give 300 −
        // 18.75 − 10 = 271.25.
        physicsRoot.transform.localPosition = new Vector3(physicsRoot.transform.localPosition.x, physicsRoot.transform.localPosition.y, columnStartYPosition - Mathf.Pow(columnTouchingGroundPercent, 4) * columnStartYPosition - physicRootOffset);

        // Column bend comes from the rolled multipliers, doubled.
        columnParticleVelocityModule.xMultiplier = curveMultiplierX * 2f;
        columnParticleVelocityModule.yMultiplier = curveMultiplierY * 2f;
        columnParticleVelocityModule.zMultiplier = curveMultiplierZ * 2f;

        // A column curving down drops the second-to-last key of the X velocity curve, once. This
        // only happens when the curve has at least three keys.
        if (!curveGoingUp && !curveKeyRemoved)
        {
            curveKeyRemoved = true;
            if (columnParticleVelocityModule.x.curve.keys.Length >= 3)
            {
                ParticleSystem.MinMaxCurve m = columnParticleVelocityModule.x;
                m.curve.RemoveKey(Mathf.Max(0, columnParticleVelocityModule.x.curve.keys.Length - 2));
                columnParticleVelocityModule.x = m;
            }
        }

        // The rain wall stays off only for a controlled tornado without hail on its owner, where
        // Start deactivated it.
        if (emitHail || !isControlled || !photonView.isMine)
        {
            rainWall.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The weak inward collider radius is 2r × 0.75 = 1.5r; EF2 (r 40) gives 60.
    /// </summary>
    public float getTornadoColliderRadius()
    {
        return forceInWeak.GetComponent<SphereCollider>().radius;
    }



    /// <summary>
    /// Plain snapshot of a tornado for radar use. A null source leaves default values, and a parent
    /// is copied recursively, so the whole chain of parents is captured.
    /// </summary>
    public class TornadoRadar
    {
        public TornadoState state;
        public TornadoType type;
        public TornadoRadar parentTornado;
        public Vector2 position;
        public int instanceId;
        public int surroundTornadoLayerIndex;
        public float rainAmount;
        public float currentRainAmount;
        public float timer;
        public float startTime;
        public float deleteTime;
        public float tornadoCategoryForce;
        public float maxCategoryForce;
        public float columnTouchingGroundPercent;
        public TornadoRadar(Tornado tornado)
        {
            if (tornado == null)
            {
                return;
            }
            this.state = tornado.state;
            this.type = tornado.tornadoType;
            if (tornado.parentTornado != null)
            {
                this.parentTornado = new TornadoRadar(tornado.parentTornado);
            }
            this.position = new Vector2(tornado.transform.position.x, tornado.transform.position.z);
            this.instanceId = tornado.GetInstanceID();
            this.rainAmount = tornado.rainAmount;
            this.surroundTornadoLayerIndex = tornado.surroundTornadoLayerIndex;
            this.currentRainAmount = tornado.currentRainAmount;
            this.timer = tornado.timer;
            this.startTime = tornado.startTime;
            this.deleteTime = tornado.deleteTime;
            this.tornadoCategoryForce = tornado.tornadoCategoryForce;
            this.maxCategoryForce = tornado.maxCategoryForce;
            this.columnTouchingGroundPercent = tornado.columnTouchingGroundPercent;
        }
    }

    /// <summary>
    /// True from the first ground contact while enabled until the next disable.
    /// </summary>
    public bool isTouchingGround()
    {
        return touchingGround;
    }
    private bool touchingGround;
    private bool firstTake;
    /// <summary>
    /// Walks the list backwards so RemoveAt does not skip the entry after a removed one.
    /// </summary>
    public void updateCameraTargets()
    {
        for (int i = (cameraTargets.Count - 1); i >= 0; i--)
        {
            GameObject target = cameraTargets[i];
            if (target == null || !target.GetComponent<Rigidbody>())
            {
                cameraTargets.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// The owner sends its position to all other clients, which set it directly without
    /// interpolation.
    /// </summary>
    [PunRPC]
    private void retrieveTornadoPosition()
    {
        photonView.RPC("updatePosition", PhotonTargets.Others, transform.position);
    }

    [PunRPC]
    private void updatePosition(Vector3 position)
    {
        transform.position = position;
    }


    /// <summary>
    /// Each pass under a grounded, enabled REAL tornado thins grass in a patch around the column
    /// and adds a ground mark. It ends at once for other types. Passes wait (maxWindSpeed + 1 −
    /// current speed) × 0.5 seconds, so maxWindSpeed 10 at speed 4 gives 3.5 seconds.
    /// </summary>
    private System.Collections.IEnumerator removeTerrainDetails()
    {
        while (true)
        {
            if (tornadoType != TornadoType.REAL)
            { // Do not update grass position for fake tornadoes
                yield break;
            }

            if (tornadoType == TornadoType.REAL && state == TornadoState.ENABLED)
            {
                if (tornadoColumn.transform.localPosition.z <= groundHeight
                    && touchingGround && gameController != null && gameController.terrain != null)
                {
                    // For example, grass size 10 gives a patch of 8 to 11 cells.
                    int terrainGrassTornadoSize = (int)Random.Range(terrainGrassSize * 0.8f, terrainGrassSize * 1.2f);
                    // Grass is edited only when the terrain draws details beyond 50 units.
                    if (gameController.terrain.detailObjectDistance > 50)
                    {
                        int terrainSize = gameController.terrain.terrainData.detailWidth;
                        int terrainHeight = gameController.terrain.terrainData.detailHeight;
                        // The column position is turned into a 0–1 fraction of the terrain size,
                        // then into detail-map cells, using x and z.
                        Vector3 terrainPosition = tornadoColumn.transform.position - gameController.terrain.gameObject.transform.position;
                        Vector3 relativeTerrainPosition = new Vector3(
                            terrainPosition.x / gameController.terrain.terrainData.size.x,
                            terrainPosition.y / gameController.terrain.terrainData.size.y,
                            terrainPosition.z / gameController.terrain.terrainData.size.z);

                        int terrainHalf = terrainGrassTornadoSize / 2;
                        // The patch is kept inside the detail map, so near the terrain's edge it
                        // stops at the edge instead of reaching out of the map.
                        int terrainXPos = Mathf.Clamp((int)(relativeTerrainPosition.x * terrainSize), terrainHalf, terrainSize - terrainGrassTornadoSize + terrainHalf);
                        int terrainYPos = Mathf.Clamp((int)(relativeTerrainPosition.z * terrainHeight), terrainHalf, terrainHeight - terrainGrassTornadoSize + terrainHalf);
                        // One grid per detail layer is read, edited and written back in the same
                        // order.
                        int size = gameController.terrain.terrainData.detailPrototypes.Length;
                        List<int[,]> terrainGrassMaps = new List<int[,]>();
                        for (int i = 0; i < size; i++)
                        {
                            terrainGrassMaps.Add(gameController.terrain.terrainData.GetDetailLayer(terrainXPos - terrainHalf, terrainYPos - terrainHalf, terrainGrassTornadoSize, terrainGrassTornadoSize, i));
                        }
                        for (int z = 0; z < terrainGrassTornadoSize; z++)
                        {
                            for (int x = 0; x < terrainGrassTornadoSize; x++)
                            {
                                // Cells within a Manhattan distance of 0.65 × size from the centre
                                // form a diamond. Size 10 affects distance ≤ 6.5 and clears layers
                                // 1 and up at ≤ 4; beyond that they are capped at 2.
                                int distance = Mathf.Abs(terrainHalf - x) + Mathf.Abs(terrainHalf - z);
                                if (distance <= terrainGrassTornadoSize * 0.65f)
                                {
                                    int biggestGrass = 0;
                                    // Layer 0 is left out of this loop; it gets a sparse fill
                                    // where other layers had grass.
                                    for (int i = 1; i < size; i++)
                                    {
                                        if (terrainGrassMaps[i][x, z] > biggestGrass)
                                        {
                                            biggestGrass = terrainGrassMaps[i][x, z];
                                        }
                                        if (distance <= terrainGrassTornadoSize * 0.4f)
                                        { // remove all
                                            terrainGrassMaps[i][x, z] = 0;
                                        }
                                        else if (terrainGrassMaps[i][x, z] > 2)
                                        {
                                            terrainGrassMaps[i][x, z] = 2;
                                        }
                                    }
                                    // Within 0.3 × size, layer 0 is set to 1; farther out it is
                                    // raised to 1 only where it was empty.
                                    if (biggestGrass != 0)
                                    {
                                        if (distance <= terrainGrassTornadoSize * 0.3f)
                                        {
                                            terrainGrassMaps[0][x, z] = 1;
                                        }
                                        else if (distance <= terrainGrassTornadoSize * 0.5f && terrainGrassMaps[0][x, z] == 0)
                                        {
                                            terrainGrassMaps[0][x, z] = 1;
                                        }
                                        else if (terrainGrassMaps[0][x, z] == 0)
                                        {
                                            terrainGrassMaps[0][x, z] = 1;
                                        }
                                    }
                                }
                            }
                        }
                        for (int i = 0; i < size; i++)
                        {
                            gameController.terrain.terrainData.SetDetailLayer(terrainXPos - terrainHalf, terrainYPos - terrainHalf, i, terrainGrassMaps[i]);
                        }
                    }

                    RaycastHit hit = new RaycastHit();
                    int layerMask = LayerMask.GetMask("Terrain");
                    // The ray runs along the root's negative forward axis, the axis the column
                    // descends along, to find terrain under the debris.
                    if (Physics.Raycast(tornadoDebris.transform.position, -transform.forward, out hit, Mathf.Infinity, layerMask))
                    {
                        if (currentGroundMarkPressure < groundMarkPressure)
                        {
                            currentGroundMarkPressure = Mathf.Min(groundMarkPressure, currentGroundMarkPressure + 0.4f * Time.deltaTime); ;
                        }
                        // Mark width is four times the patch size; the returned index chains the
                        // next mark to this one.
                        lastMarksIndex = groundMarksRenderer.AddMark(tornadoColumn.transform.position, hit.normal, currentGroundMarkPressure, 0.0f, terrainGrassTornadoSize * 4f, lastMarksIndex);
                    }
                }
                else
                {
                    currentGroundMarkPressure = 0;
                }
            }
            else
            {
                currentGroundMarkPressure = 0;
            }

            updateCameraTargets();
            // Faster movement shortens the wait between passes.
            yield return new WaitForSeconds((gameController.maxWindSpeed + 1 - GetComponent<NoiseMove>().currentSpeed) * 0.5f);
        }
    }
    /// <summary>
    /// The owner writes seven values and other clients read them back in the same order and types;
    /// changing one side requires the same change on the other.
    /// </summary>
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(tornadoColumn.transform.localPosition);
            stream.SendNext(physicsRoot.transform.localPosition);
            stream.SendNext(timer);

            stream.SendNext(GetComponent<NoiseMove>().currentSpeed);
            stream.SendNext(GetComponent<NoiseMove>().currentDirection);
        }
        else
        {
            networkTransformPosition = (Vector3)stream.ReceiveNext();
            networkTransformRotation = (Quaternion)stream.ReceiveNext();
            networkTornadoColumnTransformPosition = (Vector3)stream.ReceiveNext();
            networkTornadoPhysicsTransformPosition = (Vector3)stream.ReceiveNext();
            timer = (float)stream.ReceiveNext();

            GetComponent<NoiseMove>().currentSpeed = (float)stream.ReceiveNext();
            GetComponent<NoiseMove>().currentDirection = (Vector2)stream.ReceiveNext();
        }
    }



    /// <summary>
    /// The integer values 0..5 matter: changeCategoryRPC steps by casting, and finishingTime
    /// multiplies the index by 10.
    /// </summary>
    public enum TornadoCategory
    {
        EF0,
        EF1,
        EF2,
        EF3,
        EF4,
        EF5,
    };

    /// <summary>
    /// Order of a tornado's life; GROWING is also the default value.
    /// </summary>
    public enum TornadoState
    {
        GROWING,
        ENABLED,
        DISABLED
    };


    /// <summary>
    /// REAL reaches the ground, FAKE and SURROUND stop short, and NONE makes the owner delete the
    /// tornado.
    /// </summary>
    public enum TornadoType
    {
        REAL,
        FAKE,
        SURROUND,
        NONE
    };
}
