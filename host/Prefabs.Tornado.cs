// The "Tornado" prefab that TornadoSpawner spawns with PhotonNetwork.Instantiate: the storm with what Tornado reads in
// Awake and Start. The root is turned so that its local z points up (the column and the physics root go up and down
// local z, the ground is at -forward): Tornado, PhotonView, NoiseMove; the column (particles, capsule, ColumnMove), the
// ground clouds and debris, the rain wall, the clouds above, the map marker and the two warning polygons, the column
// and ground sounds, the ground marks, the camera targets, the thunderstorm, and the physics root, which turns about
// the column and carries the force zones (CircularGravity with a trigger sphere; TornadoZone on the strong and the weak one tells
// what enters them). Art and sounds are
// blank placeholders.
using CircularGravityForce;
using UnityEngine;

namespace Host
{
	public static partial class Prefabs
	{
		static GameObject tornado;

		[Prefab("Tornado")]
		static GameObject TornadoPrefab()
		{
			return TornadoTemplate();
		}

		/// <summary>The tornado prefab (a template built once), for TornadoSpawner and the tornado controller.</summary>
		internal static GameObject TornadoTemplate()
		{
			if (tornado != null)
				return tornado;
			tornado = Make.Go("Tornado");
			EngineLoop.MakeTemplate(tornado);
			tornado.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
			tornado.AddComponent<PhotonView>();
			global::Tornado t = tornado.AddComponent<global::Tornado>();
			tornado.AddComponent<NoiseMove>().acceleration = 0.2f;
			Transform root = tornado.transform;

			t.tornadoColumn = TornadoParticles(root, "TornadoColumn", 15f, 10f);
			t.tornadoColumn.layer = LayerMask.NameToLayer("Ignore Raycast");
			CapsuleCollider capsule = t.tornadoColumn.AddComponent<CapsuleCollider>();
			capsule.isTrigger = true;
			capsule.direction = 2;
			capsule.height = 300f;
			t.tornadoColumn.AddComponent<ColumnMove>();
			ParticleSystem column = t.tornadoColumn.GetComponent<ParticleSystem>();
			ParticleSystem.VelocityOverLifetimeModule velocity = column.velocityOverLifetime;
			velocity.enabled = true;
			velocity.x = new ParticleSystem.MinMaxCurve(1f, new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(0.8f, 0.5f), new Keyframe(1f, 0f)));
			ParticleSystem.SizeOverLifetimeModule size = column.sizeOverLifetime;
			size.enabled = true;
			// The column emits from when the tornado is enabled.
			ParticleSystem.EmissionModule emission = column.emission;
			emission.enabled = false;

			t.groundCloud = TornadoParticles(root, "GroundCloud", 3f, 60f).GetComponent<ParticleSystem>();
			t.groundRotatingCloud = TornadoParticles(root, "GroundRotatingCloud", 2f, 70f).GetComponent<ParticleSystem>();
			TornadoRotatingCloudParticles rotating = t.groundRotatingCloud.gameObject.AddComponent<TornadoRotatingCloudParticles>();
			rotating.particle = t.groundRotatingCloud;
			rotating.tornado = t;
			rotating.maxSizeTime = 20;
			t.groundDebris = TornadoParticles(root, "GroundDebris", 2f, 5f).GetComponent<ParticleSystem>();
			t.tornadoDebris = TornadoParticles(root, "TornadoDebris", 5f, 2f).GetComponent<ParticleSystem>();
			t.rainWall = TornadoParticles(root, "RainWall", 10f, 200f).GetComponent<ParticleSystem>();
			t.rainWall.GetComponent<ParticleSystemRenderer>().sharedMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
			t.rainWall.gameObject.AddComponent<TornadoRainWall>().tornado = t;

			t.cloudAnvil = Make.Go("CloudAnvil", root);
			t.cloudUp = Make.Go("CloudUp", root);
			t.cloudRotating = Make.Go("CloudRotating", root);
			t.mapMarker = Make.Go("MapMarker", root, false);
			t.mapMarker.AddComponent<MeshRenderer>().sharedMaterial = Make.Blank<Material>("TornadoMapMarker");
			t.mapMarker.AddComponent<MapMarker>();
			t.tornadoMapPolygon = WarningPolygon(t, "TornadoMapPolygon", MapPolygon.PolygonType.TORNADO, 300f);
			t.thunderstormMapPolygon = WarningPolygon(t, "ThunderstormMapPolygon", MapPolygon.PolygonType.THUNDERSTORM, 600f);

			t.columnAudio = TornadoSound(root, "ColumnAudio", 1500f);
			t.groundAudio = TornadoSound(root, "GroundAudio", 500f);
			t.groundMarksRenderer = Make.Go("GroundMarks", root).AddComponent<EVP.TireMarksRenderer>();

			t.topCameraTarget = Make.Go("TopCameraTarget", root);
			t.topCameraTarget.transform.localPosition = new Vector3(0f, 0f, 300f);
			t.centerCameraTarget = Make.Go("CenterCameraTarget", root);
			t.centerCameraTarget.transform.localPosition = new Vector3(0f, 0f, 60f);
			t.bottomCameraTarget = Make.Go("BottomCameraTarget", root);
			t.bottomCameraTarget.transform.localPosition = new Vector3(0f, 0f, 2f);

			t.thunderstorm = TornadoThunderstorm(root, t);

			// The physics root turns about the column, so the zones set off to one side by the category sweep around it.
			t.physicsRoot = Make.Go("PhysicsRoot", root);
			RotateAround spin = t.physicsRoot.AddComponent<RotateAround>();
			spin.Axis = Vector3.forward;
			spin.Speed = 90f;
			t.forceInStrong = ForceZone(t, "ForceInStrong");
			t.forceInMedium = ForceZone(t, "ForceInMedium");
			t.forceInWeak = ForceZone(t, "ForceInWeak");
			t.forceOutObjects = new[] { ForceZone(t, "ForceOut") };
			TornadoZone inner = t.forceInStrong.gameObject.AddComponent<TornadoZone>();
			inner.tornado = t;
			TornadoZone outer = t.forceInWeak.gameObject.AddComponent<TornadoZone>();
			outer.tornado = t;
			outer.isWeakZone = true;
			return tornado;
		}

		static GameObject TornadoParticles(Transform parent, string name, float lifetime, float size)
		{
			ParticleSystem particles = Make.Go(name, parent).AddComponent<ParticleSystem>();
			ParticleSystem.MainModule main = particles.main;
			main.startLifetime = lifetime;
			main.startSizeXMultiplier = size;
			main.startSizeYMultiplier = size;
			particles.gameObject.AddComponent<ParticleSystemRenderer>().sharedMaterial = Make.Blank<Material>(name);
			return particles.gameObject;
		}

		static AudioSource TornadoSound(Transform parent, string name, float maxDistance)
		{
			AudioSource audio = Make.Go(name, parent).AddComponent<AudioSource>();
			audio.clip = Make.Blank<AudioClip>(name);
			audio.loop = true;
			audio.maxDistance = maxDistance;
			return audio;
		}

		static GameObject WarningPolygon(global::Tornado t, string name, MapPolygon.PolygonType type, float radius)
		{
			GameObject polygon = Make.Go(name, t.transform, false);
			polygon.AddComponent<LineRenderer>();
			MapPolygon map = polygon.AddComponent<MapPolygon>();
			map.tornado = t;
			map.type = type;
			map.radius = radius;
			return polygon;
		}

		static Thunderstorm TornadoThunderstorm(Transform root, global::Tornado t)
		{
			GameObject storm = Make.Go("Thunderstorm", root);
			Thunderstorm thunderstorm = storm.AddComponent<Thunderstorm>();
			thunderstorm.tornado = t;
			thunderstorm.Source = Make.Go("LightningSource", storm.transform);
			thunderstorm.Destination = Make.Go("LightningDestination", storm.transform);
			thunderstorm.StartVariance = new Vector3(50f, 0f, 50f);
			thunderstorm.EndVariance = new Vector3(20f, 0f, 20f);
			thunderstorm.cloudLight = Make.Go("CloudLight", storm.transform, false);
			thunderstorm.cloudLight.AddComponent<Light>().range = 1000f;
			thunderstorm.audioSource = storm.AddComponent<AudioSource>();
			thunderstorm.LightningStrikeAudioClips = new[] { Thunder("LightningStrike") };
			thunderstorm.StrongAudioClips = new[] { Thunder("StrongThunder") };
			thunderstorm.WeakAudioClips = new[] { Thunder("WeakThunder") };
			thunderstorm.lightningLayerMask = LayerMask.GetMask("Default", "Terrain");
			GameObject explosion = Make.Go("LightningExplosion");
			EngineLoop.MakeTemplate(explosion);
			explosion.AddComponent<ParticleSystem>();
			explosion.AddComponent<AudioSource>();
			thunderstorm.explosionObject = explosion;
			return thunderstorm;
		}

		/// <summary>A silent thunder clip of four seconds.</summary>
		static AudioClip Thunder(string name)
		{
			return AudioClip.Create(name, 4 * 22050, 1, 22050, false);
		}

		static CircularGravity ForceZone(global::Tornado t, string name)
		{
			GameObject zone = Make.Go(name, t.physicsRoot.transform);
			zone.layer = LayerMask.NameToLayer("Ignore Raycast");
			Rigidbody body = zone.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
			zone.AddComponent<SphereCollider>().isTrigger = true;
			return zone.AddComponent<CircularGravity>();
		}
	}
}
