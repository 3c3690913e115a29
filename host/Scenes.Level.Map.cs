// The level's ground and map: the terrain in 5 x 5 tiles of 1024 m ("Test Terrain_x{-2..2}_z{-2..2}", each with its
// TerrainBackup) that the TerrainStreamer shows around the map camera, which follows the local player; the glowing
// walls of the map limits; a place name on the map; a farm whose barn is one of its variants, set on the ground, with
// a lamp lit at night and dust tinted by the fog and blown by the wind; the sky clouds; the power line flash.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		const int TerrainTileSize = 1024;
		const int TerrainTilesPerSide = 2;

		/// <summary>The terrain tiles; the one at the centre is GameController's terrain.</summary>
		static Terrain LevelTerrainTiles()
		{
			TerrainData backup = new TerrainData();
			backup.name = "TestTerrainData";
			backup.size = new Vector3(TerrainTileSize, 600f, TerrainTileSize);
			Terrain center = null;
			for (int x = -TerrainTilesPerSide; x <= TerrainTilesPerSide; x++)
			{
				for (int z = -TerrainTilesPerSide; z <= TerrainTilesPerSide; z++)
				{
					GameObject tile = Make.Go("Test Terrain_x" + x + "_z" + z);
					tile.layer = LayerMask.NameToLayer("Terrain");
					tile.transform.position = new Vector3((x - 0.5f) * TerrainTileSize, 0f, (z - 0.5f) * TerrainTileSize);
					Terrain terrain = tile.AddComponent<Terrain>();
					terrain.terrainData = backup;
					tile.AddComponent<TerrainCollider>().terrainData = backup;
					tile.AddComponent<TerrainBackup>().backupTerrainData = backup;
					if (x == 0 && z == 0)
						center = terrain;
				}
			}
			return center;
		}

		static void LevelMap(GameController controller)
		{
			TerrainStreamer streamer = Make.Go("TerrainStreamer").AddComponent<TerrainStreamer>();
			streamer.player = controller.mapCamera.transform;
			streamer.terrainSize = TerrainTileSize;
			streamer.maxAxisValue = TerrainTilesPerSide;

			MapLimitWall(controller, controller.northLimit, MapLimit.Direction.NORTH);
			MapLimitWall(controller, controller.eastLimit, MapLimit.Direction.EAST);
			MapLimitWall(controller, controller.southLimit, MapLimit.Direction.SOUTH);
			MapLimitWall(controller, controller.westLimit, MapLimit.Direction.WEST);

			GameObject placeName = Make.Go("FarmMapName", Make.Go("MapNames").transform);
			placeName.transform.position = new Vector3(300f, 150f, -200f);
			placeName.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			placeName.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			placeName.AddComponent<TextMesh>().text = "Farm";
			placeName.AddComponent<MapName>();

			GameObject barn = Make.Go("Barn", Make.Go("Farm").transform);
			barn.transform.position = new Vector3(300f, 5f, -200f);
			barn.AddComponent<SnapToTerrain>();
			for (int i = 0; i < 3; i++)
				Make.Go("BarnVariant" + i, barn.transform, false).AddComponent<MeshRenderer>().sharedMaterial = Make.Blank<Material>("Barn" + i);
			barn.AddComponent<RandomChildActivation>();
			Light lamp = Make.Go("FarmLamp", barn.transform.parent).AddComponent<Light>();
			lamp.transform.position = new Vector3(306f, 4f, -200f);
			lamp.type = LightType.Point;
			lamp.gameObject.AddComponent<NightLight>();
			ParticleSystem dust = Make.Go("FarmDust", barn.transform.parent).AddComponent<ParticleSystem>();
			dust.transform.position = new Vector3(300f, 1f, -220f);
			dust.gameObject.AddComponent<ParticleSystemRenderer>().sharedMaterial = Make.Blank<Material>("Dust");
			dust.gameObject.AddComponent<ParticleFogColor>();
			dust.gameObject.AddComponent<ParticleWindDirection>();

			SkyClouds(controller);
		}

		/// <summary>The clouds drifting over the map, and the flash of a power line that a tornado enters.</summary>
		static void SkyClouds(GameController controller)
		{
			SkyCloudsGenerator clouds = Make.Go("SkyClouds").AddComponent<SkyCloudsGenerator>();
			clouds.transform.position = new Vector3(0f, 1200f, 0f);
			clouds.mapSize = new Vector3(2048f, 100f, 2048f);
			clouds.cloudCount = 20;
			GameObject cloud = Make.Go("SkyCloud");
			EngineLoop.MakeTemplate(cloud);
			cloud.AddComponent<MeshRenderer>().sharedMaterial = Make.Blank<Material>("Cloud");
			Make.Go("CloudCollider", cloud.transform).AddComponent<BoxCollider>().isTrigger = true;
			clouds.cloudPrefabs = new[] { cloud };

			GameObject flash = Make.Go("PowerFlash");
			EngineLoop.MakeTemplate(flash);
			flash.AddComponent<Light>().color = new Color(0.6f, 0.8f, 1f);
			PowerFlash power = flash.AddComponent<PowerFlash>();
			power.minIntensity = 0f;
			power.maxIntensity = 8f;
			power.minColor = new Color(0.5f, 0.7f, 1f);
			power.maxColor = new Color(0.8f, 0.9f, 1f);
			power.minDurationTime = 0.5f;
			power.maxDurationTime = 1.5f;
			controller.enterTornadoPowerFlash = flash;
		}

		static void MapLimitWall(GameController controller, GameObject limit, MapLimit.Direction direction)
		{
			Material material = Make.Blank<Material>("MapLimit");
			material.SetColor("_TintColor", new Color(1f, 0.2f, 0.2f, 0f));
			limit.AddComponent<MeshRenderer>().sharedMaterial = material;
			MapLimit wall = limit.AddComponent<MapLimit>();
			wall.gameController = controller;
			wall.direction = direction;
		}
	}
}
