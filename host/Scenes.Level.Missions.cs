// The tornadoes of the missions: each mission's spawner root gets its tornado spawner. The first mission's (on foot,
// photos) stands in sight ahead of its player start, the later ones further out for the car, and the gas station
// mission's by the farm's fuel pump.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void MissionTornadoes(GameController controller)
		{
			MissionTornado(controller, 0, new Vector3(0f, 0f, 400f), 1, 0f);
			MissionTornado(controller, 1, new Vector3(400f, 0f, 700f), 1, 100f);
			MissionTornado(controller, 2, new Vector3(200f, 0f, 600f), 1, 100f);
			MissionTornado(controller, 3, new Vector3(-100f, 0f, 800f), 1, 200f);
			MissionTornado(controller, 4, new Vector3(600f, 0f, 600f), 2, 200f);
			MissionTornado(controller, 5, FarmPosition + new Vector3(0f, 0f, 300f), 1, 50f);
			MissionTornado(controller, 6, new Vector3(600f, 0f, 700f), 2, 300f);
		}

		/// <summary>The tornado spawner of a mission (0-based) at a place of the level.</summary>
		static void MissionTornado(GameController controller, int mission, Vector3 position, int tornadoCount, float spawnRadius)
		{
			TornadoSpawnerAt(controller.spawnersMissions[mission].transform, "TornadoSpawner", position, tornadoCount, spawnRadius);
		}
	}
}
