// The tornado part of the game level: the radar meshes' materials and the GPS storm overlay, the "Ground Material
// Manager" that holds the tornadoes' ground marks, the tornado spawners of the free-roaming (and debug) spawner roots
// (real tornadoes, and a fake one with a surround tornado), what GameController hands to the scenery that a tornado
// picks up (enter sounds and effects, the power flash, tree branches), a farm by the road (barrels, a power pole, a
// tree, a wind turbine, a gas station's fuel pump and a street lamp that lights at night) and the clouds in the sky.
using CircularGravityForce;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>Where the farm of tornado scenery stands.</summary>
		public static readonly Vector3 FarmPosition = new Vector3(250f, 0f, 150f);

		static void LevelTornadoes(GameController controller)
		{
			Make.Go("Ground Material Manager");
			foreach (GameObject root in new[] { controller.spawnersFreeRoaming, controller.spawnersDebug, controller.spawnersOnlineFreeRoaming })
			{
				TornadoSpawnerAt(root.transform, "TornadoSpawner", new Vector3(700f, 0f, 500f), 2, 300f);
				TornadoSpawner fakes = TornadoSpawnerAt(root.transform, "FakeTornadoSpawner", new Vector3(-800f, 0f, 600f), 1, 300f);
				fakes.tornadoType = global::Tornado.TornadoType.FAKE;
				fakes.surroundTornadoCount = 1;
			}
			TornadoSpawnerAt(controller.spawnersOnlineVersus.transform, "TornadoSpawner", new Vector3(0f, 0f, 500f), 2, 300f);

			// The GPS radar: the images of the heatmap renders on the radar meshes, and the storm overlay.
			controller.RadarReflectivityMesh.sharedMaterial = Make.Blank<Material>("RadarReflectivity");
			controller.RadarVelocityMesh.sharedMaterial = Make.Blank<Material>("RadarVelocity");
			MeshRenderer overlay = Make.Go("GPSHeatmap", controller.mapCamera.transform).AddComponent<MeshRenderer>();
			overlay.sharedMaterial = Make.Blank<Material>("GPSHeatmap");
			overlay.gameObject.AddComponent<Heatmap>().material = overlay.sharedMaterial;

			controller.enterTornadoSparksAudioClips = Make.Blanks<AudioClip>(2);
			controller.enterTornadoWoodAudioClips = Make.Blanks<AudioClip>(2);
			controller.enterTornadoMetalAudioClips = Make.Blanks<AudioClip>(2);
			controller.enterTornadoSparksParticle = Template("SparksParticle", typeof(ParticleSystem));
			controller.enterTornadoWoodParticle = Template("WoodParticle", typeof(ParticleSystem));
			controller.enterTornadoMetalParticle = Template("MetalParticle", typeof(ParticleSystem));
			controller.enterTornadoPowerFlash = Template("PowerFlash", typeof(Light), typeof(PowerFlash));
			PowerFlash flash = controller.enterTornadoPowerFlash.GetComponent<PowerFlash>();
			flash.minColor = new Color(0.5f, 0.6f, 1f);
			flash.maxColor = Color.white;
			flash.maxDurationTime = 2f;
			GameObject branch = Template("TreeBranch", typeof(BoxCollider));
			StaticTornadoObject branchObject = branch.AddComponent<StaticTornadoObject>();
			branchObject.objectMassType = StaticTornadoObject.ObjectMass.EXTRA_LIGHT;
			branchObject.objectDamageType = StaticTornadoObject.ObjectDamageType.WOOD;
			controller.treeBranchPrefabs = new[] { branch };

			Transform farm = Make.Go("Farm").transform;
			farm.position = FarmPosition;
			for (int i = 0; i < 3; i++)
				Scenery(farm, "Barrel (" + i + ")", new Vector3(4f * i, 0.5f, 0f), StaticTornadoObject.ObjectMass.LIGHT, StaticTornadoObject.ObjectEnterTornadoType.METAL);
			Scenery(farm, "PowerPole", new Vector3(0f, 4f, 12f), StaticTornadoObject.ObjectMass.HEAVY, StaticTornadoObject.ObjectEnterTornadoType.SPARKS);
			Scenery(farm, "FuelPump_0", new Vector3(-12f, 1f, 0f), StaticTornadoObject.ObjectMass.HEAVY, StaticTornadoObject.ObjectEnterTornadoType.METAL);
			FarmTree(farm, new Vector3(10f, 4f, 10f));
			GameObject turbine = Scenery(farm, "WindTurbine", new Vector3(-40f, 20f, 20f), StaticTornadoObject.ObjectMass.EXTRA_HEAVY, StaticTornadoObject.ObjectEnterTornadoType.METAL);
			turbine.AddComponent<RotateAround>().Axis = Vector3.forward;
			turbine.AddComponent<WindTurbine>();
			GameObject lamp = Make.Go("StreetLamp", farm);
			lamp.transform.localPosition = new Vector3(5f, 6f, -6f);
			lamp.AddComponent<Light>().type = LightType.Point;
			lamp.AddComponent<NightLight>();

			// Clouds in the sky over the whole map, drifting with the wind.
			SkyCloudsGenerator sky = Make.Go("SkyClouds").AddComponent<SkyCloudsGenerator>();
			sky.transform.position = new Vector3(0f, 700f, 0f);
			sky.mapSize = new Vector3(3000f, 100f, 3000f);
			sky.cloudCount = 20;
			GameObject cloud = Template("Cloud", typeof(MeshRenderer));
			Make.Go("CloudCollider", cloud.transform).AddComponent<BoxCollider>();
			sky.cloudPrefabs = new[] { cloud };
		}

		/// <summary>A tornado spawner under a spawner root (free roaming, a mission's), spawning tornadoCount tornadoes within spawnRadius of it.</summary>
		public static TornadoSpawner TornadoSpawnerAt(Transform root, string name, Vector3 position, int tornadoCount = 1, float spawnRadius = 0f)
		{
			TornadoSpawner spawner = Make.Go(name, root).AddComponent<TornadoSpawner>();
			spawner.transform.localPosition = position;
			spawner.tornadoPrefab = Resources.Load<GameObject>("Tornado");
			spawner.tornadoCount = tornadoCount;
			spawner.spawnRadius = spawnRadius;
			return spawner;
		}

		/// <summary>A prefab kept aside (a template) with the given components.</summary>
		static GameObject Template(string name, params System.Type[] components)
		{
			GameObject template = Make.Go(name);
			EngineLoop.MakeTemplate(template);
			foreach (System.Type component in components)
				template.AddComponent(component);
			return template;
		}

		static GameObject Scenery(Transform parent, string name, Vector3 position, StaticTornadoObject.ObjectMass mass, StaticTornadoObject.ObjectEnterTornadoType enterType)
		{
			GameObject go = Make.Go(name, parent);
			go.transform.localPosition = position;
			go.AddComponent<BoxCollider>().size = new Vector3(1f, 2f * position.y, 1f);
			StaticTornadoObject staticObject = go.AddComponent<StaticTornadoObject>();
			staticObject.objectMassType = mass;
			staticObject.objectEnterTornadoType = enterType;
			staticObject.objectDamageType = StaticTornadoObject.ObjectDamageType.METAL;
			return go;
		}

		static void FarmTree(Transform parent, Vector3 position)
		{
			GameObject tree = Scenery(parent, "Tree", position, StaticTornadoObject.ObjectMass.HEAVY, StaticTornadoObject.ObjectEnterTornadoType.WOOD);
			tree.GetComponent<StaticTornadoObject>().objectDamageType = StaticTornadoObject.ObjectDamageType.WOOD;
			tree.AddComponent<Tree>();
			StaticTornadoTree treeScript = tree.AddComponent<StaticTornadoTree>();
			MeshRenderer leaves = Make.Go("Leaves", tree.transform).AddComponent<MeshRenderer>();
			Material leavesMaterial = Make.Blank<Material>("Leaves");
			leavesMaterial.SetFloat("_Cutoff", 0.3f);
			leavesMaterial.SetColor("_Color", Color.green);
			leaves.sharedMaterial = leavesMaterial;
			treeScript.leavesRenderers = new[] { leaves };
			treeScript.billboardRenderer = Make.Go("Billboard", tree.transform).AddComponent<BillboardRenderer>();
			treeScript.bareBillboard = Make.Blank<BillboardAsset>("BareTree");
			treeScript.windyLeaves = Make.Go("WindyLeaves", tree.transform).AddComponent<ParticleSystem>();
			treeScript.windyLeaves.gameObject.AddComponent<ParticleWindDirection>();
			LODGroup lods = tree.AddComponent<LODGroup>();
			lods.SetLODs(new[] { new LOD(0.5f, new Renderer[] { leaves }), new LOD(0.2f, new Renderer[] { leaves }), new LOD(0.1f, new Renderer[] { leaves }), new LOD(0.01f, new Renderer[] { treeScript.billboardRenderer }) });
		}
	}
}
