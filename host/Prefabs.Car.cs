// The "CarTornado" prefab that CarSpawner spawns with PhotonNetwork.Instantiate(carPrefab.name): the storm chaser's
// pickup. The root carries the Rigidbody, PhotonView, Edy's vehicle parts (VehicleController with four wheels,
// VehicleAudio, VehicleDamage, VehicleInput, off until someone drives), CarTornado, CarRadioPlayer and CarIndicators;
// the truck model child carries TruckController (LOD meshes with their five material slots, wheels, doors, police
// accessories). Then the seats, dashboard (icons, gear box, wind compass, radio texts), trunk mounts for pods, gas cans
// and the spare tire, lights, mirrors, prompts and the map marker that CarTornado reads. Art and sounds are blanks.
using System.Collections.Generic;
using EVP;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Prefabs
	{
		/// <summary>
		/// Builds the whole car in one pass, and the order matters: the truck model comes before
		/// the wheels because each Wheel takes its transform from truck.Wheels, and the engine,
		/// fuel and wheel positions must be set before CarParts, whose triggers read them as
		/// look-at points. CarParts runs after every child exists so that its rescale reaches all
		/// of them, inactive ones included.
		/// </summary>
		[Prefab("CarTornado")]
		static GameObject CarTornadoPrefab()
		{
			GameObject root = Make.Go("CarTornado");
			root.AddComponent<Rigidbody>().mass = 2000f;
			root.AddComponent<PhotonView>();
			VehicleController vehicle = root.AddComponent<VehicleController>();
			VehicleAudio vehicleAudio = root.AddComponent<VehicleAudio>();
			root.AddComponent<VehicleDamage>();
			root.AddComponent<VehicleInput>().enabled = false;
			CarTornado car = root.AddComponent<CarTornado>();
			CarRadioPlayer radio = root.AddComponent<CarRadioPlayer>();
			CarIndicators indicators = root.AddComponent<CarIndicators>();

			// The body's collider, on the layer that zones and the player's tornado check look for.
			GameObject body = Make.Go("BodyCollider", root.transform);
			// LayerMask.NameToLayer gives -1 for a name the project does not define, which is not
			// a valid layer, so a "CarCollider" layer must exist.
			body.layer = LayerMask.NameToLayer("CarCollider");
			BoxCollider box = body.AddComponent<BoxCollider>();
			// The box spans 0.1 to 1.9 m in height and ±2.75 m along the car. CarParts later
			// divides centre and size by 0.35, giving a size of about (5.71, 5.14, 15.71) root
			// units, and the root's 0.35 scale brings it back to these metres.
			box.center = new Vector3(0f, 1f, 0f);
			box.size = new Vector3(2f, 1.8f, 5.5f);
			// Links the body collider back to the car, so whatever hits the box can reach the
			// CarTornado.
			body.AddComponent<CarCollider>().carInfo = car;

			// Built before the wheel loop, which reads truck.Wheels, and before Trunk, which
			// mounts the truck bed under the truck's transform.
			TruckController truck = Truck(root.transform);
			car.truckController = truck;
			indicators.truckController = truck;

			// Wheels: front pair steers, rear pair drives; each wheel mesh has two levels of detail.
			car.lodWheelMesh = Make.Blanks<Mesh>(3);
			vehicle.wheels = new Wheel[4];
			for (int i = 0; i < 4; i++)
			{
				// Even indices are on the left and the first two are at the front, so the order is
				// front-left, front-right, rear-left, rear-right, the same order as the wheel
				// triggers. For example, i = 3 gives (0.9, 0.4, -1.6): rear right, driven, not
				// steered.
				Vector3 position = new Vector3(i % 2 == 0 ? -0.9f : 0.9f, 0.4f, i < 2 ? 1.7f : -1.6f);
				GameObject wheelCollider = Make.Go("WheelCollider" + i, root.transform);
				wheelCollider.transform.localPosition = position;
				Wheel wheel = new Wheel();
				wheel.wheelCollider = wheelCollider.AddComponent<WheelCollider>();
				// truck.Wheels[i] is the wheel's LOD0 child, so its parent is the "Wheel" object
				// that carries the LODGroup and moves as the whole wheel.
				wheel.wheelTransform = truck.Wheels[i].transform.parent;
				wheel.steer = i < 2;
				wheel.drive = i >= 2;
				wheel.brake = true;
				vehicle.wheels[i] = wheel;
				// The visual wheel is placed on its collider. CarTriggers later reads this local
				// position as the look-at point for that wheel's trigger, so it must be set here
				// first.
				wheel.wheelTransform.localPosition = position;
			}

			// Each VehicleAudio source gets its own child object, so the engine, skid and off-road
			// sounds can play at the same time.
			vehicleAudio.engine.audioSource = Make.Go("EngineAudio", root.transform).AddComponent<AudioSource>();
			vehicleAudio.wheels.skidAudioSource = Make.Go("SkidAudio", root.transform).AddComponent<AudioSource>();
			vehicleAudio.wheels.offroadAudioSource = Make.Go("OffroadAudio", root.transform).AddComponent<AudioSource>();

			// Interior, Dashboard and Trunk only add children and fill references, so their order
			// among themselves does not matter, but all three must run before CarParts.
			Interior(root.transform, car);
			Dashboard(root.transform, car, indicators, radio);
			Trunk(truck, car);

			// Lights, siren and mirrors.
			car.frontLight = Make.Go("FrontLight", root.transform);
			car.frontLight.transform.localPosition = new Vector3(0f, 1f, 2.6f);
			Light headlights = Make.Go("Headlights", car.frontLight.transform).AddComponent<Light>();
			// A spot light casting soft shadows, parented to FrontLight, so switching that object
			// on or off switches the beam.
			headlights.type = LightType.Spot;
			headlights.shadows = LightShadows.Soft;
			car.sirenLight = Make.Go("SirenLight", root.transform);
			car.sirenLight.transform.localPosition = new Vector3(0f, 2.1f, 0.2f);
			car.sirenLight.AddComponent<Light>();
			car.sirenLight.AddComponent<LensFlare>();
			// The two mirror cameras are needed by CarLooks, which adds a CarFlipMirrorCamera to
			// each, so they must be assigned before it runs.
			car.leftMirrorCamera = Mirror(root.transform, "LeftMirror", -1.1f);
			car.rightMirrorCamera = Mirror(root.transform, "RightMirror", 1.1f);

			// Sounds.
			car.damagedEngineAudioSource = Make.Go("DamagedEngineAudio", root.transform).AddComponent<AudioSource>();
			// Starts disabled, so the damaged-engine sound stays silent until the car turns it on.
			car.damagedEngineAudioSource.enabled = false;
			car.leftGustsOfWindAudioSource = Make.Go("LeftGustsOfWindAudio", root.transform).AddComponent<AudioSource>();
			car.rightGustsOfWindAudioSource = Make.Go("RightGustsOfWindAudio", root.transform).AddComponent<AudioSource>();
			// Only the skid, off-road and two gust sources are in this list; the engine, horn and
			// radio sources are not.
			car.carModifierSounds = new List<AudioSource> { vehicleAudio.wheels.skidAudioSource, vehicleAudio.wheels.offroadAudioSource, car.leftGustsOfWindAudioSource, car.rightGustsOfWindAudioSource };
			car.brokenGlassesAudioSource = Make.Go("BrokenGlassesAudio", root.transform).AddComponent<AudioSource>();
			car.glassCrackAudioClips = Make.Blanks<AudioClip>(2);
			car.startEngineAudioSource = Make.Go("StartEngineAudio", root.transform).AddComponent<AudioSource>();
			car.startEngineAudioClip = Make.Blank<AudioClip>("StartEngine");
			car.lockDoorAudioClip = Make.Blank<AudioClip>("LockDoor");
			car.hornAudioSource = Make.Go("HornAudio", root.transform).AddComponent<AudioSource>();
			car.hornAudioClips = Make.Blanks<AudioClip>(2);
			car.turnSignalAudioSource = Make.Go("TurnSignalAudio", root.transform).AddComponent<AudioSource>();
			car.turnSignalAudioSource.loop = true;

			// The smoke object starts inactive, a little behind the engine position at z 2.4.
			ParticleSystem smoke = Make.Go("DamageSmoke", root.transform, false).AddComponent<ParticleSystem>();
			smoke.transform.localPosition = new Vector3(0f, 1f, 2.2f);
			car.damageSmokeParticles = new[] { smoke };

			car.rainDetectionPosition = Make.Go("RainDetectionPosition", root.transform).transform;
			car.rainDetectionPosition.localPosition = new Vector3(0f, 2.2f, 0f);
			car.interactPosition = Make.Go("InteractPosition", root.transform).transform;
			// enginePosition and fuelPosition double as the look-at points of the hood and fuel
			// triggers, which CarTriggers reads from their local positions.
			car.enginePosition = Make.Go("EnginePosition", root.transform).transform;
			car.enginePosition.localPosition = new Vector3(0f, 1f, 2.4f);
			car.fuelPosition = Make.Go("FuelPosition", root.transform).transform;
			car.fuelPosition.localPosition = new Vector3(-1.1f, 1f, -1.2f);
			// The spawns sit at ground height, 2 m to each side of the centre, outside the 1 m
			// half-width of the body collider.
			car.driverSpawn = Make.Go("DriverSpawn", root.transform).transform;
			car.driverSpawn.localPosition = new Vector3(-2f, 0f, 0.3f);
			car.copilotSpawn = Make.Go("CopilotSpawn", root.transform).transform;
			car.copilotSpawn.localPosition = new Vector3(2f, 0f, 0.3f);

			// The car's world-space prompts (fuel, repair, a tyre change per wheel), each with its key hint as child 0.
			car.fuelUI = Prompt(root.transform, "FuelUI");
			car.repairUI = Prompt(root.transform, "RepairUI");
			// Four tyre-change prompts, the same count as the wheels.
			car.changingTireUI = new GameObject[4];
			for (int i = 0; i < 4; i++)
				car.changingTireUI[i] = Prompt(root.transform, "ChangingTireUI" + i);

			// Name tags and chat bubbles over the seats, for other players.
			SeatCanvas(root.transform, "Driver", -0.4f, out car.driverInfoCanvas, out car.driverNameBackground, out car.driverNameLabelText, out car.driverChatBubbleUIObject, out car.driverChatBubbleLabelText);
			SeatCanvas(root.transform, "Copilot", 0.4f, out car.copilotInfoCanvas, out car.copilotNameBackground, out car.copilotNameLabelText, out car.copilotChatBubbleUIObject, out car.copilotChatBubbleLabelText);

			// The map marker starts inactive with its own blank material; the team material is a
			// separate blank that CarTornado holds for swapping in.
			GameObject mapMarker = Make.Go("MapMarker", root.transform, false);
			mapMarker.AddComponent<MeshRenderer>().sharedMaterial = Make.Blank<Material>("CarMapMarker");
			mapMarker.AddComponent<MapMarker>();
			car.mapMarker = mapMarker;
			car.teamMapMarkerMaterial = Make.Blank<Material>("TeamCarMapMarker");
			// The icon is a 1×1 texture named so that it can be recognised.
			car.icon = new Texture2D(1, 1);
			car.icon.name = "CarIcon";
			car.GPS = Make.Go("GPS", root.transform);

			car.paintNoPatternMaterial = Make.Blank<Material>("PaintNoPattern");
			car.paintMilitaryPatternMaterial = Make.Blank<Material>("PaintMilitaryPattern");
			car.paintPoliceRedBluePatternMaterial = Make.Blank<Material>("PaintPoliceRedBluePattern");
			car.paintPoliceBlackWhitePatternMaterial = Make.Blank<Material>("PaintPoliceBlackWhitePattern");
			car.handTransparentSkinMaterial = Make.Blank<Material>("HandTransparentSkin");
			car.handTranslucentSkinMaterial = Make.Blank<Material>("HandTranslucentSkin");
			car.handWhiteSkinMaterial = Make.Blank<Material>("HandWhiteSkin");
			car.handBlackSkinMaterial = Make.Blank<Material>("HandBlackSkin");
			car.handYellowSkinMaterial = Make.Blank<Material>("HandYellowSkin");
			car.handBrownSkinMaterial = Make.Blank<Material>("HandBrownSkin");
			car.enabledIconColor = Color.white;
			// A disabled icon is drawn at 30% grey, fully opaque.
			car.disabledIconColor = new Color(0.3f, 0.3f, 0.3f, 1f);
			// CarParts divides every child's local position, each BoxCollider's centre and size
			// and each WheelCollider's radius by 0.35, then scales the root by 0.35. Only the root
			// is scaled, so world distances stay in metres: the driver spawn at (-2, 0, 0.3)
			// becomes about (-5.71, 0, 0.86) locally and lands back at (-2, 0, 0.3) m.
			CarParts(root.transform, car);
			// Runs after the rescale, so the objects it creates keep the positions it gives them.
			CarLooks(root.transform, car);
			return root;
		}

		/// <summary>The truck model with its TruckController: LOD meshes (slot 0 paint, 1 non-paint, 2 glass, 3 lights,
		/// 4 interior), wheels with two levels of detail, steering bones, doors, hood, trunk and police accessories.</summary>
		internal static TruckController Truck(Transform parent)
		{
			GameObject model = Make.Go("Truck", parent);
			TruckController truck = model.AddComponent<TruckController>();
			// Three LOD objects, each with its own five blank materials. That makes fifteen
			// separate instances, so changing one LOD's material does not reach the others.
			truck.truckMeshLODs = new GameObject[3];
			for (int i = 0; i < truck.truckMeshLODs.Length; i++)
			{
				truck.truckMeshLODs[i] = Make.Go("TruckLOD" + i, model.transform);
				truck.truckMeshLODs[i].AddComponent<MeshRenderer>().sharedMaterials = new[]
				{
					Make.Blank<Material>("TruckPaint"), Make.Blank<Material>("TruckNonPaint"), Make.Blank<Material>("TruckGlass"),
					Make.Blank<Material>("TruckLights"), Make.Blank<Material>("TruckInterior")
				};
			}
			// Police accessories start hidden.
			truck.policeAccessories = Make.Go("PoliceAccessories", model.transform, false);
			truck.policeAccessories.AddComponent<MeshRenderer>().sharedMaterial = Make.Blank<Material>("PoliceAccessories");

			truck.Wheels = new GameObject[4];
			// Only the two front wheels get a steering bone.
			truck.WheelBones = new Transform[2];
			for (int i = 0; i < 4; i++)
			{
				GameObject wheel = Make.Go("Wheel" + i, model.transform);
				LODGroup lods = wheel.AddComponent<LODGroup>();
				MeshRenderer lod0 = Make.Go("WheelLOD0", wheel.transform).AddComponent<MeshRenderer>();
				MeshRenderer lod1 = Make.Go("WheelLOD1", wheel.transform).AddComponent<MeshRenderer>();
				lod0.sharedMaterial = Make.Blank<Material>("Wheel");
				// Both detail levels share one material instance.
				lod1.sharedMaterial = lod0.sharedMaterial;
				lod0.gameObject.AddComponent<MeshFilter>();
				lod1.gameObject.AddComponent<MeshFilter>();
				// Unity's LOD thresholds are screen-relative heights: LOD0 draws while the wheel
				// fills at least half the screen height, LOD1 down to a tenth, and below that the
				// wheel is culled.
				lods.SetLODs(new[] { new LOD(0.5f, new Renderer[] { lod0 }), new LOD(0.1f, new Renderer[] { lod1 }) });
				truck.Wheels[i] = lod0.gameObject;
				if (i < 2)
					truck.WheelBones[i] = wheel.transform;
			}
			truck.LeftDoors = new[] { Make.Go("LeftDoor", model.transform).transform };
			truck.RightDoors = new[] { Make.Go("RightDoor", model.transform).transform };
			truck.Hoods = new[] { Make.Go("Hood", model.transform).transform };
			truck.Trunks = new[] { Make.Go("Trunk", model.transform).transform };
			// Three named 1×1 textures stand in for the turn-signal emissive states.
			truck.turnSignalsEmissiveTextures = new Texture[3];
			for (int i = 0; i < 3; i++)
			{
				truck.turnSignalsEmissiveTextures[i] = new Texture2D(1, 1);
				truck.turnSignalsEmissiveTextures[i].name = "TurnSignals" + i;
			}
			return truck;
		}

		// Seats, seat cameras, the bodies shown in them for other players, the hands on the wheel, the laptop and walkie-talkie.
		static void Interior(Transform root, CarTornado car)
		{
			car.DriverSeat = Make.Go("DriverSeat", root);
			// The seats sit 0.4 m either side of the centre, and each camera is 0.75 m above its
			// seat.
			car.DriverSeat.transform.localPosition = new Vector3(-0.4f, 1f, 0.3f);
			car.DriverCamera = Make.Go("DriverCamera", car.DriverSeat.transform).transform;
			car.DriverCamera.localPosition = new Vector3(0f, 0.75f, 0f);
			car.DriverCharacter = SeatCharacter(car.DriverSeat.transform, "DriverCharacter");
			car.CopilotSeat = Make.Go("CopilotSeat", root);
			car.CopilotSeat.transform.localPosition = new Vector3(0.4f, 1f, 0.3f);
			car.CopilotCamera = Make.Go("CopilotCamera", car.CopilotSeat.transform).transform;
			car.CopilotCamera.localPosition = new Vector3(0f, 0.75f, 0f);
			car.CopilotCharacter = SeatCharacter(car.CopilotSeat.transform, "CopilotCharacter");

			// The steering wheel is a child of the driver seat, so it and the hands on it move
			// with the seat. The hands are 0.18 m either side of the wheel's centre, and the top
			// grip point is 0.18 m above it.
			GameObject wheel = Make.Go("SteeringWheel", car.DriverSeat.transform);
			wheel.transform.localPosition = new Vector3(0f, 0.5f, 0.5f);
			car.leftHand = Make.Go("LeftHand", wheel.transform);
			car.leftHand.transform.localPosition = new Vector3(-0.18f, 0f, 0f);
			car.rightHand = Make.Go("RightHand", wheel.transform);
			car.rightHand.transform.localPosition = new Vector3(0.18f, 0f, 0f);
			// Both hand renderers go into one array so that hand skin materials can be set on them
			// together.
			car.handsRenderers = new Renderer[] { car.leftHand.AddComponent<SkinnedMeshRenderer>(), car.rightHand.AddComponent<SkinnedMeshRenderer>() };
			car.topWheelHandPosition = Make.Go("TopWheelHandPosition", wheel.transform).transform;
			car.topWheelHandPosition.localPosition = new Vector3(0f, 0.18f, 0f);
			car.gearBoxHandPosition = Make.Go("GearBoxHandPosition", root).transform;
			car.gearBoxHandPosition.localPosition = new Vector3(0f, 1.2f, 0.6f);

			car.carLaptopMeshRoot = Make.Go("Laptop", root);
			car.carLaptopMeshRoot.transform.localPosition = new Vector3(0.5f, 2f, 0.8f);
			car.carLaptopScreen = Make.Go("LaptopScreen", car.carLaptopMeshRoot.transform);
			car.carWalkieTalkieMeshObject = Make.Go("WalkieTalkie", root);
			car.carWalkieTalkieMeshObject.transform.localPosition = new Vector3(-0.5f, 2f, 0.8f);
			car.carWalkieTalkieMeshObject.AddComponent<MeshRenderer>().sharedMaterial = Make.Blank<Material>("WalkieTalkie");
			// The walkie-talkie's UI starts inactive and carries its own audio source beside the
			// label.
			car.carWalkieTalkieUIObject = Make.Go("WalkieTalkieUI", root, false, true);
			car.carWalkieTalkieUIObject.AddComponent<AudioSource>();
			car.carWalkieTalkieLabelText = Make.Text(car.carWalkieTalkieUIObject.transform, "WalkieTalkieLabel");

			// The interior materials take the team colour.
			SkinnedMeshRenderer interior = Make.Go("Interior", root).AddComponent<SkinnedMeshRenderer>();
			interior.sharedMaterial = Make.Blank<Material>("TruckInterior");
			// Only this single interior renderer is listed for the team colour.
			car.teamColorRenderers = new[] { interior };

			car.glassCracksParent = Make.Go("GlassCracks", root);
			car.glassCracks = new List<GameObject>();
			for (int i = 0; i < 3; i++)
			{
				// The three glass cracks start hidden and are kept in a list in creation order.
				GameObject crack = Make.Go("GlassCrack" + i, car.glassCracksParent.transform, false);
				crack.AddComponent<MeshRenderer>().sharedMaterial = Make.Blank<Material>("GlassCrack");
				car.glassCracks.Add(crack);
			}
		}

		static CarCharacterUpdator SeatCharacter(Transform seat, string name)
		{
			// Each seat character is given both a male and a female body prefab.
			CarCharacterUpdator character = Make.Go(name, seat).AddComponent<CarCharacterUpdator>();
			character.characterMalePrefab = CharacterBody(PlayerBody.Gender.MALE);
			character.characterFemalePrefab = CharacterBody(PlayerBody.Gender.FEMALE);
			return character;
		}

		// The dashboard: warning, light, siren, lock and turn icons, the gear box letters, the needles, the wind compass and the radio.
		static void Dashboard(Transform root, CarTornado car, CarIndicators indicators, CarRadioPlayer radio)
		{
			// A UI object carrying its own Canvas, placed in front of the driver seat, which is
			// also at x -0.4.
			GameObject dashboard = Make.Go("Dashboard", root, true, true);
			dashboard.transform.localPosition = new Vector3(-0.4f, 1.5f, 1f);
			dashboard.AddComponent<Canvas>();
			car.warningIcon = Make.Image(dashboard.transform, "WarningIcon");
			// Hidden until a warning applies; the four sprites below are the ones the icon can
			// take.
			car.warningIcon.gameObject.SetActive(false);
			car.warningFuelSprite = Make.Blank<Sprite>("WarningFuel");
			car.warningDamageSprite = Make.Blank<Sprite>("WarningDamage");
			car.warningStuckInMudSprite = Make.Blank<Sprite>("WarningStuckInMud");
			car.warningFlatTireSprite = Make.Blank<Sprite>("WarningFlatTire");
			car.lightIcon = Make.Image(dashboard.transform, "LightIcon");
			car.sirenIcon = Make.Image(dashboard.transform, "SirenIcon");
			car.lockIcon = Make.Image(dashboard.transform, "LockIcon");
			car.leftTurnIcon = Make.Image(dashboard.transform, "LeftTurnIcon");
			car.rightTurnIcon = Make.Image(dashboard.transform, "RightTurnIcon");
			car.gearBoxR = Make.Text(dashboard.transform, "GearBoxR", "R");
			car.gearBoxN = Make.Text(dashboard.transform, "GearBoxN", "N");
			car.gearBoxD = Make.Text(dashboard.transform, "GearBoxD", "D");

			// The needles are bare objects for CarIndicators to turn.
			indicators.pointerSpeed = Make.Go("PointerSpeed", dashboard.transform);
			indicators.pointerRPM = Make.Go("PointerRPM", dashboard.transform);
			indicators.pointerFuel = Make.Go("PointerFuel", dashboard.transform);

			GameObject compass = Make.Go("WindCompass", dashboard.transform, true, true);
			car.windArrow = Make.Image(compass.transform, "WindArrow").gameObject;
			car.windSpeedText = Make.Text(compass.transform, "WindSpeed");
			car.windCompassParts = new[] { compass };

			// The radio: Crosstales' player with its audio source, the siren warning source and the radio's texts.
			GameObject fm = Make.Go("FMRadio", root);
			// The same AudioSource on FMRadio serves both the Crosstales player and the
			// CarRadioPlayer's radioAudioSource.
			AudioSource fmAudio = fm.AddComponent<AudioSource>();
			fm.AddComponent<Crosstales.Radio.RadioPlayer>();
			radio.FMRadioPlayer = fm.AddComponent<Crosstales.Radio.SimplePlayer>();
			radio.radioAudioSource = fmAudio;
			radio.EASWarningAudioSource = Make.Go("EASWarningAudio", root).AddComponent<AudioSource>();
			radio.turnOnRadioAudioClip = Make.Blank<AudioClip>("TurnOnRadio");
			radio.turnOffRadioAudioClip = Make.Blank<AudioClip>("TurnOffRadio");
			radio.changeRadioStationAudioClip = Make.Blank<AudioClip>("ChangeRadioStation");
			GameObject radioPanel = Make.Go("FMRadioPanel", dashboard.transform, true, true);
			radio.FMRadioInfoTitle = Make.Text(radioPanel.transform, "FMRadioInfoTitle");
			radio.FMRadioInfoText = Make.Text(radioPanel.transform, "FMRadioInfoText");
			radio.FMRadioInfoText.gameObject.AddComponent<AudioSource>();
			// The alert text starts hidden, already holding its message.
			radio.EASWarningInfoText = Make.Text(radioPanel.transform, "EASWarningInfoText", "EMERGENCY ALERT");
			radio.EASWarningInfoText.gameObject.SetActive(false);
		}

		// Mounts in the truck bed: pods, gas cans (shown as bought) and the spare tire.
		static void Trunk(TruckController truck, CarTornado car)
		{
			// The truck bed sits under the truck model rather than the root, so the mounts follow
			// the model.
			Transform bed = Make.Go("TruckBed", truck.transform).transform;
			car.tornadoPodPrefab = TornadoPodTemplate();
			car.tornadoPodsPositions = new Transform[5];
			for (int i = 0; i < car.tornadoPodsPositions.Length; i++)
			{
				car.tornadoPodsPositions[i] = Make.Go("PodPosition" + i, bed).transform;
				// Five pod slots in a row 0.3 m apart, from x -0.6 to 0.6, at z -1.8.
				car.tornadoPodsPositions[i].localPosition = new Vector3(-0.6f + 0.3f * i, 1f, -1.8f);
			}
			car.portableGasPositions = new Transform[2];
			for (int i = 0; i < car.portableGasPositions.Length; i++)
			{
				// The two gas-can mounts, at x -0.7 and 0.7, start inactive.
				car.portableGasPositions[i] = Make.Go("PortableGas" + i, bed, false).transform;
				car.portableGasPositions[i].localPosition = new Vector3(-0.7f + 1.4f * i, 1f, -2.4f);
				car.portableGasPositions[i].gameObject.AddComponent<MeshRenderer>().sharedMaterial = Make.Blank<Material>("PortableGas");
			}
			car.replacementTirePositions = new[] { Make.Go("ReplacementTire", bed).transform };
			car.replacementTirePositions[0].localPosition = new Vector3(0f, 1f, -1.2f);
			car.replacementTirePositions[0].gameObject.AddComponent<MeshRenderer>().sharedMaterial = Make.Blank<Material>("ReplacementTire");
		}

		static Camera Mirror(Transform root, string name, float x)
		{
			GameObject mirror = Make.Go(name, root);
			mirror.transform.localPosition = new Vector3(x, 1.5f, 1.2f);
			mirror.AddComponent<MeshRenderer>().sharedMaterial = Make.Blank<Material>(name);
			Camera camera = Make.Go(name + "Camera", mirror.transform).AddComponent<Camera>();
			// The mirror camera starts disabled, so it renders nothing until it is switched on.
			camera.enabled = false;
			return camera;
		}

		static GameObject Prompt(Transform root, string name)
		{
			// Prompts are inactive UI objects under the root.
			GameObject prompt = Make.Go(name, root, false, true);
			Make.Image(prompt.transform, "InteractKey");
			return prompt;
		}

		static void SeatCanvas(Transform root, string seat, float x, out GameObject canvas, out Image nameBackground, out Text nameLabel, out GameObject bubble, out Text bubbleLabel)
		{
			canvas = Make.Go(seat + "InfoCanvas", root, false, true);
			// The x offset matches the seat's offset, and the canvas sits 2.6 m up, above the
			// roof.
			canvas.transform.localPosition = new Vector3(x, 2.6f, 0.3f);
			canvas.AddComponent<Canvas>();
			nameBackground = Make.Image(canvas.transform, seat + "NameBackground");
			// The name background is white at 60% opacity, with the name label drawn on top of it.
			nameBackground.color = new Color(1f, 1f, 1f, 0.6f);
			nameLabel = Make.Text(nameBackground.transform, seat + "NameLabel");
			bubble = Make.Image(canvas.transform, seat + "ChatBubble").gameObject;
			// The chat bubble starts hidden; its label is a child of it, so showing the bubble
			// shows the label too.
			bubble.SetActive(false);
			bubbleLabel = Make.Text(bubble.transform, seat + "ChatBubbleLabel");
		}
	}
}
