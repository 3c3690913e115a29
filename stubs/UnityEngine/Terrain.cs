// Stand-in for Unity's Terrain: a terrain in the scene; its heights come from its terrain data, its drawing settings are held.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Terrain : Behaviour
	{
		public TerrainData terrainData;
		public float detailObjectDistance = 80f;
		public float detailObjectDensity = 1f;
		public float treeDistance = 5000f;
		public float basemapDistance = 1000f;

		public Terrain()
		{
			Physics.Hook();
		}

		// the first enabled terrain in the scene
		public static Terrain activeTerrain
		{
			get
			{
				foreach (Terrain t in Object.FindObjectsOfType<Terrain>())
				{
					if (t.enabled) return t;
				}
				return null;
			}
		}

		public static Terrain[] activeTerrains
		{
			get
			{
				List<Terrain> list = new List<Terrain>();
				foreach (Terrain t in Object.FindObjectsOfType<Terrain>())
				{
					if (t.enabled) list.Add(t);
				}
				return list.ToArray();
			}
		}

		// the ground's height above the terrain's own position at a world point (0 without terrain data)
		public float SampleHeight(Vector3 worldPosition)
		{
			if (terrainData == null) return 0f;
			Vector3 local = worldPosition - transform.position;
			Vector3 size = terrainData.size;
			float x = size.x > 0f ? local.x / size.x : 0f;
			float z = size.z > 0f ? local.z / size.z : 0f;
			return terrainData.GetInterpolatedHeight(x, z);
		}

	}
}
