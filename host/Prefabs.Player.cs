// The "PlayerTornado" prefab that PlayerSpawner spawns with PhotonNetwork.Instantiate: the first-person player (Player,
// PhotonView, the UFPS parts, PlayerInput, PlayerInputDetection, PlayerRespawner), its camera with the effects Player
// reads, the weather particles it hands to UniStorm, the flashlight, map marker and name tag. Also the male and female
// character bodies that Player and CarCharacterUpdator instantiate (PlayerBody with 3 tops, bottoms and shoes, one skin
// material per skin colour). Art and sounds are blank placeholders.
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Host
{
	public static partial class Prefabs
	{
		static GameObject characterMale, characterFemale;

		[Prefab("PlayerTornado")]
		static GameObject PlayerTornado()
		{
			GameObject root = Make.Go("PlayerTornado");
			root.layer = LayerMask.NameToLayer("Player");
			root.AddComponent<PhotonView>();
			CharacterController capsule = root.AddComponent<CharacterController>();
			capsule.height = 1.8f;
			capsule.center = new Vector3(0f, 0.9f, 0f);
			root.AddComponent<vp_FPPlayerEventHandler>();
			root.AddComponent<vp_FPController>();
			root.AddComponent<vp_FPPlayerDamageHandler>();
			root.AddComponent<PlayerInput>();
			root.AddComponent<PlayerInputDetection>();
			root.AddComponent<PlayerRespawner>();
			root.AddComponent<AudioSource>();
			Player player = root.AddComponent<Player>();

			player.characterMalePrefab = CharacterBody(PlayerBody.Gender.MALE);
			player.characterFemalePrefab = CharacterBody(PlayerBody.Gender.FEMALE);
			player.tornadoPodPrefab = TornadoPodTemplate();
			// Health is 10 (the HUD shows a tenth as 10%): a hailstone takes a tenth every hailDamageTime in the open.
			player.hailDamage = 1f;

			// The first-person camera, with the effects that Player and the settings change.
			GameObject cameraObject = Make.Go("FPSCamera", root.transform);
			cameraObject.transform.localPosition = new Vector3(0f, 1.75f, 0.1f);
			Camera camera = cameraObject.AddComponent<Camera>();
			camera.nearClipPlane = 0.1f;
			cameraObject.AddComponent<AudioListener>();
			cameraObject.AddComponent<ColorCorrectionCurves>();
			cameraObject.AddComponent<VignetteAndChromaticAberration>();
			cameraObject.AddComponent<vp_FPCamera>();
			cameraObject.AddComponent<VehicleMouseLook>().enabled = false;
			player.mainCamera = camera;

			GameObject flashLight = Make.Go("FlashLight", cameraObject.transform, false);
			Light flashLightLight = flashLight.AddComponent<Light>();
			flashLightLight.type = LightType.Spot;
			flashLightLight.shadows = LightShadows.Soft;
			player.flashLight = flashLight;
			GameObject cameraFlash = Make.Go("CameraFlash", cameraObject.transform, false);
			cameraFlash.AddComponent<Light>().type = LightType.Spot;
			player.cameraFlash = cameraFlash;

			GameObject cloudCameras = Make.Go("CloudCamera", cameraObject.transform);
			player.cloudCamera = cloudCameras.AddComponent<CloudCamera>();
			Make.Go("CloudCameraView", cloudCameras.transform).AddComponent<Camera>().enabled = false;

			// Weather around the player: UniStorm drives these once GameController.setPlayer hands them over.
			player.hail = Particles(cameraObject.transform, "Hail", 200f);
			player.rain = Particles(cameraObject.transform, "Rain", 0f);
			player.rainMist = Particles(cameraObject.transform, "RainMist", 0f);
			player.butterflies = Particles(cameraObject.transform, "Butterflies", 0f);
			player.rainSplashes = Particles(cameraObject.transform, "RainSplashes", 0f);
			player.snow = Particles(cameraObject.transform, "Snow", 0f);
			player.snowMistFog = Particles(cameraObject.transform, "SnowMistFog", 0f);
			player.windyLeaves = Particles(cameraObject.transform, "WindyLeaves", 0f);
			player.windParticles = new[] { Particles(cameraObject.transform, "WindDust", 0f) };
			player.lightningBolt = Make.Go("LightningBolt", root.transform).AddComponent<LightningBolt>();

			// The map marker shows on the GPS map; Player turns it on for the local player and for team mates.
			GameObject mapMarker = Make.Go("MapMarker", root.transform, false);
			mapMarker.AddComponent<MeshRenderer>().sharedMaterial = Make.Blank<Material>("PlayerMapMarker");
			mapMarker.AddComponent<MapMarker>();
			player.mapMarker = mapMarker;
			player.teamMapMarkerMaterial = Make.Blank<Material>("TeamMapMarker");

			// Name tag and chat bubble over other players' heads.
			GameObject infoCanvas = Make.Go("PlayerInfoCanvas", root.transform, false, true);
			infoCanvas.transform.localPosition = new Vector3(0f, 2.2f, 0f);
			infoCanvas.AddComponent<Canvas>();
			player.playerNameBackground = Make.Image(infoCanvas.transform, "PlayerNameBackground");
			player.playerNameBackground.color = new Color(1f, 1f, 1f, 0.6f);
			player.playerNameLabelText = Make.Text(player.playerNameBackground.transform, "PlayerNameLabel");
			player.playerChatBubbleUIObject = Make.Image(infoCanvas.transform, "PlayerChatBubble").gameObject;
			player.playerChatBubbleUIObject.SetActive(false);
			player.playerChatBubbleLabelText = Make.Text(player.playerChatBubbleUIObject.transform, "PlayerChatBubbleLabel");
			player.playerInfoCanvas = infoCanvas;

			player.refuellingAudioClip = Make.Blank<AudioClip>("Refuelling");
			player.endRefuelAudioClip = Make.Blank<AudioClip>("EndRefuel");
			player.repairingAudioClip = Make.Blank<AudioClip>("Repairing");
			player.changingTireAudioClip = Make.Blank<AudioClip>("ChangingTire");
			player.podInitAudioClip = Make.Blank<AudioClip>("PodInit");
			player.takePodAudioClip = Make.Blank<AudioClip>("TakePod");
			player.openCarTrunkAudioClip = Make.Blank<AudioClip>("OpenCarTrunk");
			player.closeCarTrunkAudioClip = Make.Blank<AudioClip>("CloseCarTrunk");
			player.moneyAudioClip = Make.Blank<AudioClip>("Money");
			player.maleBreathAudioClip = Make.Blank<AudioClip>("MaleBreath");
			player.femaleBreathAudioClip = Make.Blank<AudioClip>("FemaleBreath");
			player.flashlightAudioClip = Make.Blank<AudioClip>("Flashlight");
			player.knockDoorAudioClip = Make.Blanks<AudioClip>(3);
			return root;
		}

		static ParticleSystem Particles(Transform parent, string name, float rate)
		{
			ParticleSystem particles = Make.Go(name, parent).AddComponent<ParticleSystem>();
			ParticleSystem.EmissionModule emission = particles.emission;
			emission.rateOverTime = rate;
			emission.enabled = false;
			return particles;
		}

		/// <summary>The character body prefab of a gender (a template built once), as Player and CarCharacterUpdator instantiate it.</summary>
		internal static GameObject CharacterBody(PlayerBody.Gender gender)
		{
			GameObject body = gender == PlayerBody.Gender.MALE ? characterMale : characterFemale;
			if (body != null)
				return body;
			string name = gender == PlayerBody.Gender.MALE ? "CharacterMale" : "CharacterFemale";
			body = Make.Go(name);
			EngineLoop.MakeTemplate(body);
			PlayerBody playerBody = body.AddComponent<PlayerBody>();
			body.AddComponent<vp_FPBodyAnimator>();

			// The head and hair are hidden from the player's own camera.
			SkinnedMeshRenderer head = Make.Go("Head", body.transform).AddComponent<SkinnedMeshRenderer>();
			SkinnedMeshRenderer hair = Make.Go("Hair", body.transform).AddComponent<SkinnedMeshRenderer>();
			SkinnedMeshRenderer hands = Make.Go("Hands", body.transform).AddComponent<SkinnedMeshRenderer>();
			playerBody.ownerInvisibleRenderers = new Renderer[] { head, hair };
			playerBody.skinRenderers = new Renderer[] { head, hands };
			playerBody.skinMaterials = System.Array.ConvertAll(System.Enum.GetNames(typeof(PlayerBody.SkinColor)), skin => Make.Blank<Material>("Skin" + skin));
			head.sharedMaterial = playerBody.skinMaterials[0];
			hands.sharedMaterial = playerBody.skinMaterials[0];
			playerBody.topCloths = Cloths(body.transform, "Top");
			playerBody.bottomCloths = Cloths(body.transform, "Bottom");
			playerBody.shoesCloths = Cloths(body.transform, "Shoes");
			Transform transport = Make.Go("TransportPosition", body.transform).transform;
			transport.localPosition = new Vector3(0.3f, 1f, 0.4f);
			playerBody.transportPosition = transport;

			if (gender == PlayerBody.Gender.MALE)
				characterMale = body;
			else
				characterFemale = body;
			return body;
		}

		// Three choices of a piece of clothing (the default and the two that level rewards unlock); the first is worn.
		static GameObject[] Cloths(Transform body, string name)
		{
			GameObject[] cloths = new GameObject[3];
			for (int i = 0; i < cloths.Length; i++)
			{
				cloths[i] = Make.Go(name + i, body, i == 0);
				cloths[i].AddComponent<SkinnedMeshRenderer>().sharedMaterial = Make.Blank<Material>(name + i);
			}
			return cloths;
		}
	}
}
