// The tornado controller prefab that PlayerSpawner instantiates when the local player plays the tornado (game mode
// TORNADO_CONTROLLER): TornadoController with TornadoInput and TornadoMove on the root, a copy of the tornado prefab as a
// child (controlled, so it stays there), the orbiting camera with the weather particles that UniStorm drives once
// GameController.setTornadoController hands them over, the lightning bolt, and the tornado's own game UI. Art is a blank
// placeholder.
using UnityEngine;

namespace Host
{
	public static partial class Prefabs
	{
		static GameObject tornadoController;

		/// <summary>The tornado controller prefab (a template built once with the prefabs, so that no scene change removes
		/// it), handed to the level's player spawners.</summary>
		[Prefab("TornadoController")]
		internal static GameObject TornadoControllerTemplate()
		{
			if (tornadoController != null)
				return tornadoController;
			tornadoController = Make.Go("TornadoController");
			EngineLoop.MakeTemplate(tornadoController);
			Transform root = tornadoController.transform;
			TornadoController controller = tornadoController.AddComponent<TornadoController>();
			tornadoController.AddComponent<TornadoInput>();
			TornadoMove move = tornadoController.AddComponent<TornadoMove>();
			move.undeployedSpeed = 20f;
			move.deployedSpeed = 10f;

			controller.tornado = Object.Instantiate(TornadoTemplate(), root).GetComponent<global::Tornado>();
			controller.tornado.name = "Tornado";
			controller.tornado.isControlled = true;

			// The camera starts 50 up and 200 back; TornadoInput keeps the height and orbits it with the zoom and the look.
			GameObject cameraObject = Make.Go("TornadoCamera", root);
			cameraObject.transform.localPosition = new Vector3(0f, 50f, -200f);
			controller.mainCamera = cameraObject.AddComponent<Camera>();
			controller.mainCamera.farClipPlane = 5000f;
			cameraObject.AddComponent<AudioListener>();
			controller.rain = Particles(cameraObject.transform, "Rain", 0f);
			controller.rainMist = Particles(cameraObject.transform, "RainMist", 0f);
			controller.rainSplashes = Particles(cameraObject.transform, "RainSplashes", 0f);
			controller.snow = Particles(cameraObject.transform, "Snow", 0f);
			controller.butterflies = Particles(cameraObject.transform, "Butterflies", 0f);
			controller.snowMistFog = Particles(cameraObject.transform, "SnowMistFog", 0f);
			controller.windyLeaves = Particles(cameraObject.transform, "WindyLeaves", 0f);
			controller.lightningBolt = Make.Go("LightningBolt", root).AddComponent<LightningBolt>();

			// The tornado's game UI: the controls panel, hidden with the rest of the HUD.
			GameObject canvas = Make.Go("TornadoCanvas", root, true, true);
			canvas.AddComponent<Canvas>();
			GameObject controls = Make.Go("TornadoControlsUI", canvas.transform, true, true);
			Make.Image(controls.transform, "TornadoControlsImage");
			controller.gameUI = new[] { controls };
			return tornadoController;
		}
	}
}
