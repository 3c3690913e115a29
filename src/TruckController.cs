/*
 * Drives a vehicle's look: dust, rust and paint values on its materials, light emission, police
 * accessories, wheel bone rotation and the hinges of doors, hood and trunk. Awake caches material
 * instances from the first LOD renderer and the first wheel, so it must run before any setter.
 * Public setters only store flags or values. Each frame, Update ramps every light level into
 * lightsMat and copies LOD 0's materials onto every LOD. LateUpdate then eases the hinge bones
 * toward their open or closed rotation.
 */
using UnityEngine;

public class TruckController : MonoBehaviour {
	public Animator[] animators;
  public GameObject policeAccessories;

	public float DesiredWheelDirection = 1;
	public float WheelDirectionSpeed = 5;
	
	// Wheel turning
	public Transform[] WheelBones;
	/// <summary>
	/// Rest rotations captured in Awake; SetWheelAngle multiplies onto these, so angles are
	/// absolute and do not add up over calls.
	/// </summary>
	private Quaternion[] WheelBoneRotations;
	public GameObject[] Wheels;

	public GameObject[] truckMeshLODs;
	public Texture[] turnSignalsEmissiveTextures;

	private Transform selfTransform;
	private Material paintMat;
	private Material nonPaintMat;
	private Material accessoriesMat;
	private Material lightsMat;
	private Material interiorMat;
	private Material wheelMat;
	public Material paintTemplate;
	public Material policePaintTemplate;

	private float DustAmount = 0;
	/// <summary>
	/// Loop counter shared by the loops in Awake, SetWheelAngle, startTurnSignals and
	/// UpdateLODMaterials; a loop using it must not call another of these mid-loop.
	/// </summary>
	private int i;
	private float tmp;

	[HideInInspector]
	public float WheelAngle = 0f;

	/// <summary>
	/// Needs LOD 0's renderer to have at least five materials; slots 0, 1, 3 and 4 are cached and
	/// slot 2 is not.
	/// </summary>
	void Awake () {
		selfTransform = transform;
		Renderer r = truckMeshLODs[0].GetComponent<Renderer>();
		paintMat = r.materials[0];
		nonPaintMat = r.materials[1];
		lightsMat = r.materials[3];
		interiorMat = r.materials[4];
    if(policeAccessories) {
      accessoriesMat = policeAccessories.transform.GetComponent<Renderer>().material;
    }
		// The other wheels are given this same material, so one SetFloat on it changes every
		// wheel.
		wheelMat = Wheels[0].GetComponent<Renderer>().material;

		// Runs from index 1 to Length-2, so the last LOD is not set here; UpdateLODMaterials later
		// covers every entry.
		for (i = 1; i < truckMeshLODs.Length-1; i++) {
			r = truckMeshLODs[i].GetComponent<Renderer>();
			r.materials = truckMeshLODs[0].GetComponent<Renderer>().materials;
		}

		for (i = 1; i < Wheels.Length; i++) {
			r = Wheels[i].GetComponent<Renderer>();
			r.material = wheelMat;
		}

		WheelBoneRotations = new Quaternion[WheelBones.Length];
		for (i = 0; i < WheelBones.Length; i++) {
			WheelBoneRotations[i] = WheelBones[i].localRotation;
		}
	}

	void Update () {
		UpdateLights();
	}

	void LateUpdate () {
		UpdateDoors();
	}

	public void SetDesiredWheelDirection(float newDirection) {
		DesiredWheelDirection = newDirection;
	}
	/// <summary>
	/// Example: SetWheelAngle(30) called twice leaves each bone at its rest rotation turned 30
	/// degrees about local X, not 60.
	/// </summary>
	public void SetWheelAngle(float rotation) {
		WheelAngle = rotation;
		for (i = 0; i < WheelBones.Length; i++) {
			WheelBones[i].localRotation = WheelBoneRotations[i] * Quaternion.Euler(rotation, 0, 0);
		}
	}

	public void SetWheelDirectionSpeed(float newSpeed) {
		WheelDirectionSpeed = newSpeed;
	}

	/// <summary>
	/// Dust goes to the paint, body, accessory and wheel materials; rust below only to the paint.
	/// </summary>
	public void SetDust(float newVal) {

		paintMat.SetFloat("_DustAmount", newVal);
		nonPaintMat.SetFloat("_DustAmount", newVal);
    if(policeAccessories) {
      accessoriesMat.SetFloat("_DustAmount", newVal);
    }
		wheelMat.SetFloat("_DustAmount", newVal);
	}
	public void SetDustContrast(float newVal) {
		paintMat.SetFloat("_DustContrast", newVal);
		nonPaintMat.SetFloat("_DustContrast", newVal);
    if(policeAccessories) {
      accessoriesMat.SetFloat("_DustContrast", newVal);
    }
		wheelMat.SetFloat("_DustContrast", newVal);
	}
	public void SetRust(float newVal) {
		paintMat.SetFloat("_RustAmount", newVal);
	}
	public void SetRustContrast(float newVal) {
		paintMat.SetFloat("_RustContrast", newVal);
	}

	bool bIsPoliceCar = false;
	/// <summary>
	/// The flag flips even when there are no police accessories, and then nothing visible changes.
	/// paintMat is read back after the swap so later paint setters reach the material now in slot
	/// 0; values set on the previous one stay with it.
	/// </summary>
	public void ToggleIsPoliceCar () {
		bIsPoliceCar = !bIsPoliceCar;
		if (policeAccessories == null) {
			return;
		}
		if (bIsPoliceCar) {
			Renderer r = truckMeshLODs[0].GetComponent<Renderer>();
			Material[] mats;
			mats = r.materials;
			mats[0] = policePaintTemplate;
			r.materials = mats;
			paintMat = r.materials[0];
			UpdateLODMaterials();
			policeAccessories.SetActive(true);
		} else {
			Renderer r = truckMeshLODs[0].GetComponent<Renderer>();
			Material[] mats;
			mats = r.materials;
			mats[0] = paintTemplate;
			r.materials = mats;
			paintMat = r.materials[0];
			UpdateLODMaterials();
			policeAccessories.SetActive(false);
		}
	}

	public void updatePolicePaintTemplate() {
		Renderer r = truckMeshLODs[0].GetComponent<Renderer>();
		Material[] mats;
		mats = r.materials;
		mats[0] = policePaintTemplate;
		r.materials = mats;
		paintMat = r.materials[0];
		UpdateLODMaterials();
		if(policeAccessories) {
			policeAccessories.SetActive(true);
		}
	}

	/// <summary>
	/// Same paint as updateNormalPaintTemplate; only this one shows the police accessories.
	/// </summary>
	public void updateArmorPaintTemplate() {
		Renderer r = truckMeshLODs[0].GetComponent<Renderer>();
		Material[] mats;
		mats = r.materials;
		mats[0] = paintTemplate;
		r.materials = mats;
		paintMat = r.materials[0];
		UpdateLODMaterials();
		if(policeAccessories) {
			policeAccessories.SetActive(true);
		}
	}

	public void updateNormalPaintTemplate() {
		Renderer r = truckMeshLODs[0].GetComponent<Renderer>();
		Material[] mats;
		mats = r.materials;
		mats[0] = paintTemplate;
		r.materials = mats;
		paintMat = r.materials[0];
		UpdateLODMaterials();
		if(policeAccessories) {
			policeAccessories.SetActive(false);
		}
	}

	/// <summary>
	/// Index 0 is included and gets its own array back; every other LOD ends up with LOD 0's
	/// materials, so the values written into lightsMat and paintMat show on each LOD.
	/// </summary>
	void UpdateLODMaterials() {
		for (i = 0; i < truckMeshLODs.Length; i++) {
			Renderer r = truckMeshLODs[i].GetComponent<Renderer>();
			r.materials = truckMeshLODs[0].GetComponent<Renderer>().materials;
		}
	}

	bool isLightsOn = false;
	/// <summary>
	/// Only stored; the tail lights pick it up the next time setBrake runs.
	/// </summary>
	public void setLightsOn(bool enabled) {
		isLightsOn = enabled;
	}

	bool isBraking = false;
	/// <summary>
	/// Example: lights on, not braking: the tail is wanted at level 0.25, giving 2.5 with
	/// maxLightIntensity 10; braking raises it to 1.
	/// </summary>
	public void setBrake(bool enabled) {
		isBraking = enabled;
		SetTail(isBraking || isLightsOn);
	}

	/// <summary>
	/// side indexes turnSignalsEmissiveTextures; the yellow side and white tail lights are switched
	/// on with blinking, so they pulse instead of ramping.
	/// </summary>
	public void startTurnSignals(int side) {
		for (i = 0; i < truckMeshLODs.Length; i++) {
			Renderer r = truckMeshLODs[i].GetComponent<Renderer>();
			r.materials[3].SetTexture("_Emissive", turnSignalsEmissiveTextures[side] );
		}
		SetYellowSide(true);
		SetWhiteTail(true);
		bYellowSideBlink = true;
		bWhiteTailBlink = true;
	}
	/// <summary>
	/// The blink flags stay set, so switching these lights on again later makes them pulse until
	/// toggled.
	/// </summary>
	public void stopTurnSignals() {
		SetYellowSide(false);
		SetWhiteTail(false);
    }


	//		Lights
	//===============================================================

	private bool bWantsWhiteHeadlights = false;
	/// <summary>
	/// Each light keeps a wanted flag, a blink flag and a current level that UpdateIndividualLight
	/// moves each frame.
	/// </summary>
	private bool bWhiteHeadlightsBlink = false;
	private float currentWhiteHeadlights = 0;

	private bool bWantsRings = false;
	private bool bRingsBlink = false;
	private float currentRings = 0;

	private bool bWantsBottomYellow = false;
	private bool bBottomYellowBlink = false;
	private float currentBottomYellow = 0;

	private bool bWantsWhiteSide = false;
	private bool bWhiteSideBlink = false;
	private float currentWhiteSide = 0;

	private bool bWantsWhiteSub = false;
	private bool bWhiteSubBlink = false;
	private float currentWhiteSub = 0;

	private bool bWantsYellowSide = false;
	private bool bYellowSideBlink = false;
	private float currentYellowSide = 0;

	private bool bWantsTail = false;
	private bool bTailBlink = false;
	private float currentTail = 0;

	private bool bWantsWhiteTail = false;
	private bool bWhiteTailBlink = false;
	private float currentWhiteTail = 0;

	private bool bWantsWhiteSubHeadlights = false;
	private bool bWhiteSubHeadlightsBlink = false;
	private float currenWhiteSubHeadlights = 0;

	private bool bWantsSirens = false;
	
	private float currentSirensRed = 0;
	private float currentSirensBlue = 0;

	private bool bWantsFrontPoliceLights = false;
	private bool bFrontPoliceLightsBlink = false;
	private float currentFrontPoliceLights = 0;
	
	public float maxLightIntensity = 10;
	public int SirenBlinkSpeed = 1;

	public void UpdateLights () {
		UpdateIndividualLight(ref currentWhiteHeadlights, bWantsWhiteHeadlights, bWhiteHeadlightsBlink, "_WhiteHeadlights", 1, 3);
		UpdateIndividualLight(ref currentRings, bWantsRings, bRingsBlink, "_Rings", 1, 3);
		UpdateIndividualLight(ref currentBottomYellow, bWantsBottomYellow, bBottomYellowBlink, "_BottomYellowLights", 1, 3);
		UpdateIndividualLight(ref currentWhiteSide, bWantsWhiteSide, bWhiteSideBlink, "_WhiteSideLights", 1, 3);
		UpdateIndividualLight(ref currentWhiteSub, bWantsWhiteSub, bWhiteSubBlink, "_WhiteSubLights", 1, 3);
		UpdateIndividualLight(ref currentYellowSide, bWantsYellowSide, bYellowSideBlink, "_YellowSideLights", 1, 6);
		// Since the level only rises toward its cap, releasing the brake while at 1 clamps it at
		// once to 0.25.
		UpdateIndividualLight(ref currentTail, bWantsTail, bTailBlink, "_TailLights", isBraking ? 1 : 0.25f, 3);
		UpdateIndividualLight(ref currentWhiteTail, bWantsWhiteTail, bWhiteTailBlink, "_WhiteTailLights", 1, 6);
		UpdateIndividualLight(ref currenWhiteSubHeadlights, bWantsWhiteSubHeadlights, bWhiteSubHeadlightsBlink, "_WhiteSubHeadlights", 1, 3);

      if(policeAccessories != null) {
		UpdateFrontPoliceLights();
		UpdateSirens();
	}
		
		UpdateLODMaterials();
	}

	/// <summary>
	/// Blinking ignores maxLightValue: sin(Time.time * multiplier) with negative halves cut to 0.
	/// With 3 the cycle is about 2.1 s, half of it lit; with 6 about 1.05 s. Steady on ramps by 5
	/// per second up to the cap, so 0 to 1 takes 0.2 s. Off falls by 5 per second to 0. The result
	/// is scaled by maxLightIntensity.
	/// </summary>
	void UpdateIndividualLight (ref float lightValue, bool bShouldBeOn, bool bBlinks, string ParamName, float maxLightValue, int blinkTimeMultiplier) {
		if (bShouldBeOn) {
			if (bBlinks) {
				lightValue = Mathf.Sin(Time.time * blinkTimeMultiplier);
				if (lightValue < 0) {
					lightValue = 0;
				}
			} else {
				if (lightValue < maxLightValue) {
					lightValue += Time.deltaTime * 5;
				}
				if (lightValue > maxLightValue) {
					lightValue = maxLightValue;
				}
			}
		} else {
			if (lightValue > 0) {
				lightValue -= Time.deltaTime * 5;
				lightValue = Mathf.Clamp(lightValue, 0, maxLightValue);
			}
		}

		lightsMat.SetFloat(ParamName, lightValue * maxLightIntensity);
	}

	/// <summary>
	/// Blue lags red by 1.57 seconds of time, a quarter cycle at speed 1. Neither is clamped, so
	/// each channel gets negative values half the time; the peak is 3 * maxLightIntensity. When
	/// off, zero is written once and then skipped.
	/// </summary>
	void UpdateSirens() {
		if (bWantsSirens) {
			currentSirensRed = Mathf.Sin(Time.time * SirenBlinkSpeed);
			currentSirensBlue = Mathf.Sin((Time.time+1.57f) * SirenBlinkSpeed);
			accessoriesMat.SetFloat("_Red", currentSirensRed * maxLightIntensity * 3);
			accessoriesMat.SetFloat("_Blue", currentSirensBlue * maxLightIntensity * 3);
		} else {
			if (currentSirensBlue != 0 || currentSirensRed != 0) {
				currentSirensRed = 0;
				currentSirensBlue = 0;
				accessoriesMat.SetFloat("_Red", currentSirensRed);
				accessoriesMat.SetFloat("_Blue", currentSirensBlue);
			}
		}
	}

	/// <summary>
	/// Ramps by 1 per second and stops writing once it reaches 1, possibly slightly above;
	/// switching off drops straight to 0 with no fade.
	/// </summary>
	void UpdateFrontPoliceLights() {
		if (bWantsFrontPoliceLights) {
			if (currentFrontPoliceLights < 1) {
				currentFrontPoliceLights += Time.deltaTime;
				accessoriesMat.SetFloat("_White", currentFrontPoliceLights * maxLightIntensity);
			}
		} else {
			if (currentFrontPoliceLights != 0) {
				currentFrontPoliceLights = 0;
				accessoriesMat.SetFloat("_White", 0);
			}
		}
	}

	public void SetWhiteHeadlights(bool newState) {
		bWantsWhiteHeadlights = newState;
	}

	public void SetWhiteHeadlightsBlink() {
		bWhiteHeadlightsBlink = !bWhiteHeadlightsBlink;
	}

	public void SetRings(bool newState) {
		bWantsRings = newState;
	}

	public void SetRingsBlink() {
		bRingsBlink = !bRingsBlink;
	}

	public void SetBottomYellow(bool newState) {
		bWantsBottomYellow = newState;
	}

	public void SetBottomYellowBlink() {
		bBottomYellowBlink = !bBottomYellowBlink;
	}

	public void SetWhiteSide(bool newState) {
		bWantsWhiteSide = newState;
	}

	public void SetWhiteSideBlink() {
		bWhiteSideBlink = !bWhiteSideBlink;
	}

	public void SetWhiteSub(bool newState) {
		bWantsWhiteSub = newState;
	}

	public void SetWhiteSubBlink() {
		bWhiteSubBlink = !bWhiteSubBlink;
	}

	public void SetYellowSide(bool newState) {
		bWantsYellowSide = newState;
	}

	public void SetYellowSideBlink() {
		bYellowSideBlink = !bYellowSideBlink;
	}

	public void SetTail(bool newState) {
		bWantsTail = newState;
	}

	/// <summary>
	/// Returns the wanted flag, not the current brightness.
	/// </summary>
	public bool GetTail()
	{
		return bWantsTail;
	}

	public void SetTailBlink() {
		bTailBlink = !bTailBlink;
	}

	public void SetWhiteTail(bool newState) {
		bWantsWhiteTail = newState;
	}

	public void SetWhiteTailBlink() {
		bWhiteTailBlink = !bWhiteTailBlink;
	}

	public void SetWhiteSubHeadlights(bool newState) {
		bWantsWhiteSubHeadlights = newState;
	}

	public void SetWhiteSubHeadlightsBlink() {
		bWhiteSubHeadlightsBlink = !bWhiteSubHeadlightsBlink;
	}
	
	public void SetSirens(bool useSiren) {
		bWantsSirens = useSiren;
	}

	public void ToggleSirens() {
		bWantsSirens = !bWantsSirens;
	}

	public void SetFrontPoliceLights(bool useLight) {
		bWantsFrontPoliceLights = useLight;
	}

	public void ToggleFrontPoliceLights() {
		bWantsFrontPoliceLights = !bWantsFrontPoliceLights;
	}

	public void SetSirensBlinkingSpeed(float newSpeed) {
		// Truncated to int: 2.9 gives 2, and 0.5 gives 0, which holds both siren channels at
		// sin(0) = 0.
		SirenBlinkSpeed = (int)newSpeed;
	}
	
	public void SetPaintSmoothness(float newValue) {
		// paintMat is null until Awake has run.
		if (paintMat == null) {
			return;
		}
		paintMat.SetFloat("_Smoothness", newValue);
	}

	public void SetPaintMetallic(float newValue) {
		if (paintMat == null) {
			return;
		}
		paintMat.SetFloat("_Metallic", newValue);
	}

	public void SetPaintFresnelSize(float newValue) {
		if (paintMat == null) {
			return;
		}
		paintMat.SetFloat("_FresnelSize", newValue);
	}

	public void SetPaintFresnelPower(float newValue) {
		if (paintMat == null) {
			return;
		}
		paintMat.SetFloat("_FresnelPower", newValue);
	}
	

	//		Doors
	//===============================================================

	private Vector3 LeftDoorOpenVector = new Vector3(-90, 0, 30);
	/// <summary>
	/// Euler angles; doors open by 30 degrees about Z in opposite directions, the hood by 30 and
	/// the trunk by 65 about X.
	/// </summary>
	private Vector3 LeftDoorClosedVector = new Vector3(-90, 0, 0);
	private Vector3 RightDoorOpenVector = new Vector3(-90, 0, -30);
	private Vector3 RightDoorClosedVector = new Vector3(-90, 0, 0);
	private Vector3 HoodOpenVector = new Vector3(-120, 0, 90);
	private Vector3 HoodClosedVector = new Vector3(-90, 0, 90);
	private Vector3 TrunkOpenVector = new Vector3(-155, 0, 90);
	private Vector3 TrunkClosedVector = new Vector3(-90, 0, 90);

	public Transform[] LeftDoors;
	public Transform[] RightDoors;
	public Transform[] Hoods;
	public Transform[] Trunks;

	[HideInInspector]
	public bool bOpenLeftDoor = false;
	[HideInInspector]
	public bool bOpenRightDoor = false;
	[HideInInspector]
	public bool bOpenHood = false;
	[HideInInspector]
	public bool bOpenTrunk = false;

	/// <summary>
	/// Runs from LateUpdate, after any animator has posed the bones that frame.
	/// </summary>
	void UpdateDoors () {
		UpdateHinge(bOpenLeftDoor, ref LeftDoors, LeftDoorClosedVector, LeftDoorOpenVector, 2);
		UpdateHinge(bOpenRightDoor, ref RightDoors, RightDoorClosedVector, RightDoorOpenVector, 2);
		UpdateHinge(bOpenHood, ref Hoods, HoodClosedVector, HoodOpenVector, 2);
		UpdateHinge(bOpenTrunk, ref Trunks, TrunkClosedVector, TrunkOpenVector, 2);
	}

	/// <summary>
	/// Slerp with t = deltaTime * speed eases by a share of the remaining angle each frame, about
	/// 1/30 at 60 fps with speed 2, so bones approach the target without landing on it exactly.
	/// </summary>
	void UpdateHinge (bool bShouldOpen, ref Transform[] boneArray, Vector3 Eulerclosed, Vector3 EulerOpen, float rotationSpeed) {
		foreach (Transform bone in boneArray) {
			if (bShouldOpen) {
				bone.localRotation = Quaternion.Slerp(bone.localRotation, Quaternion.Euler(EulerOpen), Time.deltaTime * rotationSpeed);
			} else {
				bone.localRotation = Quaternion.Slerp(bone.localRotation, Quaternion.Euler(Eulerclosed), Time.deltaTime * rotationSpeed);
			}
		}
	}

	/// <summary>
	/// Only the first bone snaps; the rest still ease open.
	/// </summary>
	public void forceOpenLeftDoor () {
		bOpenLeftDoor = true;
		LeftDoors[0].localRotation = Quaternion.Euler(LeftDoorOpenVector);
	}
	public void forceOpenRightDoor () {
		bOpenRightDoor = true;
		RightDoors[0].localRotation = Quaternion.Euler(RightDoorOpenVector);
	}

	public void ToggleLeftDoor () {
		bOpenLeftDoor = !bOpenLeftDoor;
	}

	public void ToggleRightDoor () {
		bOpenRightDoor = !bOpenRightDoor;
	}

	public void ToggleHood () {
		bOpenHood = !bOpenHood;
	}

	public void ToggleTrunk () {
		bOpenTrunk = !bOpenTrunk;
	}
	/// <summary>
	/// These toggle, so a part already open gets closed.
	/// </summary>
	public void OpenAllDoors () {
		ToggleLeftDoor();
		ToggleRightDoor();
		ToggleHood();
		ToggleTrunk();
	}

      public void SetDashboardEmission(float newValue) {
		// interiorMat is null until Awake has run.
		if (interiorMat == null) {
			return;
		}
		interiorMat.SetFloat("_DashboardEmission", newValue);
      }
}
