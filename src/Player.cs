/*
 * Runs one networked first-person player. The owning client's instance reads input and each frame
 * handles stamina, hail, tornado lift and flight, pod carrying and placing, house, store and car
 * interactions, and the HUD. Remote copies only smooth the pose streamed through
 * OnPhotonSerializeView and mirror state sent by RPCs. A remote copy asks the owner by RPC for
 * position, team and appearance, and the owner answers all other clients. Changes every client
 * must see, such as car seats, carried pods and the flashlight, go through helpers that invoke a
 * [PunRPC] method on all clients.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon;
using Rewired;
using SmartLocalization;
using System.Collections;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Every Player object carries a PhotonView, and its isMine flag decides whether this instance
/// follows local input or mirrors another client.
/// </summary>
[RequireComponent(typeof(PhotonView))]
public class Player : Photon.MonoBehaviour
{
	/// <summary>
	/// Set only in Start for the local player, so on remote copies it stays null;
	/// removeTerrainDetails checks for null and therefore does nothing for them.
	/// </summary>
	private GameController    gameController;
	public  Camera            mainCamera;
	private PunTeams.Team     playerTeam;

	/// <summary>
	/// Character model instantiated under this transform by updatePlayerBody. It is null on remote
	/// copies until updatePlayerInfo arrives, which is why enterCar and exitCar check it.
	/// </summary>
	[HideInInspector] public
	GameObject  	          body;
	/// <summary>
	/// Hand point taken from the current body; changeTransportingState parents the carried pod
	/// model here and skips creating it while this is null.
	/// </summary>
	private Transform         transportPosition;

	public GameObject         tornadoPodPrefab;
	/// <summary>
	/// Local visual pod shown in the hand, created and destroyed by changeTransportingState on each
	/// client; the networked pod being placed is activatingPod.
	/// </summary>
	private GameObject        transportingObject;

	public GameObject         characterMalePrefab;
	public GameObject         characterFemalePrefab;

	public GameObject         playerInfoCanvas;
	public Image              playerNameBackground;
	public Text               playerNameLabelText;
	/// <summary>
	/// This and the private HUD references below are copied from GameController in Start for the
	/// local player only; remote copies never reach the code that uses them because Update returns
	/// early for them.
	/// </summary>
	private GameObject        insideCarCrosshair;

	private GameObject        playerThoughtUIObject;
	private Text              playerThoughtLabelText;

	public GameObject         playerChatBubbleUIObject;
	public Text               playerChatBubbleLabelText;

	private GameObject        playerInteractionUIObject;
	private Text              playerInteractionLabelText;
	private GameObject        playerInteractionButton;

	private GameObject        playerActionProgressUIObject;
	private Transform         playerActionProgressBar;
	private Text              playerActionProgressLabelText;

	private GameObject        moneyCostUIObject;
	private Text              moneyCostLabelText;

	private GameObject        invincibleTimeUIObject;
	private Text              invincibleTimeLabelText;

	private GameObject        healthUIObject;
	private Text              healthLabelText;

	private GameObject        moneyUIObject;
	private Text              moneyLabelText;

	public CloudCamera        cloudCamera;
	/// <summary>
	/// Both image effects are fetched from mainCamera in Start and driven by stamina in Update:
	/// below 0.5 stamina the aberration grows and saturation drains.
	/// </summary>
	private ColorCorrectionCurves correctionCurves;
	private VignetteAndChromaticAberration chromaticAberration; // Also Known As: the "black eyes effect"

	public AudioClip          refuellingAudioClip;
	public AudioClip          endRefuelAudioClip;
	public AudioClip          repairingAudioClip;
	public AudioClip          changingTireAudioClip;
	public AudioClip          podInitAudioClip;
	public AudioClip          takePodAudioClip;
	public AudioClip          openCarTrunkAudioClip;
	public AudioClip          closeCarTrunkAudioClip;
	public AudioClip          moneyAudioClip;
	public AudioClip          maleBreathAudioClip;
	public AudioClip          femaleBreathAudioClip;
	public AudioClip          flashlightAudioClip;
	public AudioClip[]        knockDoorAudioClip;

	/// <summary>
	/// True while the player carries a pod; it is set on all clients through
	/// changeTransportingState so every copy shows the pod in hand.
	/// </summary>
	private bool              transportPod;
	/// <summary>
	/// True during the timed placing of a pod. Update advances placingPodTimer while the game stays
	/// paused, until placingPodTime is reached or cancelPlacingPod or liftedByTornado ends it.
	/// </summary>
	[HideInInspector] public
	bool                      isPlacingPodOnGround;
	/// <summary>
	/// Seconds of placing before the pod activates; at 2.5 s the progress bar shows 0.5.
	/// </summary>
	private int               placingPodTime = 5;
	private float             placingPodTimer;
	private bool              refillingCarFuel = false;
	/// <summary>
	/// Fuel level at the last charge while refuelling; Update charges fuelPrice again each time the
	/// fuel climbs more than 4 above it.
	/// </summary>
	private float             savedRefillingFuel;
	/// <summary>
	/// Set once the player rises above tornadoYPosition inside a tornado; from then a terrain
	/// collision kills, and the 20 s timeout no longer applies.
	/// </summary>
	private bool              isFlying;

	private vp_FPPlayerEventHandler eventHandler;
	private bool              isRunning;
	/// <summary>
	/// Kept in 0..1. Running drains 0.03 per second, so full to empty takes about 33 s; resting
	/// refills 0.2 per second, so empty to full takes 5 s.
	/// </summary>
	private SafeFloat         stamina = new SafeFloat(1f);
	/// <summary>
	/// Cleared when stamina hits exactly 0 and set again only once stamina is back at 1, so an
	/// exhausted player cannot run during the whole refill.
	/// </summary>
	private bool              canBeRunning = true;
	public ParticleSystem       hail;
	public ParticleSystem       rain;
	public ParticleSystem       rainMist;
	public ParticleSystem       butterflies;
	public ParticleSystem       rainSplashes;
	public ParticleSystem       snow;
	public ParticleSystem       snowMistFog;
	public ParticleSystem       windyLeaves;
	public ParticleSystem[]     windParticles;
	public LightningBolt        lightningBolt;
	private ParticleSystem.EmissionModule hailEmissionModule;
	private AudioFadeIn         hailSound;

	[HideInInspector]
	public StoreZone interactStoreZone;
	[HideInInspector]
	public HomeZone  interactHomeZone;
	public GameObject       cameraFlash;
	public GameObject       flashLight;
	/// <summary>
	/// Distance to closerPlayer, refreshed each second by updateCloserPlayer; -1 marks that the
	/// current scan has not found a candidate yet.
	/// </summary>
	private float           closerPlayerDistance = -1f;
	private Player          closerPlayer;

	/// <summary>
	/// Pod lying within reach, assigned through setInteractPod; Update offers to pick it up while
	/// the camera looks at it.
	/// </summary>
	private TornadoPod      interactPod;
	/// <summary>
	/// The car the player stands near or sits in, set by setInteractCar or the car RPCs and cleared
	/// by resetInteractCar or the owner's exitCar.
	/// </summary>
	private CarTornado      localCar;
	[HideInInspector]
	public CarPlayerTrigger.TriggerType carInteractionType;
	/// <summary>
	/// Look-at point of the current car trigger; Vector3.zero means no trigger, and Update skips
	/// the aim checks that need a point.
	/// </summary>
	private Vector3         carInteractionPosition;
	[HideInInspector]
	public float            lastInputTime; // ...last action time, this is used for inactivity checking
	public bool             isInsideCar;
	public bool             isCarDriver;
	public bool             isInsideHail;
	public int              enterVehicleDistance = 100;

	/// <summary>
	/// Point inside the tornado column computed by liftedByTornado; Update pushes the player toward
	/// it until they are higher than its y.
	/// </summary>
	private Vector3         tornadoYPosition = Vector3.zero;
	public float            hailDamage = 15f;
	public float            hailDamageTime = 5f;
	/// <summary>
	/// Recomputed only at each hail damage tick; between ticks it decides whether health recovers.
	/// </summary>
	private bool            isProtectedFromHail;

	private Tornado         nearTornado;
	private bool            isNearTornado;             // it's on tornado area?
	private bool            isInsideTornado;           // it's inside tornado column?

	/// <summary>
	/// A thought stays 3 s and a chat bubble 5 s; the matching Remaining fields count down in
	/// Update and hide their UI at zero.
	/// </summary>
	private float           playerThoughtDurationInSeconds = 3f;
	private float           playerThoughtTimeRemaining;
	private float           playerChatDurationInSeconds = 5f;
	private float           playerChatTimeRemaining;

	/// <summary>
	/// Latest pose received from the owner. Remote copies lerp toward it, and while both values are
	/// still zero nothing has arrived, so Update leaves the pose alone.
	/// </summary>
	private Vector3         correctPlayerPos = Vector3.zero;
	private Vector2         correctPlayerRot = Vector2.zero;

	/// <summary>
	/// Set on each OnEnable so the next received pose is applied at once instead of being lerped
	/// from a stale position.
	/// </summary>
	private bool            firstTake;
	/// <summary>
	/// Set when the player asks the walkie-talkie to repeat; when the resulting thought expires,
	/// Update makes the car speak its last message again.
	/// </summary>
	private bool            askWalkieTalkieRepeat;

	public  Material        teamMapMarkerMaterial;
	public  GameObject      mapMarker;
	/// <summary>
	/// Saved in Start before updatePlayerTeam shrinks and lowers the markers of teammates, which it
	/// derives from these values.
	/// </summary>
	private Vector3         initialMapMarkerScale;
	private int             initialMapMarkerYPosition;

	// INVINCIBLE PLAYER UPDATE
	private bool            isInvincible;
	/// <summary>
	/// Seconds since respawn; Update ends invincibility once this passes respawnInvincibleTime.
	/// </summary>
	private float           isInvincibleTimer;
	private bool            isDead;
	public float            respawnInvincibleTime = 5f;

	// TORNADO INSIDE FORCES
	private float           maxInsideTornadoTime = 20f;
	/// <summary>
	/// Time of the last in-car tornado remark, used to allow at most one every 10 s.
	/// </summary>
	private float           insideCarTornadoTime;
	private float           isInsideTornadoTimer;
	/// <summary>
	/// Impulse strength chosen per category in changeControllersEnterTornado, from 300 for EF0 up
	/// to 800 for EF5.
	/// </summary>
	private int             enterTornadoForce;

	// TORNADO WIND OUTSIDE FORCES
	public float            protectFaceWindForce = 0.01f;
	/// <summary>
	/// Sideways jitter range set through setTornadoWindForce; zero turns the camera wind off.
	/// </summary>
	private float           tornadoWindForce;
	private float           tornadoWindTime;
	/// <summary>
	/// Starts at 1, so the first frame with wind already rolls a direction.
	/// </summary>
	private float           tornadoWindTimer = 1;
	private Vector3         tornadoWindForceDirection = Vector3.zero;

	private float           lastColumnCameraTornadoDistance = -1f;
	private float           hailTimer;
	/// <summary>
	/// Set after the coming-tornado remark and cleared once the tornado is 150 units or more away,
	/// so the remark fires once per approach.
	/// </summary>
	private bool            warningDistance;

	/// <summary>
	/// Reset to true at the start of the interface pass each frame; the show methods clear them,
	/// and whatever is still true after the interaction chain is hidden.
	/// </summary>
	private bool            hideInteractionMessage = true;
	private bool            hideActionProgress = true;
	private bool            hideMoneyCost = true;
	private bool            lookingThroughCarWindow;

	[HideInInspector]
	public bool                 isCarInForbiddenZone;
	/// <summary>
	/// 0 means the countdown has not started; Update stamps Time.time on the first frame the car is
	/// in the zone.
	/// </summary>
	private float               carEnterInForbiddenZoneTime;
	private float               carInForbiddenZoneMaxTime = 30f;
	private float               onlineInactivityTime = 180f; // seconds
	/// <summary>
	/// The inactivity bar appears after this fraction of onlineInactivityTime: with 180 s, it
	/// starts at 90 s and fills until 180 s.
	/// </summary>
	private float               onlineInactivityWarningTimeMultiplier = 0.5f;
	private Rewired.Player      rewiredPlayer;

	// Used for lerping character invisibility material
	private int[]          savedBodyValues;
	/// <summary>
	/// Filled by updatePlayerBody with every body renderer that is not in the body's
	/// ownerInvisibleRenderers.
	/// </summary>
	[HideInInspector]
	public List<Renderer>  invisibleRenderersWhenUsingCamera = new List<Renderer>();

	/// <summary>
	/// Overwritten in Start with the hail system's configured rate, which becomes the target the
	/// emission fades toward inside hail.
	/// </summary>
	private float          hailMaxEmission = 200f;

	/// <summary>
	/// State for SmoothLookAt: the damped point the camera faces and the SmoothDamp velocity;
	/// initLookAt reseeds the point before each forced look.
	/// </summary>
	private Vector3 m_CurrentLookPoint = Vector3.zero;
	private Vector3 m_LookVelocity     = Vector3.zero;
	private float   LookDamping        = 0.3f;

	/// <summary>
	/// Knocking runs two steps of alertingPeopleDuration each, so a full alert takes 4 s; leaving
	/// the home zone aborts it.
	/// </summary>
	private bool   isAlertingPeople;
	private float  alertingPeopleDuration = 2f;
	private float  alertingPeopleTimer;
	private int    alertingPeopleState = 0;  // states: 0 = knocking; 1 = awaking
	private House  currentHouse;

	/// <summary>
	/// Networked pod being placed, created by placePodOnGround with PhotonNetwork.Instantiate and
	/// then activated, or destroyed by cancelPlacingPod.
	/// </summary>
	private GameObject         activatingPod;

	/// <summary>
	/// Side, in detail-map cells, of the grass patch thinned around the player; placing a pod
	/// clears three times this width around the pod.
	/// </summary>
	public int terrainGrassSize = 5;
	/// <summary>
	/// Set by exitCarRPC so that exitCar, on the owning client, ends in Die.
	/// </summary>
	private bool localCarHasExploded;

	/// <summary>
	/// Actor number of the owning client; showChatBubble only shows messages whose author matches
	/// it.
	/// </summary>
	private int             photonUserId;

	/// <summary>
	/// Amount handed over per interact press; the offer needs strictly more money than this.
	/// </summary>
	private int             moneyAmountToGive = 50;

    /// <summary>
    /// Caches the event handler and Rewired player 0. Only the owner builds its body here from
    /// GlobalValues; remote copies wait for updatePlayerInfo.
    /// </summary>
    private void Awake()
	{
		eventHandler = GetComponent<vp_FPPlayerEventHandler>();
		rewiredPlayer = ReInput.players.GetPlayer(0);
		if (photonView.isMine) {
			photonUserId = PhotonNetwork.player.ID;
		    updatePlayerBody(GlobalValues.Instance.gender);
		    body.GetComponent<PlayerBody>().updateApearance(GlobalValues.Instance.skinColor, GlobalValues.Instance.topClothIndex, GlobalValues.Instance.bottomClothIndex, GlobalValues.Instance.shoesClothIndex);
		}
	}

	/// <summary>
	/// Replaces the body with the prefab for the gender and rebuilds
	/// invisibleRenderersWhenUsingCamera from all child renderers except those listed in
	/// ownerInvisibleRenderers, matched by instance ID. A body with six renderers, two of them
	/// listed, leaves four in the list. transportPosition is rebound to the new body's hand point.
	/// </summary>
	private void updatePlayerBody(PlayerBody.Gender gender) {
		if (body != null) {
			Destroy(body);
		}
		if (gender == PlayerBody.Gender.MALE) {
			body = Instantiate(characterMalePrefab, transform);
		} else {
			body = Instantiate(characterFemalePrefab, transform);
		}
		invisibleRenderersWhenUsingCamera = new List<Renderer>();
		foreach (Renderer r in body.GetComponentsInChildren<Renderer>()) {
			bool found = true;
			foreach (Renderer invisibleRenderer in body.GetComponent<PlayerBody>().ownerInvisibleRenderers) {
				if (r.GetInstanceID() == invisibleRenderer.GetInstanceID()) {
					found = false;
					break;
				}
			}
			if (found) {
				invisibleRenderersWhenUsingCamera.Add(r);
			}
		}
		transportPosition = body.GetComponent<PlayerBody>().transportPosition;
	}

	/// <summary>
	/// Restarts the grass-clearing coroutine and arms firstTake, so a re-enabled remote copy snaps
	/// to the next received pose.
	/// </summary>
	private void OnEnable()
	{
		// refresh terrain detials when enable players that are far away
		StopCoroutine(removeTerrainDetails());
		StartCoroutine(removeTerrainDetails());
		firstTake = true;
	}

	/// <summary>
	/// A remote copy disables its listener, camera, controllers and input detection, asks the owner
	/// by RPC for position, team and appearance, and registers with GameController. The local
	/// player registers itself, binds the HUD objects held by GameController, hides transient
	/// panels, applies the team colour, doubles the inactivity limit in private rooms and starts a
	/// nearest-player scan each second.
	/// </summary>
	private void Start()
	{
		// Appending the view ID gives each player object a distinct name in the scene.
		name = name + photonView.viewID;
		initialMapMarkerScale = mapMarker.transform.localScale;
		initialMapMarkerYPosition = mapMarker.GetComponent<MapMarker>().fixedYPosition;
		// REMOTE PLAYERS
		if (!photonView.isMine) {
			// the audio listener should only be enabled on the player controlled by this instance
			mainCamera.GetComponent<AudioListener>().enabled = false;
			// disable controller for remote players
			changeOnlineControllerState(false);    // disable controller
			eventHandler.IsFirstPerson.Set.Invoke(false);
			// a remote player should show the player info canvas
			playerInfoCanvas.SetActive(true);
			GetComponent<PlayerInputDetection>().enabled = false; // disable player detection
			mainCamera.enabled = false;
			playerNameLabelText.text = photonView.owner.NickName;
			// ask for player position
			photonView.RPC("retrievePlayerPosition", photonView.owner);
			// ask for player team
			photonView.RPC("retrievePlayerTeam", photonView.owner);
			// ask for player details (character skin and clothes)
			photonView.RPC("retrievePlayerInfo", photonView.owner);
			// set player flashlight shadows off
			flashLight.GetComponent<Light>().shadows = LightShadows.None;
			GameController.Instance.addOtherPlayer(this);

			return; // avoids updateing the following code on client's player
		}
		// Stores this view ID on the local Photon player through TeamExtensions before any local
		// setup.
		TeamExtensions.SetViewId(PhotonNetwork.player, photonView.viewID);
		// LOCAL PLAYER
		AudioListener.volume = PlayerPrefs.GetFloat("GameName.Volumen", 1);
		gameController = GameController.Instance;
		gameController.setPlayer(this);
		mapMarker.SetActive(true);
		lastInputTime = Time.time; // used for inactivity checking

		// Only the owner hides these renderers; remote copies keep them visible.
		foreach (Renderer playerRenderer in body.GetComponent<PlayerBody>().ownerInvisibleRenderers)  { playerRenderer.enabled = false; }

		cloudCamera.initCameras(gameController.unistorm);
		correctionCurves = mainCamera.GetComponent<ColorCorrectionCurves>();
		chromaticAberration = mainCamera.GetComponent<VignetteAndChromaticAberration>();
		// The rate set on the particle asset becomes the hail's full strength before Update starts
		// fading it.
		hailEmissionModule = hail.emission;
		hailMaxEmission = hailEmissionModule.rateOverTime.constant;
		// Moves the spawn point onto the ground before play starts.
		getOnGround();
		hailSound = gameController.hailSound;

		insideCarCrosshair      = gameController.insideCarCrosshair;
		playerInteractionUIObject = gameController.playerInteractionUIObject;
		playerInteractionLabelText = gameController.playerInteractionLabelText;
		playerInteractionButton    = gameController.playerInteractionButton;
		playerActionProgressUIObject = gameController.playerActionProgressUIObject;
		playerActionProgressLabelText = gameController.playerActionProgressLabelText;
		playerActionProgressBar = gameController.playerActionProgressBar;
		moneyCostUIObject       = gameController.moneyCostUIObject;
		moneyCostLabelText      = gameController.moneyCostLabelText;
		playerThoughtUIObject   = gameController.playerThoughtUIObject;
		playerThoughtLabelText  = gameController.playerThoughtLabelText;
		invincibleTimeUIObject  = gameController.invincibleTimeUIObject;
		invincibleTimeLabelText = gameController.invincibleTimeLabelText;
		healthUIObject          = gameController.healthUIObject;
		healthLabelText         = gameController.healthLabelText;
		moneyUIObject           = gameController.moneyUIObject;
		moneyLabelText          = gameController.moneyLabelText;

		playerInteractionUIObject.SetActive(false);
		moneyCostUIObject.SetActive(false);
		playerActionProgressUIObject.SetActive(false);
		playerThoughtUIObject.SetActive(false);
		invincibleTimeUIObject.SetActive(false);
		gameController.tornadoCategoryUIObject.SetActive(false);
		moneyUIObject.SetActive(GlobalValues.Instance.moneyEnabled());

		// sets the team colors
		playerTeam = PhotonNetwork.player.GetTeam();
		changePlayerColor(PhotonNetwork.player.GetTeam());
		if (GlobalValues.Instance.onlineValues.onlineTask == OnlineValues.Task.CREATE_PRIVATE ||
			GlobalValues.Instance.onlineValues.onlineTask == OnlineValues.Task.JOIN_PRIVATE) {
			// Private rooms get 360 s before the exit, with the bar appearing at 180 s.
			onlineInactivityTime *= 2;
		}
    savedBodyValues = new int[]{(int)GlobalValues.Instance.gender, (int)GlobalValues.Instance.skinColor, GlobalValues.Instance.topClothIndex, GlobalValues.Instance.bottomClothIndex, GlobalValues.Instance.shoesClothIndex};
    // updateCloserPlayer runs first after 1 s and then every second.
    InvokeRepeating("updateCloserPlayer", 1f, 1f);
	}

	/// <summary>
	/// Runs on the owner when a remote copy asks; the reply goes to all other clients, not only the
	/// one that asked, and carries the owner's actor number and appearance.
	/// </summary>
	[PunRPC]
	private void retrievePlayerInfo() {
		photonView.RPC("updatePlayerInfo", PhotonTargets.Others, PhotonNetwork.player.ID, GlobalValues.Instance.gender, GlobalValues.Instance.skinColor, GlobalValues.Instance.topClothIndex, GlobalValues.Instance.bottomClothIndex, GlobalValues.Instance.shoesClothIndex);
	}

	/// <summary>
	/// Runs on the other clients: rebuilds the body, clears the animator's invisible material,
	/// applies the clothes and stores the values; a player already seated in a car also gets the
	/// seat character updated.
	/// </summary>
	[PunRPC]
	private void updatePlayerInfo(int photonId, PlayerBody.Gender gender, PlayerBody.SkinColor skinColor, int topClothIndex, int bottomClothIndex, int shoesClothIndex) {
		photonUserId = photonId;
		updatePlayerBody(gender);
		body.GetComponent<vp_FPBodyAnimator>().InvisibleMaterial = null;
		body.GetComponent<PlayerBody>().updateApearance(skinColor, topClothIndex, bottomClothIndex, shoesClothIndex);
		savedBodyValues = new int[]{(int)gender, (int)skinColor, topClothIndex, bottomClothIndex, shoesClothIndex};
		if (isInsideCar && localCar != null) {
			if (isCarDriver) {
				localCar.DriverCharacter.updatePlayerBody(savedBodyValues);
			} else {
				localCar.CopilotCharacter.updatePlayerBody(savedBodyValues);
			}
		}
	}

	/// <summary>
	/// Sets the height to the first hit on the Terrain, Default or Road layers straight down, then
	/// straight up; when neither ray hits, it falls back to the active terrain's sampled height
	/// plus the terrain's own y offset.
	/// </summary>
	public void getOnGround() {
		RaycastHit hit = new RaycastHit();
		int layerMask = LayerMask.GetMask("Terrain", "Default", "Road");
		if (Physics.Raycast(this.transform.position, -transform.up, out hit, Mathf.Infinity, layerMask))
			transform.position = new Vector3(this.transform.position.x, hit.point.y, this.transform.position.z);
		else if (Physics.Raycast(this.transform.position, transform.up, out hit, Mathf.Infinity, layerMask))
			transform.position = new Vector3(this.transform.position.x, hit.point.y, this.transform.position.z);
		else transform.position = new Vector3(this.transform.position.x, Terrain.activeTerrain.SampleHeight(this.transform.position) + Terrain.activeTerrain.transform.position.y, this.transform.position.z);
	}

	/// <summary>
	/// Every copy counts down the chat bubble; remote copies then only disable controllers and lerp
	/// toward the last received pose. The local player continues through the tornado exposure
	/// check, door knocking, invincibility, stamina, hail, inactivity and forbidden-zone timers,
	/// camera wind, the interaction chain, hiding of unused prompts, tornado hints, thought expiry
	/// and the tornado flight timeout, in that order.
	/// </summary>
	private void Update()
	{
		#region Update player chat

		// Display chat over player name above the player, or over the car in case the player is inside the car
		if (playerChatTimeRemaining > 0) {
			playerChatTimeRemaining -= Time.deltaTime;
			// When the bubble expires, the name plate comes back in its place.
			if (playerChatTimeRemaining <= 0) {
				playerNameBackground.gameObject.SetActive(true);
				playerChatBubbleUIObject.SetActive(false);
				playerChatBubbleLabelText.text = string.Empty;
			}
		}

		#endregion

		// update network player only
		if (!photonView.isMine) {
			// update controller state for remote player
			changeOnlineControllerState(false);    // disable controller
			// A zero pose means nothing has been received yet. Each frame closes 3 × deltaTime of
			// the gap, about 5% at 60 fps; inside a car the position is set to the transform's own
			// position instead.
			if (correctPlayerPos != Vector3.zero || correctPlayerRot != Vector2.zero) {
				// interpolate lag position
				if (isInsideCar) {
					eventHandler.Position.Set(transform.position);
				} else {
					eventHandler.Position.Set(Vector3.Lerp(eventHandler.Position.Get(), correctPlayerPos,       Time.deltaTime * 3));
				}
				eventHandler.Rotation.Set(Vector3.Lerp((Vector3)eventHandler.Rotation.Get(),       correctPlayerRot,       Time.deltaTime * 3));
			}
		return; // avoids updateing the following code on client's player
		}

		// this update is just for the player that is instantiated on this game instance

		#region Update tornado camera

		// Do the camera tornado if necessary
		if (isNearTornado) {
			// If the line from the camera to the tornado's bottom target hits nothing on Default
			// or CarCollider within the far clip distance, the player is exposed and gets lifted;
			// anything on those layers in between shields them.
			RaycastHit hit = new RaycastHit();
			int layerMask = LayerMask.GetMask("Default", "CarCollider");
			// get the raycast on target from distance
			if (!Physics.Raycast(mainCamera.transform.position, nearTornado.bottomCameraTarget.transform.position - mainCamera.transform.position, out hit, mainCamera.farClipPlane, layerMask)) {
				// the camera is in front of a tornado
				isNearTornado = false;
				liftedByTornado(nearTornado);
			}
		}

		#endregion

		#region Update alert people timer

		if (isAlertingPeople) {
			// Walking out of the home zone aborts the knock.
			if (interactHomeZone == null) {
				alertingPeopleTimer = 0f;
				alertingPeopleState = 0;
				isAlertingPeople    = false;
			} else {
				alertingPeopleTimer += Time.deltaTime;
				if (alertingPeopleTimer > alertingPeopleDuration) {
					alertingPeopleTimer = 0f;
					// Step 0, after the first 2 s: the house answers only if people are home. Step
					// 1, 2 s later: a remark, 200 score if someone was home, and houseAlerted on
					// every client.
					if (alertingPeopleState == 0) {
						if (currentHouse.arePeopleAtHome()) {
							currentHouse.speak();
						}
						alertingPeopleState++;
					} else {
						if (currentHouse.arePeopleAtHome()) {
							think(LanguageLoader.randomLanguageText("Player.Speak.EvacuatePeople"));
							ScoreExtensions.AddScore(PhotonNetwork.player, 200, GameController.ScoreEvent.POD);
						} else {
							think(LanguageLoader.randomLanguageText("Player.Speak.NobodyAtHome"));
						}
						photonView.RPC("houseAlerted", PhotonTargets.All, currentHouse.GetComponent<PhotonView>().viewID);
						isAlertingPeople = false;
						alertingPeopleState = 0;
					}
				}
			}
		}

		#endregion

		// max far clip depends on the fog settings
		mainCamera.farClipPlane = RenderSettings.fogEndDistance + 200f;

		#region Update invincible timer

		// update invincible timer
		if (isInvincible) {
			isInvincibleTimer += Time.deltaTime;
			// With respawnInvincibleTime 5 and 1.3 s elapsed, the label shows (int)3.7 = 3.
			invincibleTimeLabelText.text = ((int)(respawnInvincibleTime - isInvincibleTimer)).ToString();

			// Invincibility ends here, not in respawn: the health panel returns only if the UI is
			// shown, and the damage handler is enabled again.
			if (isInvincibleTimer > respawnInvincibleTime) {
				isInvincible = false;
				invincibleTimeUIObject.SetActive(false);
				healthUIObject.SetActive(gameController.isShowingUI);
				// enable damage handle player
				if (gameObject.GetComponent<vp_FPPlayerDamageHandler>()) {
					gameObject.GetComponent<vp_FPPlayerDamageHandler>().enabled = true;
				}
			}
		} else {
			// CurrentHealth is scaled by 10 and floored, so 7.35 shows as 73%.
			healthLabelText.text = Mathf.FloorToInt(GetComponent<vp_PlayerDamageHandler>().CurrentHealth * 10) + "%";
		}

		#endregion

		moneyLabelText.text = ""+GlobalValues.Instance.currentMoney.GetValue();

		// set effects if the stamina is lower than a specified limite
		if (stamina.GetValue() < 0.5f) {
			// At stamina 0.2 this gives aberration (0.5 − 0.2) × 100 = 30 and saturation 1 − 0.3 ×
			// 2 = 0.4; at 0 stamina saturation reaches 0.
			chromaticAberration.chromaticAberration = (0.5f - stamina.GetValue())*100f;
			correctionCurves.saturation = 1f - (0.5f - stamina.GetValue())*2f;
		} else {
			chromaticAberration.chromaticAberration = 0.2f;
			correctionCurves.saturation = 1;
		}

		// update player stamina
		if (isRunning) {
			// decrease stamina
			if (stamina.GetValue() > 0) {
				// Replacing the SafeFloat each step clamps stamina at 0; a breath plays below 0.3
				// whenever the audio source is idle.
				stamina = new SafeFloat(Mathf.Max(0, stamina.GetValue() - Time.deltaTime * 0.03f));
				// if stamina is low, play a breath sound
				if (stamina.GetValue() < 0.3f && !GetComponent<AudioSource>().isPlaying) {
					if (GlobalValues.Instance.gender == PlayerBody.Gender.MALE) {
						GetComponent<AudioSource>().PlayOneShot(maleBreathAudioClip);
					} else {
						GetComponent<AudioSource>().PlayOneShot(femaleBreathAudioClip);
					}
				}
				// The Mathf.Max clamp lets stamina land on exactly zero, so this fires once when
				// the player runs dry.
				if (stamina.GetValue() == 0) {
					// player couldn't run again after exhaust
					canBeRunning = false;
					think(LanguageLoader.randomLanguageText("Player.Speak.Tired"));
				}
			}
		} else {
			// increase stamina
			if (stamina.GetValue() < 1) {
				// The refill clamps at 1; while canBeRunning is false the player keeps breathing
				// hard whenever the source is free.
				stamina = new SafeFloat(Mathf.Min(1, stamina.GetValue() + Time.deltaTime * 0.2f));
				// if can't run play a breath sound
				if (!canBeRunning && !GetComponent<AudioSource>().isPlaying) {
				    if (GlobalValues.Instance.gender == PlayerBody.Gender.MALE) {
				        GetComponent<AudioSource>().PlayOneShot(maleBreathAudioClip);
				    } else {
				        GetComponent<AudioSource>().PlayOneShot(femaleBreathAudioClip);
				    }
				}
			} else {
				// player can run again
				canBeRunning = true;
			}
		}

		#region Update Player effects inside/outside hail

		// add screen stains if is inside the hail
		if (isInsideHail) {
			hailEmissionModule.enabled = true;
			// Emission eases toward hailMaxEmission by 0.1 × deltaTime of the gap each frame, a
			// slow build-up; outside hail it fades back at deltaTime of the gap each frame.
			hailEmissionModule.rateOverTime = Mathf.Lerp(hailEmissionModule.rateOverTime.constant, hailMaxEmission, Time.deltaTime*0.1f);
			hailSound.activate();
			// Exposed on foot always, and in a car only with broken windows and a speed above 20.
			if (!isInsideCar || (localCar != null && localCar.windowsAreBroken && localCar.getSpeed() > 20f)) {
				hailTimer += Time.deltaTime;
				if (hailTimer > hailDamageTime) {
					// Every hailDamageTime seconds (5 by default) a 15-unit upward ray on Default
					// looks for a roof; without one the player takes hailDamage (15). Inside an
					// exposed car the result is always false, so the car counts as no roof.
					isProtectedFromHail = !isInsideCar && Physics.Raycast(transform.position, Vector3.up, 15f, LayerMask.GetMask("Default"));
					if (!isProtectedFromHail) {
						damage(hailDamage);
					}
					hailTimer = 0;
				}
				if (isProtectedFromHail) {
					recoverHealth();
				}
			}
			else {
				// Sheltered in an intact or slow car: the timer resets and health recovers.
				hailTimer = 0;
				isProtectedFromHail = true;
				recoverHealth();
			}
		}
		// Remove screen stains if is outside the hail
		else {
			hailEmissionModule.rateOverTime = Mathf.Lerp(hailEmissionModule.rateOverTime.constant, 0, Time.deltaTime);
			hailTimer = 0;
			hailSound.fadeIn = false;
			// Below a rate of 1 the system is switched off and zeroed, so the lerp does not linger
			// near zero.
			if (hailEmissionModule.rateOverTime.constant < 1) {
				hailEmissionModule.enabled = false;
				hailEmissionModule.rateOverTime = 0;
			}
			recoverHealth();
		}

		#endregion

		#region Update interface

		// Clamps the player into the playable area and back above the terrain before prompts are
		// built.
		checkMapSizeLimits();
		checkBelowTerrain();

		lookingThroughCarWindow = false;
		hideInteractionMessage = true;
		hideActionProgress     = true;
		hideMoneyCost          = true;

		// player should have some activity, online games only
		if (!GlobalValues.Instance.isDebug) {
			if (GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_VERSUS ||
				GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING) {
				// With 180 s, the bar appears after 90 s without input; at 135 s it reads (135 −
				// 90) / (180 − 90) = 0.5, and past 180 s the game exits to the main menu. Debug
				// sessions and offline game types skip this.
				float warningTime = onlineInactivityTime * onlineInactivityWarningTimeMultiplier;
				float inactivityTime = Time.time-lastInputTime;
				if (inactivityTime > warningTime) { // show progress bar
					if (inactivityTime > onlineInactivityTime) {
						GameController.Instance.exitToMainMenu();
					} else {
						float percentage = Mathf.Min(1f, (inactivityTime-warningTime)/(onlineInactivityTime-warningTime));
						showActionProgress(LanguageManager.Instance.GetTextValue("UI.Ingame.Inactivity"), percentage);
					}
				}
			}
		}

		// the car is in forbidden area
		if (isCarInForbiddenZone) {
			// set zero time
			if (carEnterInForbiddenZoneTime == 0) {
				// The first frame in the zone starts the countdown; leaving the zone resets the
				// stamp to 0.
				carEnterInForbiddenZoneTime = Time.time;
			}
			float time = Time.time - carEnterInForbiddenZoneTime;
			if (time > carInForbiddenZoneMaxTime) {
				// Respawn car and reduce money
				gameController.getLocalPlayer().playMoneyAudioClip();
				// After 30 s the respawn-car price is spent and the car is respawned.
				gameController.spendMoney(StoreZone.getUpgradePrice(StoreZone.UpgradeType.RESPAWN_CAR));
				// Random.Range with ints excludes the upper bound, so the argument is 1 or 2.
				gameController.respawnCar(UnityEngine.Random.Range(1,3));
				// the removed car never leaves the zone's trigger, so the penalty ends here
				isCarInForbiddenZone = false;
				carEnterInForbiddenZoneTime = 0;
			} else {
				// At 15 s in the zone the bar shows 15 / 30 = 0.5.
				float percentage = Mathf.Min(1f, time/carInForbiddenZoneMaxTime);
				showActionProgress(LanguageManager.Instance.GetTextValue("UI.Ingame.CarInForbiddenZone"), percentage);
			}
		}
		else {
			carEnterInForbiddenZoneTime = 0;
		}

		#endregion

		#region Update camera wind while interacting with tornado

		// apply wind forces
		if (tornadoWindForce >0 && !isInsideCar) {
			// tornadoWindTime keeps its default 0, so a new direction is rolled every second
			// frame; each roll has an even chance of a push in ±tornadoWindForce or no push, and
			// the current push is applied every frame.
			if (tornadoWindTimer > tornadoWindTime) {
				tornadoWindTimer = 0;
				if (UnityEngine.Random.value < 0.5f) {
					tornadoWindForceDirection = new Vector3(UnityEngine.Random.Range(-tornadoWindForce, tornadoWindForce), 0,0);
				} else {
					tornadoWindForceDirection = Vector3.zero;
				}
			} else {
				tornadoWindTimer += Time.deltaTime;
			}
			// keep applying the wind force
			mainCamera.GetComponent<vp_FPCamera>().AddForce(tornadoWindForceDirection.x,tornadoWindForceDirection.y,tornadoWindForceDirection.z);
		}

		#endregion

		// check if is near tornado or inside tornado
		if (gameController.allowPlayerInput()) {
			// The interaction chain runs only while GameController allows input, and the first
			// matching branch wins: placing a pod, carrying one, a pod in sight, a home zone, a
			// store zone, then the car. Giving money is checked afterwards. Placing takes
			// placingPodTime with the game paused.
			if (isPlacingPodOnGround) {
	            float percentage = Mathf.Min(1f, placingPodTimer/placingPodTime);
	            showActionProgress(LanguageManager.Instance.GetTextValue("UI.Ingame.PlacingPodOnGround"), percentage);
	            placingPodTimer += Time.deltaTime;
	            // Only after the full time does the pod become active and solid, with a short
	            // vibration and the pause lifted.
	            if (placingPodTimer > placingPodTime) {
			        if (activatingPod) {
			            activatingPod.GetComponent<TornadoPod>().activate();
						activatingPod.GetComponent<Collider>().enabled = true;
					}
					gameController.vibrate(0.5f, 0.2f);
					isPlacingPodOnGround = false;
					GameController.Instance.isPause = false;
	            }
	        } else if (transportPod) {
				bool interactingTrunkOrPod = false;
				if (localCar != null && localCar.photonView.isMine) {
					// A dot above 0.8 means the target lies within about 37° of the camera's
					// forward direction; the same test recurs below with other thresholds.
					if (carInteractionType == CarPlayerTrigger.TriggerType.CAR_TRUNK || carInteractionType == CarPlayerTrigger.TriggerType.CAR_PODS) {
						if (carInteractionPosition != Vector3.zero) {
							Vector3 heading = carInteractionPosition - mainCamera.transform.position;
							Vector3 directionNorm = heading.normalized;
							float dot = Vector3.Dot(directionNorm, mainCamera.transform.forward);
							if (dot > 0.8f) {
								interactingTrunkOrPod = true;
								// With the trunk open, the pod goes into the car's stock
								// (changePod(1)) and the trigger type becomes CAR_TRUNK; with it
								// closed, the prompt toggles the trunk instead.
								if (localCar.isTrunkOpen()) {
									showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractPlacePodInCar"));
									if (pushInteractButton()) {
										photonView.RPC("changeTransportingState", PhotonTargets.All, false);
										localCar.changePod(1);
										Fader.UnFade(Color.black, 2f);
										GetComponent<AudioSource>().PlayOneShot(takePodAudioClip);
										carInteractionType = CarPlayerTrigger.TriggerType.CAR_TRUNK;
									}
								} else {
									showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarToggleTrunk"));
									if (pushInteractButton()) {
										if (localCar.isTrunkOpen()) {
											GetComponent<AudioSource>().PlayOneShot(closeCarTrunkAudioClip);
										} else {
											GetComponent<AudioSource>().PlayOneShot(openCarTrunkAudioClip);
										}
										localCar.toggleCarTrunk();
									}
								}
							}
						}
					}
				}
				// check if is looking at car trunk or pod position
				if (!interactingTrunkOrPod) {
					// Anywhere else the pod is set on the ground: crouch, pause, reset the timer
					// and lock the camera onto the pod through initLookAt and OnGUI.
					showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractPlacePod"));
					if (pushInteractButton()) {
						placePodOnGround();
						eventHandler.Crouch.TryStart(true);
						GameController.Instance.isPause = true;
						placingPodTimer = 0f;
						// Look at the car while the tornado pod is being placed at the floor
						initLookAt();
						isPlacingPodOnGround = true;
						GetComponent<AudioSource>().PlayOneShot(podInitAudioClip);
					}
				}
	        } else if (interactPod != null && !gameController.snapshotScript.isCameraUp()) {
				// Picking up a ground pod destroys the networked one and shows a carried model on
				// every client instead; skipped while the photo camera is raised.
				Vector3     heading = interactPod.transform.position - mainCamera.transform.position;
				Vector3     directionNorm = heading.normalized;
				float       dot = Vector3.Dot(directionNorm, mainCamera.transform.forward);
				if (dot > 0.8f) {
					showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarTakePod"));
					if (pushInteractButton()) {
						PhotonNetwork.Destroy(interactPod.gameObject);
						photonView.RPC("changeTransportingState", PhotonTargets.All, true);
						Fader.UnFade(Color.black, 2f);
					}
				}
			// show rest option
			} else if (interactHomeZone != null) {
				// Each home option has its own prompt; the alert option is hidden while a knock is
				// already running.
				if (interactHomeZone.homeInteraction == Home.HomeInteraction.Rest) {
					showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.Interact.ShowHome"));
					if (pushInteractButton()) {
						gameController.toggleHomeMenu(interactHomeZone.homeInteraction);
					}
				}
			    // show repair option
			    if (interactHomeZone.homeInteraction == Home.HomeInteraction.Repair) {
			        showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.Interact.ShowHomeRepair"));
			        if (pushInteractButton()) {
						gameController.toggleHomeMenu(interactHomeZone.homeInteraction);
			        }
			    }
				// show alert option
				if (interactHomeZone.homeInteraction == Home.HomeInteraction.Alert && !isAlertingPeople) {
					showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.Interact.AlertPeople"));
					if (pushInteractButton()) {
						// The house is found above the zone in the hierarchy and one knock clip is
						// picked at random; Update then advances the knock.
						currentHouse = interactHomeZone.GetComponentInParent<House>();
						GetComponent<AudioSource>().PlayOneShot(knockDoorAudioClip[Random.Range(0, knockDoorAudioClip.Length)]);
						alertingPeopleState = 0;
						alertingPeopleTimer = 0;
						isAlertingPeople    = true;
					}
				}
			} else if (interactStoreZone != null) {
				showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.Interact.ShowStore"));
				if (pushInteractButton()) {
					gameController.toggleGeneralStoreMenu(interactStoreZone.shopIndex);
				}
			} else if (localCar != null) {
				// The car's own panels are unsuppressed each frame; the branches below set the
				// flag again for the panel the player's bar replaces.
				localCar.hideFuelUI        = false;
				localCar.hideRepairUI      = false;
				localCar.hideChangingTireUI     = false;
				// the player is from other team, show car close message
				if (localCar.getCarTeam() != PhotonNetwork.player.GetTeam() && carInteractionType != CarPlayerTrigger.TriggerType.NONE) {
					// Refusals come first, shown as full bars: another team's car, the copilot
					// seat of a locked car owned by someone else, and the driver seat of a car
					// owned by someone else.
					showActionProgress(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractOtherTeamCar"), 1f);
				}
				// the player can't get in
				else if (!localCar.photonView.isMine && localCar.onlineLock && carInteractionType == CarPlayerTrigger.TriggerType.COPILOT_SEAT) {
					showActionProgress(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractLockedCar"), 1f);
				}
				// can't join an other player
				else if (!localCar.photonView.isMine && carInteractionType == CarPlayerTrigger.TriggerType.DRIVER_SEAT) {
					showActionProgress(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractOtherPlayerCar"), 1f);
				}
				// is pushing
				else if (localCar.isBeingPushed) {
					// Progress is the car's push timer over its push time; a trunk sound marks
					// each gap over 1.95 s since the last push, and a breath plays past 95%.
					float percentage = localCar.pushInMudTimer/localCar.pushInMudTime;
					if (localCar.pushInMudTimer-localCar.lastPushTime > 1.95f && !GetComponent<AudioSource>().isPlaying) {
						GetComponent<AudioSource>().PlayOneShot(closeCarTrunkAudioClip);
					}
					if (percentage > 0.95f && !GetComponent<AudioSource>().isPlaying) { // the last part sounds like an exhausted groan
						 if (GlobalValues.Instance.gender == PlayerBody.Gender.MALE) {
							 GetComponent<AudioSource>().PlayOneShot(maleBreathAudioClip);
						 } else {
							 GetComponent<AudioSource>().PlayOneShot(femaleBreathAudioClip);
						 }
					}
					showActionProgress(LanguageManager.Instance.GetTextValue("UI.Ingame.CarPushing"), percentage);
				}
				else if (isInsideCar && localCar.isOnGround()) {
					insideCarCrosshair.SetActive(false);
					CarTornado.InteriorObjectSelected interiorObjectSelected = CarTornado.InteriorObjectSelected.NONE;
					// A repeat needs a non-empty last message from under 30 s ago, the
					// walkie-talkie panel closed, no pause, and a dot above 0.9975, about 4°.
					if (!askWalkieTalkieRepeat && Time.time-localCar.lastWalkieTalkieTime<30f
						&& !localCar.carWalkieTalkieUIObject.activeInHierarchy
						&& localCar.lastWalkieTalkieText != null && localCar.lastWalkieTalkieText.Length >0
						&& !gameController.isPause) {
						Vector3 heading = localCar.carWalkieTalkieMeshObject.transform.position - mainCamera.transform.position;
						Vector3 directionNorm = heading.normalized;
						float   dot = Vector3.Dot(directionNorm, mainCamera.transform.forward);
						if (dot > 0.9975f) {
							interiorObjectSelected = CarTornado.InteriorObjectSelected.WALKIE_TALKIE;
							showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarWalkieTalkie.Repeat"));
							if (pushInteractButton()) {
								think(LanguageManager.Instance.GetTextValue("Player.Speak.WalkieTalkieAskToRepeat"));
								askWalkieTalkieRepeat = true;
							}
						}
					}
					if (interiorObjectSelected == CarTornado.InteriorObjectSelected.NONE) {
						// check if can use laptop
						if (Mathf.Abs(localCar.getSpeed()) < 5f || !localCar.photonView.isMine) {
							// The laptop is usable when the car is nearly stopped (|speed| < 5) or
							// the player does not own the car. Aiming within about 11° (dot 0.98)
							// offers it and, on press, sends fixed values to the vehicle input
							// before opening the menu; 0.9 to 0.98 only shows the optional
							// crosshair.
							Vector3 heading = localCar.carLaptopScreen.transform.position - mainCamera.transform.position;
							Vector3 directionNorm = heading.normalized;
							float   dot = Vector3.Dot(directionNorm, mainCamera.transform.forward);
							if (dot > 0.98f && !gameController.isPause) {
								interiorObjectSelected = CarTornado.InteriorObjectSelected.LAPTOP;
								showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarLaptop"));
								if (pushInteractButton()) {
							   		localCar.GetComponent<EVP.VehicleInput>().updateVehicleControl(0f, 1, 0, 0);
									gameController.toggleLaptopMenu();
								}
							}
							else if (dot > 0.9f && GlobalValues.Instance.showInsideCarCrosshair && !gameController.laptopUIObject.activeInHierarchy) {
								insideCarCrosshair.SetActive(true);
							}
						}
					}
					// The selection, NONE included, is passed to the car every frame.
					localCar.selectInteriorObject(interiorObjectSelected);

					// check if can change seat or exit car
					if (interiorObjectSelected == CarTornado.InteriorObjectSelected.NONE && Mathf.Abs(localCar.getSpeed()) < 5f) {
						// Doors are offered only when nothing inside is selected and the car is
						// nearly stopped. The driver side is tested first with a wide 0.45 dot
						// (about 63°); switching seats needs 0.95 (about 18°), ownership of the
						// car and a free seat.
						Vector3 driverHeading = localCar.driverSpawn.position - mainCamera.transform.position;
						Vector3 copilotHeading = localCar.copilotSpawn.position - mainCamera.transform.position;
						Vector3 driverDirectionNorm = driverHeading.normalized;
						Vector3 copilotDirectionNorm = copilotHeading.normalized;
						float driverDot = Vector3.Dot(driverDirectionNorm, mainCamera.transform.forward);
						float copilotDot = Vector3.Dot(copilotDirectionNorm, mainCamera.transform.forward);
						if (driverDot > 0.45f) {
							if (isCarDriver) {
								// A blocked door shows a full bar instead of the exit prompt.
								if (localCar.isDriverSpawnBlocked()) {
									showActionProgress(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarDoorBlocked"), 1f);
								} else {
									showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarExit"));
									if (pushInteractButton()) {
										exitCarRPC(isCarDriver, false);
									}
								}
							}
							// change seat to driver
							else if (localCar.photonView.isMine && driverDot > 0.95f && localCar.isDriverSeatFree) {
								showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarChangeSeat"));
								if (pushInteractButton()) {
									changeCarSeatRPC(isCarDriver);
								}
							}
						} else if (copilotDot > 0.45f) {
							// exit from copilot seat
							if (!isCarDriver) {
								if (localCar.isCopilotSpawnBlocked()) {
									showActionProgress(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarDoorBlocked"), 1f);
								} else {
									showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarExit"));
									if (pushInteractButton()) {
										exitCarRPC(isCarDriver, false);
									}
								}
							}
							// change seat to copilot
							else if (localCar.photonView.isMine && copilotDot > 0.95f && localCar.isCopilotSeatFree) {
								showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarChangeSeat"));
								if (pushInteractButton()) {
									changeCarSeatRPC(isCarDriver);
								}
							}
						}
					}
				}
				else if (localCar.isRepairingEngine) {
					// While a repair or tire change runs, the car's own panel is hidden and its
					// percentage drives the player's bar.
					localCar.hideRepairUI = true;
					showActionProgress(LanguageManager.Instance.GetTextValue("UI.Ingame.CarRepairing"), localCar.getRepairDecimalPercent());
				}
				else if (localCar.isRepairingFlatTire) {
					localCar.hideChangingTireUI = true;
					showActionProgress(LanguageManager.Instance.GetTextValue("UI.Ingame.CarRepairingTire"), localCar.getRepairTireDecimalPercent());
				}
				else if (refillingCarFuel) {
					// Refuelling continues only while the player is on foot at the fuel trigger
					// with the photo camera down; otherwise it stops, and stopping away from a
					// station uses up one portable gas can.
					if (!gameController.snapshotScript.isCameraUp() && !isInsideCar && carInteractionType == CarPlayerTrigger.TriggerType.CAR_FUEL) {
					localCar.hideFuelUI        = true;
						if (GlobalValues.Instance.moneyEnabled() && localCar.insideFuelZone) {
							showMoneyCost(gameController.fuelPrice, LanguageManager.Instance.GetTextValue("UI.Ingame.FuelPriceSuffix"));
						}
						showActionProgress(LanguageManager.Instance.GetTextValue("UI.Ingame.CarFuelRefilling"), localCar.getFuelDecimalPercent());
						// Running out of money stops the pump. Otherwise fuelPrice is charged each
						// time the level rises by more than 4: with 10 saved, reaching 14.5
						// charges once and saves 14.5. Portable gas away from a station costs
						// nothing.
						if (GlobalValues.Instance.moneyEnabled() && GlobalValues.Instance.currentMoney.GetValue() < gameController.fuelPrice) {
							 // no money available to refuel
							 localCar.stopFuelRefill();
						 }
						 else if (savedRefillingFuel < localCar.fuel-4) {
						 	savedRefillingFuel = localCar.fuel;
							if (localCar.insideFuelZone) {
								gameController.spendMoney(gameController.fuelPrice);
							}
						}
					} else {
						if (!localCar.insideFuelZone) {
							localCar.changePortableGas(-1);
						}
						localCar.stopFuelRefill();
					}
				}
				else {
					// start refilling fuel
					if (carInteractionType == CarPlayerTrigger.TriggerType.CAR_FUEL &&
						((localCar.insideFuelZone && localCar.fuel < CarTornado.FuelRefillValue) ||
						(localCar.portableGasCount > 0 && localCar.fuel < CarTornado.FuelMaxValue*0.5f))) {
						// The refuel offer requires, at a station, a tank below FuelRefillValue
						// and, with portable gas, a tank below half of FuelMaxValue.
						if (carInteractionPosition != Vector3.zero) {
							Vector3 heading = carInteractionPosition - mainCamera.transform.position;
							Vector3 directionNorm = heading.normalized;
							float dot = Vector3.Dot(directionNorm, mainCamera.transform.forward);
							if (!gameController.snapshotScript.isCameraUp() && !isInsideCar && dot > 0.8f) {
								localCar.hideFuelUI        = true;
								if (localCar.insideFuelZone) {
									 showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarRefuel"));
								 } else {
									 showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractUsePortableGas"));
								 }
								 if (GlobalValues.Instance.moneyEnabled() && localCar.insideFuelZone) {
									 showMoneyCost(gameController.fuelPrice, "/G");
								 }
								 if (pushInteractButton()) {
									 // Money is checked only at a station and only on press.
									 if (localCar.insideFuelZone && GlobalValues.Instance.moneyEnabled() && GlobalValues.Instance.currentMoney.GetValue() < gameController.fuelPrice) {
										 // no money available to refuel
										 think(LanguageManager.Instance.GetTextValue("Player.Speak.NotEnoughMoney"));
									 } else {
										 // The starting level is saved so the first charge comes
										 // after 4 more units.
										 savedRefillingFuel = localCar.fuel;
										 localCar.startFuelRefill();
									 }
								 }
							}
						}
					}
					// change a flat tire
					if (localCar.photonView.isMine && localCar.hasFlatTires) {
						// Each wheel trigger maps to its index in flatTires (FL 0, FR 1, RL 2, RR
						// 3); a wheel that is not flat leaves -1 and shows nothing.
						if (carInteractionType == CarPlayerTrigger.TriggerType.CAR_WHEEL_FL ||
							carInteractionType == CarPlayerTrigger.TriggerType.CAR_WHEEL_FR ||
							carInteractionType == CarPlayerTrigger.TriggerType.CAR_WHEEL_RL ||
							carInteractionType == CarPlayerTrigger.TriggerType.CAR_WHEEL_RR) {
							Vector3 heading = carInteractionPosition - mainCamera.transform.position;
							Vector3 directionNorm = heading.normalized;
							float dot = Vector3.Dot(directionNorm, mainCamera.transform.forward);
							if (!gameController.snapshotScript.isCameraUp() && !isInsideCar && dot > 0.7f) {
								int flatTire = -1;
								if ( localCar.flatTires[0] && carInteractionType == CarPlayerTrigger.TriggerType.CAR_WHEEL_FL)
									flatTire = 0;
								if ( localCar.flatTires[1] && carInteractionType == CarPlayerTrigger.TriggerType.CAR_WHEEL_FR)
									flatTire = 1;
								if ( localCar.flatTires[2] && carInteractionType == CarPlayerTrigger.TriggerType.CAR_WHEEL_RL)
									flatTire = 2;
								if ( localCar.flatTires[3] && carInteractionType == CarPlayerTrigger.TriggerType.CAR_WHEEL_RR)
									flatTire = 3;
								if (flatTire != -1) {
									localCar.hideChangingTireUI = true;
									if (localCar.replacementTireCount > 0) {
										showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarFlatTire"));
										// A tire change steps the player 0.5 back from its facing,
										// NaN-safe, then crouches, pauses and locks the view on
										// the wheel.
										if (pushInteractButton()) {
											// Change player FPS position
											eventHandler.Position.Set(vp_MathUtility.NaNSafeVector3(eventHandler.Position.Get() - transform.forward * 0.5f, Vector3.zero));
											eventHandler.Crouch.TryStart(true);
											GameController.Instance.isPause = true;
											// Look at the car while the player is repairing the car
											initLookAt();
											localCar.changeTire(flatTire);
											GetComponent<AudioSource>().PlayOneShot(changingTireAudioClip);
										}
									}
									else
									{
										showActionProgress(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarNoReplacementTire"), 1f);
									}
								}
							}
						}
					}
					// check other interactions
					if (carInteractionPosition != Vector3.zero) {
						// The remaining car options share a 0.7 dot (about 46°) and need the
						// player on foot with the photo camera down.
						Vector3 heading = carInteractionPosition - mainCamera.transform.position;
						Vector3 directionNorm = heading.normalized;
						float dot = Vector3.Dot(directionNorm, mainCamera.transform.forward);
						if (!gameController.snapshotScript.isCameraUp() && !isInsideCar && dot > 0.7f) {
							// get in car
							if (carInteractionType == CarPlayerTrigger.TriggerType.DRIVER_SEAT && localCar.isDriverSeatFree) {
								// Both seat branches pass the same trigger test to enterCarRPC, so
								// the driver flag is true only for the driver trigger; running is
								// stopped first.
								showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarEnterDriver"));
								if (pushInteractButton()) {
									isRunning = false;
									enterCarRPC(carInteractionType == CarPlayerTrigger.TriggerType.DRIVER_SEAT);
								}
							} else if (carInteractionType == CarPlayerTrigger.TriggerType.COPILOT_SEAT && localCar.isCopilotSeatFree) {
								showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarEnterCopilot"));
								if (pushInteractButton()) {
									isRunning = false;
									enterCarRPC(carInteractionType == CarPlayerTrigger.TriggerType.DRIVER_SEAT);
								}
							} else {
								// Open/Close trunk or take pod
								if (carInteractionType == CarPlayerTrigger.TriggerType.CAR_TRUNK ||
									carInteractionType == CarPlayerTrigger.TriggerType.CAR_PODS) {
									// Check if the car is stuck in some mud
									if (localCar.photonView.isMine) {
										// Only the car's owner can use the rear: a car stuck in
										// mud offers pushing, an open trunk with pods offers
										// taking one, and otherwise the trunk toggles.
										if (localCar.isStuckInMud()) {
											showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractPushCar"));
											if (pushInteractButton()) {
												localCar.startPushingCar();
												initLookAt();
											}
										}
										// Take pod from car
										else if (carInteractionType == CarPlayerTrigger.TriggerType.CAR_PODS &&
											localCar.isTrunkOpen() && localCar.tornadoPodsCount > 0) {
											showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarTakePod"));
											if (pushInteractButton()) {
												localCar.changePod(-1);
												photonView.RPC("changeTransportingState", PhotonTargets.All, true);
												Fader.UnFade(Color.black, 2f);
												GetComponent<AudioSource>().PlayOneShot(takePodAudioClip);
											}
										} else {
											showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarToggleTrunk"));
											if (pushInteractButton()) {
												if (localCar.isTrunkOpen()) {
													GetComponent<AudioSource>().PlayOneShot(closeCarTrunkAudioClip);
												} else {
													GetComponent<AudioSource>().PlayOneShot(openCarTrunkAudioClip);
												}
												localCar.toggleCarTrunk();
											}
										}
									}
								}
								else if (carInteractionType == CarPlayerTrigger.TriggerType.CAR_HOOD &&
									localCar.photonView.isMine && localCar.health < localCar.maxHealth &&
									localCar.insideRepairZone) {
									 // Repair needs the hood trigger, ownership, damage and a
									 // repair zone; getDamagesMoneyCost is checked on press and
									 // spent as the repair starts.
									 localCar.hideRepairUI  = true;
									 if (localCar.isWrecked()) {
										showActionProgress(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarWrecked"), 1f);
									} else {
										showInteractMessage(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarRepair"));
										if (GlobalValues.Instance.moneyEnabled()) {
											showMoneyCost(localCar.getDamagesMoneyCost());
										}
										if (pushInteractButton()) {
											if (GlobalValues.Instance.moneyEnabled() && GlobalValues.Instance.currentMoney.GetValue() < localCar.getDamagesMoneyCost()) {
												// no money available to repair
												think(LanguageManager.Instance.GetTextValue("Player.Speak.NotEnoughMoney"));
											} else {
												initLookAt();
												localCar.repairCar();
												GetComponent<AudioSource>().PlayOneShot(repairingAudioClip);
												gameController.spendMoney(localCar.getDamagesMoneyCost());
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// give money to a close player
			if (closerPlayer != null && !isInsideCar && !closerPlayer.isInsideCar && closerPlayerDistance<5f && GlobalValues.Instance.currentMoney.GetValue()>moneyAmountToGive) {
				// Handing over money needs both players on foot, the other within 5 units, more
				// than moneyAmountToGive in hand, and no other prompt or bar this frame; aiming at
				// the other's camera within about 37° is enough.
				Vector3 heading = closerPlayer.mainCamera.transform.position - mainCamera.transform.position;
				Vector3 directionNorm = heading.normalized;
				float   dot = Vector3.Dot(directionNorm, mainCamera.transform.forward);
				if (dot > 0.8f && hideInteractionMessage && hideActionProgress) {
					showInteractMessage(string.Format(LanguageManager.Instance.GetTextValue("UI.Ingame.InteractOtherPlayer.GiveMoney"), moneyAmountToGive));
					if (pushInteractButton()) {
						giveMoney(moneyAmountToGive);
					}
				}
			}
		}

		// hide interface
		if (hideInteractionMessage) {
			// Anything not claimed by a show call this frame is hidden now, so this has to stay
			// after the whole interaction chain.
			playerInteractionUIObject.SetActive(false);
		}
		if (hideActionProgress) {
			playerActionProgressUIObject.SetActive(false);
		}
		if (hideMoneyCost) {
			moneyCostUIObject.SetActive(false);
		}

		#region Update tornado hints

		// show tooltips about tornadoes when near them
		if (gameController.closerRealTornado != null && gameController.closerRealTornado.isTouchingGround() && gameController.closerRealTornado.state==Tornado.TornadoState.ENABLED) { // ignore empty space case
			// Within 150 units a moving tornado (speed over 2) gives one warning when the wind
			// vector and the camera-to-tornado direction nearly cancel (sum shorter than 0.7), so
			// the wind points back from the tornado, and the player looks at it within about 26°.
			if (gameController.closerRealTornadoDistance < 150f) {
				// the tornado is coming towards the player
				if (!warningDistance && gameController.closerRealTornado.GetComponent<NoiseMove>().currentSpeed>2f) {
					// is looking at the tornado
					Vector3 tornadoDirection = gameController.closerRealTornado.tornadoColumn.transform.position - mainCamera.transform.position;
					tornadoDirection = tornadoDirection.normalized;
					float tornadoWindDirection = (gameController.getWindDirectionInVector3()+ tornadoDirection).magnitude;
					// is coming towards the player
	                if (tornadoWindDirection < 0.7f) {
						float   dot = Vector3.Dot(tornadoDirection, mainCamera.transform.forward);
						if (dot > 0.9f) {
		                    think(LanguageLoader.randomLanguageText("Player.Speak.ComingTornado"));
		                    warningDistance = true;
		                }
		            }
	            }
	        } else {
				warningDistance = false;
	        }
			// Looking at an undiscovered tornado within about 26° inside discoverTornadoDistance
			// discovers it.
			if (!gameController.closerRealTornado.discovered && gameController.closerRealTornadoDistance < gameController.discoverTornadoDistance) {
				// is looking at the tornado
				Vector3 tornadoDirection = gameController.closerRealTornado.tornadoColumn.transform.position - mainCamera.transform.position;
				tornadoDirection = tornadoDirection.normalized;
				float   dot = Vector3.Dot(tornadoDirection, mainCamera.transform.forward);
				if (dot > 0.9f) {
					gameController.discoverTornado();
				}
			}
			// player discovered new tornado category after the change
			if (gameController.closerRealTornado.playerDiscoverCategoryChange && gameController.closerRealTornadoDistance < gameController.discoverTornadoDistance) {
				// is looking at the tornado
				Vector3 tornadoDirection = gameController.closerRealTornado.tornadoColumn.transform.position - mainCamera.transform.position;
				tornadoDirection = tornadoDirection.normalized;
				float   dot = Vector3.Dot(tornadoDirection, mainCamera.transform.forward);
				if (dot > 0.9f) {
					// show speak
					if (gameController.closerRealTornado.categoryModifier > 0) {
						// A categoryModifier above 0 reads as stronger; the flag is then cleared
						// so the remark comes once per change.
						think(LanguageManager.Instance.GetTextValue("Player.Speak.DiscoverTornadoCategoryChange.Stronger"));
					} else {
						think(LanguageManager.Instance.GetTextValue("Player.Speak.DiscoverTornadoCategoryChange.Weaker"));
					}
					gameController.closerRealTornado.playerDiscoverCategoryChange = false;
				}
			}
		}
		// hide player think
		if (playerThoughtTimeRemaining > 0) {
			playerThoughtTimeRemaining -= Time.deltaTime;
			if (playerThoughtTimeRemaining <= 0) {
				playerThoughtUIObject.SetActive(false);
				playerThoughtLabelText.text = string.Empty;

				// A pending walkie-talkie repeat fires only when the player's question has
				// finished showing.
				if (askWalkieTalkieRepeat) {
					askWalkieTalkieRepeat = false;
					if (localCar != null) {
						localCar.walkieTalkieSpeak( localCar.lastWalkieTalkieText );
					}
				}
			}
		}

		// fly inside tornado
		if (isInsideTornado) {
			// Until the player is above tornadoYPosition, each frame adds an impulse of
			// enterTornadoForce toward it on the Rigidbody from changeControllersEnterTornado.
			// Staying 20 s without ever flying kills; once flying, OnCollisionEnter kills on
			// terrain contact.
			if (!isFlying) {
				// check if is on air
				if (transform.position.y > tornadoYPosition.y) {
					isFlying = true;
				}
				// check if it doesn't have forces added on this instance
				if (GetComponent<Rigidbody>() != null) {
					// improve the player entering force by moving him to the tornado position
					Vector3 heading = tornadoYPosition - transform.position;
					heading = heading.normalized;
					GetComponent<Rigidbody>().AddForce(heading*enterTornadoForce, ForceMode.Impulse);
				}
			}
			// kill player if the player is inside the tornado for a long time
			isInsideTornadoTimer += Time.deltaTime;
			if (isInsideTornadoTimer > maxInsideTornadoTime && !isFlying) {
				Die();
			}
		}

		#endregion

	}

	[PunRPC]
	private void houseAlerted(int photonId) {
		// Runs on every client; finds the house by its view ID and marks it alerted.
		House house = PhotonView.Find(photonId).GetComponent<House>();
		house.setAlerted();
	}

	private bool pushInteractButton() {
    // True only on the frame the Interact button goes down, and never while paused or inside a
    // tornado.
    return rewiredPlayer.GetButtonDown("Interact") && !gameController.isPause && !isInsideTornado;
	}

	// remove pod from ground
	public void cancelPlacingPod() {
		// Undoes placing: destroys the networked pod, puts a pod back in hand on every client,
		// lifts the pause and stops the sound; does nothing when no placing is running.
		if (isPlacingPodOnGround) {
			if (activatingPod) {
				PhotonNetwork.Destroy(activatingPod.gameObject);
			}
			photonView.RPC("changeTransportingState", PhotonTargets.All, true);
			isPlacingPodOnGround = false;
			GameController.Instance.isPause = false;
			GetComponent<AudioSource>().Stop();
		}
	}

	/// <summary>
	/// Called with false while fuel flows: starts the looped pump sound and sets refillingCarFuel,
	/// but only when the audio source is idle. Called with true: stops the loop and, if a refill
	/// was running, plays the end clip and counts one REFUEL mission step.
	/// </summary>
	public void carFuelRefill(bool hasEnded) {
		if (hasEnded) {
			gameObject.GetComponent<AudioSource>().Stop();
			gameObject.GetComponent<AudioSource>().loop = false;
			gameObject.GetComponent<AudioSource>().clip = null;
			if (refillingCarFuel) {
				gameObject.GetComponent<AudioSource>().PlayOneShot(endRefuelAudioClip);
				gameController.updateMissionObjective(MissionValues.MissionObjective.REFUEL, 1);
			}
			refillingCarFuel = false;
		} else {
			if (!gameObject.GetComponent<AudioSource>().isPlaying) {
				refillingCarFuel = true;
				gameObject.GetComponent<AudioSource>().clip = refuellingAudioClip;
				gameObject.GetComponent<AudioSource>().loop = true;
				gameObject.GetComponent<AudioSource>().Play();
			}
		}

	}

	public void playMoneyAudioClip() {
		GetComponent<AudioSource>().PlayOneShot(moneyAudioClip);
	}

	/// <summary>
	/// Takes the pod out of the hand on all clients and network-spawns one 2 units ahead at ground
	/// height, found by a ray down (Terrain, Default, Road) or else up (any layer); with no hit the
	/// player's own height is used. The pod is linked to the local car, and grass is cleared to 0
	/// under the player and, three times as wide, under the pod.
	/// </summary>
	private void placePodOnGround() {
		photonView.RPC("changeTransportingState", PhotonTargets.All, false);
		RaycastHit hit = new RaycastHit();
		int layerMask = LayerMask.GetMask("Terrain", "Default", "Road");
		Vector3 floorPosition = transform.position;
		if (Physics.Raycast(transform.position, -transform.up, out hit, Mathf.Infinity, layerMask))
			floorPosition = new Vector3(this.transform.position.x, hit.point.y, this.transform.position.z);
		else if (Physics.Raycast(transform.position, transform.up, out hit, Mathf.Infinity))
			floorPosition = new Vector3(this.transform.position.x, hit.point.y, this.transform.position.z);
		floorPosition = floorPosition + transform.forward*2;
		activatingPod = PhotonNetwork.Instantiate(tornadoPodPrefab.name, floorPosition, transform.rotation, 0);
		activatingPod.GetComponent<TornadoPod>().attachedCar = gameController.getLocalCar();
		removeTerrainDetails(transform.position, terrainGrassSize, 0);
		removeTerrainDetails(floorPosition, terrainGrassSize*3, 0);
	}

	/// <summary>
	/// Drives SmoothLookAt while a pod is being placed or while the car is being repaired, pushed
	/// or having a tire changed, so the camera stays on the work.
	/// </summary>
	private void OnGUI() {
		if (isPlacingPodOnGround) {
			SmoothLookAt(activatingPod.GetComponent<TornadoPod>().center.transform.position);
		}

		if (localCar != null && carInteractionPosition != Vector3.zero) {
			if (localCar.isRepairingEngine || localCar.isBeingPushed || localCar.isRepairingFlatTire) {
				SmoothLookAt(carInteractionPosition);
			}
		}
    }

		/// <summary>
		/// Scans GameController's other players for the nearest and stores it with its distance. A
		/// null entry is removed and ends the scan at once, so that pass may keep the previous
		/// result until the next pass a second later.
		/// </summary>
		private void updateCloserPlayer()
		{
			 closerPlayerDistance = -1f;
			 foreach (Player player in gameController.otherPlayers) {
				 if (player == null) { // odd case where the player is null but it is in the list
					 gameController.removeOtherPlayer(player);
					 break;
				 }
				 // Entries owned by this client are skipped unless they sit in a car.
				 if (player.photonView.isMine && !player.isInsideCar) continue;
				 float newDistance = Vector3.Distance(player.transform.position, transform.position);
	             if (closerPlayerDistance == -1f || newDistance < closerPlayerDistance) {
					 closerPlayerDistance = newDistance;
					 closerPlayer = player;
				 }
			 }
		}

	/// <summary>
	/// Both getters return 0 when no damage handler is attached.
	/// </summary>
	public float getCurrentHealth() {
		if (GetComponent<vp_FPPlayerDamageHandler>() == null) return 0;
		return GetComponent<vp_FPPlayerDamageHandler>().CurrentHealth;
	}

	public float getMaxHealth() {
		if (GetComponent<vp_FPPlayerDamageHandler>() == null) return 0;
		return GetComponent<vp_FPPlayerDamageHandler>().MaxHealth;
	}

	/// <summary>
	/// Adds health, capped at MaxHealth.
	/// </summary>
	public void addHealth(float amount) {
		if (GetComponent<vp_FPPlayerDamageHandler>() == null) return;
		GetComponent<vp_FPPlayerDamageHandler>().CurrentHealth = Mathf.Min(GetComponent<vp_FPPlayerDamageHandler>().CurrentHealth + amount, GetComponent<vp_FPPlayerDamageHandler>().MaxHealth);
	}

	/// <summary>
	/// Called from Update's hail section: heals 0.01 per second, or 0.02 in single-player missions,
	/// while alive, outside a tornado, and with health above 0 and below MaxHealth.
	/// </summary>
	private void recoverHealth() {
		if (GetComponent<vp_FPPlayerDamageHandler>() == null) return;
		if (!isInsideTornado && !isDead) {
			// player's recover if they are not inside tornadoes and not dead
			if (GetComponent<vp_FPPlayerDamageHandler>().CurrentHealth > 0 && GetComponent<vp_FPPlayerDamageHandler>().CurrentHealth < GetComponent<vp_FPPlayerDamageHandler>().MaxHealth) {
				if (GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION) {
					// mission mode recovers 2x faster
					GetComponent<vp_FPPlayerDamageHandler>().CurrentHealth += Time.deltaTime * 0.02f;
				} else {
					GetComponent<vp_FPPlayerDamageHandler>().CurrentHealth += Time.deltaTime * 0.01f;
				}
			}
		}
	}

	#region Photon callbacks

	public void showChatBubble(int authorId, string text) {
		// Only text whose author matches photonUserId is shown. In a car the car shows it for the
		// player's seat; otherwise the bubble replaces the name plate for 5 s.
		if (authorId == photonUserId) {
			if (isInsideCar && localCar != null) {
        localCar.showChatBubble(isCarDriver, text);
			} else {
				// Update UI
				playerChatBubbleLabelText.text = text;
				playerChatTimeRemaining = playerChatDurationInSeconds;
				playerChatBubbleUIObject.SetActive(true);
				playerNameBackground.gameObject.SetActive(false);
			}
		}
	}

	#endregion

	#region make states

	public void setIsRunning(bool running) {
		// Update drains stamina while this is true and refills it while false.
		isRunning = running;
	}

	public bool canRun() {
		return canBeRunning;
	}

	/// <summary>
	/// While invincible, showing the UI brings back the countdown instead of health and money;
	/// money appears only when enabled. Hiding clears all three.
	/// </summary>
	public void toggleGameUI(bool isEnabled) {
		if (isEnabled) {
			if (isInvincible) {
				invincibleTimeUIObject.SetActive(true);
			} else {
				healthUIObject.SetActive(true);
				moneyUIObject.SetActive(GlobalValues.Instance.moneyEnabled());
			}
		} else {
			healthUIObject.SetActive(false);
			moneyUIObject.SetActive(false);
			invincibleTimeUIObject.SetActive(false);
		}
	}

	#region online interaction

	private void showInteractMessage(string text) {
		// Each show method clears its hide flag so the hiding pass at the end of Update leaves the
		// panel on; the last call in a frame sets the text.
		hideInteractionMessage = false;
		playerInteractionLabelText.text = text;
		playerInteractionUIObject.SetActive(true);
    playerInteractionButton.SetActive(true);
	}

	private void showActionProgress(string text, float decimalPercent) {
		hideActionProgress = false;
		playerActionProgressLabelText.text = text;
		playerActionProgressUIObject.SetActive(true);
		// The bar is scaled on x by decimalPercent, so 0.5 shows half; 1 is used for full-width
		// notices.
		playerActionProgressBar.localScale = new Vector3(decimalPercent, playerActionProgressBar.transform.localScale.y, playerActionProgressBar.transform.localScale.z);
	}

	private void showMoneyCost(float moneyCost) {
		showMoneyCost(moneyCost, string.Empty);
	}

	private void showMoneyCost(float moneyCost, string suffix) {
		// A cost of 0 shows nothing. The label turns red when current money is below the cost and
		// white otherwise.
		if (moneyCost == 0) return;
		hideMoneyCost = false;
		moneyCostLabelText.text = moneyCost + suffix;
		moneyCostUIObject.SetActive(true);
		if (GlobalValues.Instance.currentMoney.GetValue() < moneyCost) {
			moneyCostLabelText.color = Color.red;
		} else {
			moneyCostLabelText.color = Color.white;
		}
	}

	[PunRPC]
	private void enterCar(int carId, bool isDriver) {
		// Runs on every client. All copies bind the car, set the seat flags, let the car register
		// the player and hide the walking body. Remote copies show the name on the car's seat
		// canvas and dress the seat character; the owner swaps the first-person camera for
		// VehicleMouseLook at a fixed seat height, disables walking and the photo script, updates
		// sound muffling and turns the flashlight off on all clients.
		localCar			= PhotonView.Find(carId).GetComponent<CarTornado>();
		isInsideCar			= true;
		isCarDriver			= isDriver;
		localCar.enterCar(this, isDriver, true);
		// local player
		if (body != null) {
			body.SetActive(false);
		}
		if (!photonView.isMine) {
			playerInfoCanvas.SetActive(false);
			localCar.showInfoCanvas(this, isDriver);
			if (isDriver) {
				localCar.DriverCharacter.updatePlayerBody(savedBodyValues);
			} else {
				localCar.CopilotCharacter.updatePlayerBody(savedBodyValues);
			}
		} else {
			eventHandler.Crouch.TryStop(true);
			eventHandler.Run.TryStop(true);
			Fader.UnFade(Color.black, 1f);
			mainCamera.GetComponent<vp_FPCamera>().enabled = false;
			mainCamera.GetComponent<VehicleMouseLook>().enabled = true;
			mainCamera.GetComponent<VehicleMouseLook>().Reset();
			mainCamera.transform.localPosition = new Vector3(0,1.75f,0.1f);
			changeCarControllersState(false);
			gameController.snapshotScript.enabled = false;
			reduceCarSounds();
			toggleFlashLightRPC(false);
		}
	}

	[PunRPC]
	private void exitCar(int carId, bool isDriver) {
		// Runs on every client and undoes enterCar. The owner also stops photo and probe uploads,
		// restores walking, lands on the first surface below or above, faces along the door's
		// spawn yaw and, as driver, stops the engine in a fuel or repair zone that still has work
		// to do. The car is then released, and a flagged explosion ends in Die.
		localCar			= PhotonView.Find(carId).GetComponent<CarTornado>();
		isInsideCar = false;
		isCarDriver	= false;
		localCar.exitCar(this, isDriver, true);
		// local player
		if (body != null) {
			body.SetActive(true);
		}
		if (!photonView.isMine) {
			playerInfoCanvas.SetActive(true);
			localCar.hideInfoCanvas(isDriver);
			if (isDriver) {
				localCar.DriverCharacter.deletePlayerBody();
			} else {
				localCar.CopilotCharacter.deletePlayerBody();
			}
		} else {
			Fader.UnFade(Color.black, 1f);
			gameController.snapshotScript.enabled = true;
			gameController.GetComponent<UploadData>().stopUploadingPhotos();
			gameController.GetComponent<UploadData>().stopUploadingProbeData();
			changeCarControllersState(true);
			mainCamera.GetComponent<VehicleMouseLook>().Reset();
			mainCamera.GetComponent<VehicleMouseLook>().enabled = false;
			mainCamera.GetComponent<vp_FPCamera>().enabled = true;
			// Set the player position safely
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(transform.position, -transform.up, out hit, Mathf.Infinity))
				transform.position = new Vector3(this.transform.position.x, hit.point.y, this.transform.position.z);
			else if (Physics.Raycast(transform.position, transform.up, out hit, Mathf.Infinity))
				transform.position = new Vector3(this.transform.position.x, hit.point.y, this.transform.position.z);
			// Set the player rotation correct for driver or copilot exit
			if (isDriver) {
				eventHandler.Rotation.Set( new Vector2(eventHandler.transform.rotation.eulerAngles.x, localCar.driverSpawn.eulerAngles.y));
				// stop the engine inside fuel or repair zones
				if (localCar.insideFuelZone && localCar.isEngineStarted && localCar.fuel < CarTornado.FuelRefillValue) {
					localCar.toggleEngineRPC(false);
				} else if (localCar.insideRepairZone && localCar.isEngineStarted && localCar.health < localCar.maxHealth) {
					localCar.toggleEngineRPC(false);
				}
			} else {
				eventHandler.Rotation.Set( new Vector2(eventHandler.transform.rotation.eulerAngles.x, localCar.copilotSpawn.eulerAngles.y));
			}

			localCar.playerEjectedRPC();
			localCar = null;
			reduceCarSounds();
			if (localCarHasExploded) {
				Die();
			}
		}
	}

	[PunRPC]
	private void changeCarSeat(int carId, bool isDriver) {
		// isDriver is the current seat and is flipped, so the player leaves that seat and takes
		// the other; remote copies move the name canvas and the seat character across.
		localCar			= PhotonView.Find(carId).GetComponent<CarTornado>();
		localCar.exitCar(this, isDriver, false);
		isDriver = isCarDriver = !isDriver;
		localCar.enterCar(this, isDriver, false);
		// local player
		if (!photonView.isMine) {
			playerInfoCanvas.SetActive(false);
			localCar.hideInfoCanvas(!isDriver);
			localCar.showInfoCanvas(this, isDriver);
			if (isDriver) {
				localCar.CopilotCharacter.deletePlayerBody();
				localCar.DriverCharacter.updatePlayerBody(savedBodyValues);
			} else {
				localCar.DriverCharacter.deletePlayerBody();
				localCar.CopilotCharacter.updatePlayerBody(savedBodyValues);
			}
		} else {
			Fader.UnFade(Color.black, 1f);
			mainCamera.GetComponent<VehicleMouseLook>().Reset();
		}
	}

	public void enterCarRPC(bool isDriver) {
		// localCar must already be set, by setInteractCar, before calling; its view ID tells every
		// client which car.
		photonView.RPC("enterCar", PhotonTargets.All, localCar.photonView.viewID, isDriver);
	}

	// Send exit information to all players
	public void exitCarRPC(bool isDriver, bool hasExploded) {
		// Stored before the RPC so the owner's exitCar can act on it; Die clears it and passes
		// false, so an exit started by Die does not call Die again.
		localCarHasExploded = hasExploded;
		photonView.RPC("exitCar", PhotonTargets.All, localCar.photonView.viewID, isDriver);
	}

	// Same as enter car
	public void changeCarSeatRPC(bool isDriver) {
		// isDriver is the seat being left; changeCarSeat flips it on every client.
		photonView.RPC("changeCarSeat", PhotonTargets.All, localCar.photonView.viewID, isDriver);
	}

	public void reduceCarSounds() {
		// Owner only: pitches each registered car modifier sound to 0.6 in a car with intact
		// windows and to 1 otherwise, dropping destroyed entries; iterating backwards keeps
		// removals from skipping items. The car and the ambient refresh follow the same state.
		if (!photonView.isMine) {
			return;
		}
		for (int i = gameController.carModifierSounds.Count-1;i>=0;i--) {
			AudioSource audioSource = gameController.carModifierSounds[i];
			if (audioSource == null) {
				gameController.carModifierSounds.Remove(audioSource);
			} else {
				audioSource.pitch = (isReducedVolume())? 0.6f: 1f;
			}
		}
		// apply to car too
		if (localCar != null) {
			localCar.reduceCarSounds(isReducedVolume());
		}
		gameController.ambientSoundRefresh = true;
	}

	private void OnCollisionEnter(Collision collision) {
		// if player is inside tornado and collide with terrain stop fly
		if (!isInsideTornado) return;
		if (collision.gameObject.layer == LayerMask.NameToLayer("Terrain") && isFlying) {
			Die();
		}
	}
	#endregion
	#endregion

	#region tornado methods
	public void enterCarTornado(Tornado tornado) {
		// Owner only; while the player sits in a car inside a tornado, it makes a remark at most
		// every 10 s.
		if (!photonView.isMine)     return;
		if (isInsideTornado) return;
		if (Time.time-insideCarTornadoTime>10f) {
			insideCarTornadoTime = Time.time;
			think(LanguageLoader.randomLanguageText("Player.Speak.EnterCarTornado"));
		}
	}

	public void enterTornado(Tornado tornado) {
		if (!photonView.isMine)     return;
		// Marks the tornado area; Update then checks each frame whether the player is exposed to
		// it.
		nearTornado = tornado;
		isNearTornado = true;
	}

	public void liftedByTornado(Tornado tornado) {
		// Owner only, and skipped when already inside, invincible or at zero health. A pod being
		// placed becomes solid where it is, and a carried pod is dropped. tornadoYPosition sits
		// 60% of the way from the centre target down toward the player: centre y 100 and player y
		// 0 give 40. Physics then takes over the player.
		if (!photonView.isMine)     return;
		if (isInsideTornado) return;
		if (isInvincible)    return;
		if (GetComponent<vp_FPPlayerDamageHandler>().CurrentHealth <= 0) return;
		if (isPlacingPodOnGround && activatingPod != null)  {
			activatingPod.GetComponent<Collider>().enabled = true;
		}
		if (transportPod) {
			// player screwed, their pod is lost.
			placePodOnGround();
			if (activatingPod != null) {
				activatingPod.GetComponent<Collider>().enabled = true;
			}
		}
		isPlacingPodOnGround = false;
		eventHandler.Crouch.TryStop(true);
		gameController.vibrate(1f, 0.5f);
		tornadoYPosition = new Vector3(tornado.centerCameraTarget.transform.position.x, tornado.centerCameraTarget.transform.position.y- ((tornado.centerCameraTarget.transform.position.y-transform.position.y)*0.6f), tornado.centerCameraTarget.transform.position.z);
		think(LanguageLoader.randomLanguageText("Player.Speak.EnterTornado"));
		gameController.snapshotScript.MoveCameraDownInstantly();
		isInsideTornadoTimer = 0f;
		isInsideTornado     = true;
		// change player controllers
		changeControllersEnterTornado(tornado);
	}

	public void exitTornado() {
		// Leaves the area only; a player already lifted stays inside until respawn clears
		// isInsideTornado.
		isNearTornado = false;
		nearTornado   = null;
	}
	#endregion

	#region Utils

	public float getMass() {
		// Base mass, scaled per tornado category in changeControllersEnterTornado.
		return 75;
	}

	public void giveMoney(int moneyAmount) {
    // Spends locally, then asks closerPlayer's owner to add the same amount; closerPlayer must be
    // set.
    GetComponent<AudioSource>().PlayOneShot(moneyAudioClip);
    gameController.spendMoney(moneyAmount);
    closerPlayer.receiveMoneyRPC(moneyAmount);
	}

	private void receiveMoneyRPC(int moneyAmount) {
		// Called on the other player's object, so photonView.owner is that player's client and
		// only it runs receiveMoney.
		photonView.RPC("receiveMoney", photonView.owner, moneyAmount);
	}

	[PunRPC]
	private void receiveMoney(int moneyAmount) {
		gameController.earnMoney(moneyAmount);
	}

	[PunRPC]
	private void changeTransportingState(bool isTransporting) {
		// Runs on every client. Carrying creates a local pod model at the hand once, only when the
		// hand point exists, scaled by the inverse of the player's scale so it keeps the prefab's
		// size; not carrying destroys it.
		transportPod = isTransporting;
		if (transportPod) {
			// Place pod in transport hand - in other instances create the pod in the transport position
			if (transportingObject == null && transportPosition != null) {
				transportingObject = Instantiate(tornadoPodPrefab, transportPosition.position, Quaternion.identity, transportPosition);
				transportingObject.transform.localPosition = Vector3.zero;
				transportingObject.transform.localEulerAngles = Vector3.zero;
				transportingObject.transform.localScale = new Vector3(1/transform.localScale.x, 1/transform.localScale.y, 1/transform.localScale.z);
			}
		} else {
			Destroy(transportingObject);
		}
	}

	public void carDamage(float damageAmount) {
		// Only hits above 600 hurt the player, at 0.5% of their size: a 700 hit deals 3.5.
		if (!photonView.isMine)     return;
		// damage value when exploding the car
		if (damageAmount > 600) { // max damage is > 700
			damage(damageAmount * 0.005f);
		}
	}

	///<summary>
	/// Die method
	/// Called always when the player dies, invokes the death sequence
	///</summary>
	public void DieRPC()
	{
	   // nessesary to use rpc in case the player dies inside a car
	   photonView.RPC("Die", PhotonTargets.All);
	}

	[PunRPC]
	private void Die()
	{
	   // Runs everywhere but acts only on the owner, never while invincible, and once until
	   // respawn. It puts the camera away, drops a carried pod, leaves the car by RPC, announces
	   // the death in chat, adds a DEATH score and deals damage equal to MaxHealth.
	   if (!photonView.isMine) return;
	   if (isInvincible)       return;
	   if (isDead)       return;

	   // Move camera down to check if there's no ground where spawn the player
	   eventHandler.UseCamera.TryStop(true);
	   gameController.snapshotScript.MoveCameraDownInstantly();

	   // Cleared before exiting so exitCar does not call Die again.
	   localCarHasExploded = false;
	   if (transportPod) {
	       placePodOnGround();
	   }
	   if (localCar != null && isInsideCar) {
			exitCarRPC(isCarDriver, false);
	   }
	   gameController.vibrate(1f, 1f);
	   isDead = true;
	   gameController.sendChatInfoText(string.Format(LanguageManager.Instance.GetTextValue("UI.Ingame.Chat.PlayerDie"), PhotonNetwork.player.NickName));
	   ScoreExtensions.AddScore(PhotonNetwork.player, 1, GameController.ScoreEvent.DEATH);
	   GetComponent<vp_FPPlayerDamageHandler>().Damage(GetComponent<vp_FPPlayerDamageHandler>().MaxHealth);
	}
	#endregion

	///<summary>
	/// Called by PlayerRespawner when the player is back at a respawn point: alive again, out of any
	/// tornado, and invincible for respawnInvincibleTime seconds
	///</summary>
	public void respawn()
	{
		// Controllers are restored only if the player died inside a tornado; damage stays off
		// until Update ends invincibility.
		if (isInsideTornado) {
			changeControllersExitTornado();
		}
		isDead = false;
		isInsideTornado = false;
		isFlying = false;
		isNearTornado = false;
		isInvincible = true;
		isInvincibleTimer = 0f;
		GetComponent<vp_FPPlayerDamageHandler>().enabled = false;
		healthUIObject.SetActive(false);
		invincibleTimeUIObject.SetActive(gameController.isShowingUI);
	}

	#region player controll

	public void SmoothLookAt(Vector3 lookPoint)
	{
		// Damps the look point toward lookPoint with a smoothing time of LookDamping (0.3 s), then
		// writes the result back into vp_FPCamera.Angle so the camera's own angle matches the
		// forced view.
		vp_FPCamera cam = mainCamera.GetComponent<vp_FPCamera>();
		m_CurrentLookPoint = Vector3.SmoothDamp(m_CurrentLookPoint, lookPoint, ref m_LookVelocity, LookDamping);
		cam.transform.LookAt(m_CurrentLookPoint);
		// update angle x,y
		cam.Angle = new Vector2(cam.transform.eulerAngles.x, cam.transform.eulerAngles.y);
	}

	// This method is used to fix the camera while repairing the car
	public void initLookAt() {
		// Seeds the damped point one unit ahead of the camera, so the next SmoothLookAt starts
		// from the current view instead of the last target.
		vp_FPCamera cam = mainCamera.GetComponent<vp_FPCamera>();
		m_CurrentLookPoint = cam.transform.position+cam.transform.forward;
	}

	public void damage(float damageAmount) {
		// Owner only, ignored while invincible or dead; vibrates briefly and passes the amount to
		// the damage handler.
		if (!photonView.isMine)   return;
		if (isInvincible)         return;
		if (isDead)               return;
		gameController.vibrate(0.5f, 0.2f);
		GetComponent<vp_FPPlayerDamageHandler>().Damage(damageAmount);
	}

	[PunRPC]
	private void retrievePlayerPosition() {
		// The owner answers a remote copy's request by sending its position to all other clients,
		// where updatePosition sets it directly.
		photonView.RPC("updatePosition", PhotonTargets.Others, transform.position);
	}

	[PunRPC]
	private void updatePosition(Vector3 position) {
		transform.position = position;
	}
  #endregion

	#region collision detection
	private void checkBelowTerrain() {
		// If the player is below the sampled terrain surface, height plus terrain y, getOnGround
		// lifts them.
		if (transform.position.y < Terrain.activeTerrain.SampleHeight(transform.position) + Terrain.activeTerrain.transform.position.y) {
			getOnGround();
		}
	}

	private void checkMapSizeLimits() {
		// On foot only. The playable Rect's x and y are world x and z; crossing an edge puts the
		// player 1 unit back inside, so with xMax 500 an x of 503 becomes 499.
		if (isInsideCar) return;
		// collider over playable Square.x
		if (transform.position.x > GameController.Instance.getPlayableSquare().xMax) {
			transform.position = new Vector3(GameController.Instance.getPlayableSquare().xMax-1f, transform.position.y, transform.position.z);
		} else if (transform.position.x < GameController.Instance.getPlayableSquare().xMin) {
			transform.position = new Vector3(GameController.Instance.getPlayableSquare().xMin+1f, transform.position.y, transform.position.z);
		}
		// collider over playable Square.y
		if (transform.position.z > GameController.Instance.getPlayableSquare().yMax) {
			transform.position = new Vector3(transform.position.x, transform.position.y, GameController.Instance.getPlayableSquare().yMax-1f);
		} else if (transform.position.z < GameController.Instance.getPlayableSquare().yMin) {
			transform.position = new Vector3(transform.position.x, transform.position.y, GameController.Instance.getPlayableSquare().yMin+1f);
		}
	}

	#endregion

	#region change controllers

	// this is used to disable every collider on this player when enter inside a tornado to avoid car collisions
	private void disableChildrenColliders(Transform parentTransform) {
	    // Disables every Collider on the transform and on all its descendants, depth first.
	    if (parentTransform.GetComponent<Collider>() != null) {
	        foreach (var c in parentTransform.GetComponents<Collider>()) {
	            c.enabled = false;
	        }
	    }
	    for (int i = 0; i < parentTransform.childCount; i++) {
	        // Recursively go down the hierarchy
	        disableChildrenColliders(parentTransform.GetChild(i));
	    }
	}


	/// <summary>
	/// Hides the body, stops the first-person camera and the tornado controller set, then makes the
	/// player a free Rigidbody with gravity. Mass and entry impulse grow with category: EF0 75 and
	/// 300, EF3 450 and 600, EF5 750 and 800. A capsule collider of height 2 is added if missing,
	/// and it is enabled.
	/// </summary>
	private void changeControllersEnterTornado(Tornado tornado) {
		// Remove player visibility when using camera
		body.SetActive(false);
		mainCamera.GetComponent<vp_FPCamera>().enabled = false;
		changeTornadoControllersState(false);
		// adds gravity physics to the player
		Rigidbody player_rigidbody = GetComponent<Rigidbody>();
		if (player_rigidbody == null) {
			player_rigidbody = gameObject.AddComponent<Rigidbody>();
		}
		player_rigidbody.constraints = RigidbodyConstraints.None;
		player_rigidbody.useGravity = true;
		switch (tornado.category) {
			case Tornado.TornadoCategory.EF0:
			player_rigidbody.mass = getMass();
			enterTornadoForce = 300;
			break;
			case Tornado.TornadoCategory.EF1:
			player_rigidbody.mass = getMass()*2;
			enterTornadoForce = 400;
			break;
			case Tornado.TornadoCategory.EF2:
			player_rigidbody.mass = getMass()*4;
			enterTornadoForce = 500;
			break;
			case Tornado.TornadoCategory.EF3:
			player_rigidbody.mass = getMass()*6;
			enterTornadoForce = 600;
			break;
			case Tornado.TornadoCategory.EF4:
			player_rigidbody.mass = getMass()*8;
			enterTornadoForce = 700;
			break;
			case Tornado.TornadoCategory.EF5:
			player_rigidbody.mass = getMass()*10;
			enterTornadoForce = 800;
			break;
		}
		// add collider to the player
		CapsuleCollider player_capsule = GetComponent<CapsuleCollider>();
		if (player_capsule == null) {
			player_capsule = gameObject.AddComponent<CapsuleCollider>();
			player_capsule.height = 2;
		}
		player_capsule.enabled = true;
	}

	/// <summary>
	/// Reverses changeControllersEnterTornado: body and camera back, controllers on, Rigidbody
	/// destroyed and capsule disabled.
	/// </summary>
	private void changeControllersExitTornado() {
		// Local player character objects
		// Body
		body.SetActive(true);
		mainCamera.GetComponent<vp_FPCamera>().enabled = true;

		changeTornadoControllersState(true);
		// Remove physics gravity from player capsule
		if (GetComponent<Rigidbody>() != null)         Destroy(GetComponent<Rigidbody>());
		CapsuleCollider player_capsule = GetComponent<CapsuleCollider>();
		if (player_capsule != null)   {
			player_capsule.enabled = false;
		}
	}

	private void changeCarControllersState(bool isEnabled) {
    // Toggles the CharacterController and PlayerInput when present; used when taking or leaving a
    // car seat.
    if (gameObject.GetComponent<CharacterController>()) {
      gameObject.GetComponent<CharacterController>().enabled = isEnabled;
    }
    if (gameObject.GetComponent<PlayerInput>()) {
      gameObject.GetComponent<PlayerInput>().enabled         = isEnabled;
    }
	}

	// Enables or Disables some controllers on the client side, required for online games to avoid interferences
	private void changeOnlineControllerState(bool isEnabled) {
    // Remote copies call this with false in Start and on every Update, covering input, movement,
    // the respawner, the damage handler and footsteps.
    if (gameObject.GetComponent<PlayerInput>()) {
      gameObject.GetComponent<PlayerInput>().enabled         = isEnabled;
    }
		// avoids player moving controller
    if (gameObject.GetComponent<CharacterController>()) {
      gameObject.GetComponent<CharacterController>().enabled = isEnabled;
    }
    if (gameObject.GetComponent<PlayerRespawner>()) {
			gameObject.GetComponent<PlayerRespawner>().enabled     = isEnabled;
    }
    // player damage manager
    if (gameObject.GetComponent<vp_FPPlayerDamageHandler>()) {
			gameObject.GetComponent<vp_FPPlayerDamageHandler>().enabled = isEnabled;
    }
    // avoids footsteps sounds
    if (gameObject.GetComponentInChildren<vp_PlayerFootFXHandler>()) {
      gameObject.GetComponentInChildren<vp_PlayerFootFXHandler>().enabled = isEnabled;
    }
  }

	private void changeTornadoControllersState(bool isEnabled) {
		// Tornado flight toggles the car set plus the respawner, the first-person controller and
		// the event handler.
		changeCarControllersState(isEnabled);
		if (gameObject.GetComponent<PlayerRespawner>()) {
			gameObject.GetComponent<PlayerRespawner>().enabled     = isEnabled;
		}
		if (gameObject.GetComponent<vp_FPController>()) {
    	gameObject.GetComponent<vp_FPController>().enabled     = isEnabled;
		}
    if (eventHandler != null) {
      eventHandler.enabled = isEnabled;
		}
	}
	#endregion

	#region speak methodss
	public void think (string text) {
		// Shows a thought for 3 s, replacing any current one; ignored while dead or inside a
		// tornado.
		if (isDead || isInsideTornado) return;
		playerThoughtLabelText.text = text;
		playerThoughtTimeRemaining = playerThoughtDurationInSeconds;
		playerThoughtUIObject.SetActive(true);
	}

	#endregion

	#region score methods

	public void photoTaken(int photoScore) {
		// Adds the photo score, reports it as a mission objective and, outside single-player
		// missions, saves it as money.
		ScoreExtensions.AddScore(PhotonNetwork.player, photoScore, GameController.ScoreEvent.PHOTO);
		gameController.updateMissionObjective(MissionValues.MissionObjective.SINGLE_PHOTO_SCORE, photoScore);
		if (GlobalValues.Instance.gameType != GlobalValues.GameType.SINGLEPLAYER_MISSION) {
			gameController.savePhotosMoney(photoScore);
		}
	}

	public void podDataCapture(int dataScore) {
		// Adds the probe score and, outside single-player missions, saves it as money.
		ScoreExtensions.AddScore(PhotonNetwork.player, dataScore, GameController.ScoreEvent.POD);
		if (GlobalValues.Instance.gameType != GlobalValues.GameType.SINGLEPLAYER_MISSION) {
			gameController.saveProbeDataMoney(dataScore);
		}
	}

	#endregion

	#region set get functions
	public bool isTransportingPod() {
		return transportPod;
	}

	public CarTornado getInteractCar() {
		return localCar;
	}

	public void setTornadoWindForce(float windForce) {
		tornadoWindForce = windForce;
	}

	// set car interaction is used to get and open doors and trunk
	public void setInteractCar(CarTornado car, CarPlayerTrigger interactionType) {
		// Stores the car and the trigger's type and look-at point; resetInteractCar clears all
		// three and the car's panel suppression.
		localCar = car;
		carInteractionType = interactionType.triggerType;
		carInteractionPosition = interactionType.lookAtPosition.position;
	}

	public void resetInteractCar() {
		if (localCar != null) {
			localCar.hideFuelUI     = false;
			localCar.hideRepairUI   = false;
			localCar.hideChangingTireUI  = false;
		}
		localCar = null;
		carInteractionType = CarPlayerTrigger.TriggerType.NONE;
		carInteractionPosition = Vector3.zero;
	}

	public void setInteractPod(TornadoPod pod) {
		interactPod = pod;
	}

	private void changePlayerColor(PunTeams.Team playerTeam) {
		// Red, blue, or neutral in free roaming; any other case keeps the current colour. The name
		// plate keeps its alpha, and map markers are tinted only on remote copies.
		Color playerColor = playerNameBackground.color;
		if (playerTeam == PunTeams.Team.red) {
			playerColor = GlobalValues.Instance.redTeamColor;
			if (!photonView.isMine) {
				mapMarker.GetComponent<MeshRenderer>().material.color = GlobalValues.Instance.redTeamColor;
			}
		}
		else if (playerTeam == PunTeams.Team.blue) {
			playerColor = GlobalValues.Instance.blueTeamColor;
			if (!photonView.isMine) {
				mapMarker.GetComponent<MeshRenderer>().material.color = GlobalValues.Instance.blueTeamColor;
			}
		}
		else if (GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING) {
			playerColor = GlobalValues.Instance.neutralTeamColor;
			if (!photonView.isMine) {
				mapMarker.GetComponent<MeshRenderer>().material.color = GlobalValues.Instance.neutralTeamColor;
			}
		}

		playerColor.a = playerNameBackground.color.a;
		playerNameBackground.color = playerColor;
	}

	// Need to reduce volume if the car windows are not broken
	public bool isReducedVolume() {
		return isInsideCar && localCar != null && !localCar.windowsAreBroken;
	}

	public void toggleFlashLightRPC(bool isEnabled) {
		photonView.RPC("toggleFlashLight", PhotonTargets.All, isEnabled);
	}

	public void toggleFlashLightRPC() {
		// Without an argument the light flips based on whether it is currently active in the
		// hierarchy.
		photonView.RPC("toggleFlashLight", PhotonTargets.All, !flashLight.activeInHierarchy);
	}

	[PunRPC]
	private void toggleFlashLight(bool isEnabled) {
		// Runs on all clients; the click plays only when switching on.
		flashLight.SetActive(isEnabled);
		if (isEnabled) {
			GetComponent<AudioSource>().PlayOneShot(flashlightAudioClip);
		}
	}

	#endregion

	#region Game instance methods

	private IEnumerator removeTerrainDetails() {
		// Every 0.1 s caps grass density at 1 around the player; it does nothing on remote copies,
		// whose gameController stays null.
		while (true) {
			removeTerrainDetails(transform.position, terrainGrassSize, 1);
			yield return new WaitForSeconds(0.1f);
		}

	}

	private void removeTerrainDetails(Vector3 position, int terrainDetailSize, int detailValue) {
		// Converts the world position to detail-map cells: x over terrain width times detailWidth,
		// z over terrain length times detailHeight, so x 250 on a 1000-wide terrain with 1024
		// cells gives 256. It reads a square of every detail layer centred there, lowers each cell
		// inside a diamond to at most detailValue and writes the layers back. Nothing happens when
		// the detail distance is 50 or less.
		if (gameController != null && gameController.terrain != null && gameController.terrain.detailObjectDistance > 50) {
			int terrainGrassTextures = gameController.terrain.terrainData.detailWidth;
			int terrainGrassPatches = gameController.terrain.terrainData.detailHeight;
			Vector3 localPosition = position-gameController.terrain.gameObject.transform.position;

			Vector3 splatPosition;
			splatPosition.x = localPosition.x / gameController.terrain.terrainData.size.x;
			splatPosition.y = localPosition.y / gameController.terrain.terrainData.size.y;
			splatPosition.z = localPosition.z / gameController.terrain.terrainData.size.z;
			int hPos = (int)(splatPosition.x * terrainGrassTextures);
			int wPos = (int)(splatPosition.z * terrainGrassPatches);
			int halfSize = terrainDetailSize / 2;

			int layers = gameController.terrain.terrainData.detailPrototypes.Length;

			// Get all layer matrix and update the detail density
			List<int[,]> detailsMatrix = new List<int[,]>();
			for (int i=0;i<layers;i++) {
				detailsMatrix.Add(gameController.terrain.terrainData.GetDetailLayer(hPos - halfSize, wPos - halfSize, terrainDetailSize, terrainDetailSize, i));
			}
			// this is the little cross that is divided by 4 parts, the indexes are +2,-2 and +1, -1
			for (int i = 0; i < terrainDetailSize; i++) {
				for (int j = 0; j < terrainDetailSize; j++) {
					// Cells within Manhattan distance size × 0.65 of the centre are thinned; for
					// size 5 (half 2) the limit 3.25 leaves out only the four corners, which are
					// at distance 4.
					if (Mathf.Abs(halfSize-j)+Mathf.Abs(halfSize-i) <= terrainDetailSize*0.65f) {
						for (int l = 0; l < layers; l++) {
							detailsMatrix[l][j, i] = Mathf.Min(detailValue, detailsMatrix[l][j, i]);
						}
					}
				}
			}

			// Update layers positions
			for (int i=0;i<layers;i++) {
				gameController.terrain.terrainData.SetDetailLayer(hPos - halfSize, wPos - halfSize, i, detailsMatrix[i]);
			}
		}
	}
	#endregion

	#region photon methods

	[PunRPC]
	private void retrievePlayerTeam() {
		// The owner replies to all other clients with its team.
		photonView.RPC("updatePlayerTeam", PhotonTargets.Others, PhotonNetwork.player.GetTeam());
	}

	[PunRPC]
	private void updatePlayerTeam(PunTeams.Team playerTeam) {
	    this.playerTeam = playerTeam;
	   	// On a copy of a teammate, the map marker is shown at 75% size with the team material and
	   	// 10 units lower; other copies hide it. The name plate is recoloured either way.
	   	if (playerTeam == PhotonNetwork.player.GetTeam() && !photonView.isMine) {
			mapMarker.SetActive(true);
			mapMarker.transform.localScale = initialMapMarkerScale * 0.75f;
	    	mapMarker.gameObject.GetComponent<MeshRenderer>().material = teamMapMarkerMaterial;
			mapMarker.GetComponent<MapMarker>().fixedYPosition = initialMapMarkerYPosition-10;
		} else {
	    	mapMarker.SetActive(false);
		}
		changePlayerColor(playerTeam);
	}

	#endregion

	// needed server side method to activate players
	private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// Writer and reader must keep the same eight values in the same order: position, rotation,
		// velocity, throttle, then the run, jump, crouch and camera flags. Inside a tornado the
		// transform pose replaces the controller's, since the Rigidbody moves the transform there.
		if (stream.isWriting) {
			// We own this player: send the others our data; send position when player is inside tornado
			if (isInsideTornado) {
				stream.SendNext(transform.position);
                stream.SendNext(new Vector2(transform.localEulerAngles.x, transform.localEulerAngles.y));
			} else {
				stream.SendNext(eventHandler.Position.Get());
				stream.SendNext(eventHandler.Rotation.Get());
			}
			stream.SendNext(eventHandler.Velocity.Get());
			stream.SendNext(eventHandler.MotorThrottle.Get());
			stream.SendNext(eventHandler.Run.Active);
			stream.SendNext(eventHandler.Jump.Active);
			stream.SendNext(eventHandler.Crouch.Active);
			stream.SendNext(eventHandler.UseCamera.Active);
		} else {
			// Network player, receive data
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Vector2)stream.ReceiveNext();
			// update FPP player data
			eventHandler.Velocity.Set((Vector3)stream.ReceiveNext());
			eventHandler.MotorThrottle.Set((Vector3)stream.ReceiveNext());
			eventHandler.Run.Active = (bool)stream.ReceiveNext();
			eventHandler.Jump.Active = (bool)stream.ReceiveNext();
			eventHandler.Crouch.Active = (bool)stream.ReceiveNext();
			eventHandler.UseCamera.Active = (bool)stream.ReceiveNext();
			// The first packet after enabling is applied directly; later ones are lerped in
			// Update.
			if (firstTake) {
				firstTake = false;
				eventHandler.Position.Set(correctPlayerPos);
				eventHandler.Rotation.Set(correctPlayerRot);
			}
		}
	}
}
