// The "ProceduralCity" scene: nothing in the game loads a ProceduralMap, so it runs here on its own, as its code says:
// the generator (a small city, started 2 s after Start) with its marker child, the inactive root that collects the
// cells, and the "ProceduralCell" prefab that each cell copies: ProceduralCellObject on the root and the coloured
// "Plane" child.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		public const string ProceduralCity = "ProceduralCity";

		[Scene(ProceduralCity)]
		static void ProceduralCityScene()
		{
			GameObject camera = Make.Go("Main Camera");
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0f, 1500f, 0f);
			camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			camera.AddComponent<Camera>();

			ProceduralMap map = Make.Go("ProceduralMap").AddComponent<ProceduralMap>();
			map.mapSize = ProceduralMap.MapSize.Small;
			map.generateAutomatically = true;
			map.parcelSize = 12f;
			map.markerName = "ProceduralCell";
			map.marker = Make.Go("Marker", map.transform).transform;
			map.cellsRoot = Make.Go("Cells", null, false).transform;
		}
	}

	public static partial class Prefabs
	{
		[Prefab("ProceduralCell")]
		static GameObject ProceduralCell()
		{
			GameObject cell = Make.Go("ProceduralCell");
			cell.AddComponent<ProceduralCellObject>();
			GameObject plane = Make.Go("Plane", cell.transform);
			plane.AddComponent<MeshFilter>();
			plane.AddComponent<MeshRenderer>().sharedMaterial = Make.Blank<Material>("ProceduralCell");
			return cell;
		}
	}
}
