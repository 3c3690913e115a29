// The "Splash" scene: the studio logo on a canvas and a camera that SplashUIMenu drifts forward, then fades to the
// main menu.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
	public static partial class Scenes
	{
		[Scene("Splash")]
		static void Splash()
		{
			GameObject camera = Make.Go("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.AddComponent<AudioListener>();

			GameObject canvas = Make.Go("Canvas", null, true, true);
			canvas.AddComponent<Canvas>();
			Make.Image(canvas.transform, "Logo");

			SplashUIMenu splash = Make.Go("SplashUIMenu").AddComponent<SplashUIMenu>();
			splash.nextScene = "Main Menu";
			splash.splashDuration = 4f;
			splash.cameraMovementSpeed = 0.1f;

			Make.Go("EventSystem").AddComponent<EventSystem>();
		}
	}
}
