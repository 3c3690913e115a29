// The "Demo" scene: the leftovers of the assets' demo scenes that nothing in the game loads, each where its code says
// it runs: the showroom camera easing between viewpoints with its UI buttons (next, previous, re-render the reflection
// probe), the camera swap of the car demo (Space), the car asset's CarController running its Inputs and exhaust Smoke,
// and PUN's jump-and-run demo that spawns the "Physics Box" scene objects when the master client joins the room that
// PUN's ConnectAndJoinRandom joins at the start.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
	public static partial class Scenes
	{
		[Scene("Demo")]
		static void Demo()
		{
			GameObject camera = Make.Go("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			DemoCameraController showroom = Make.Go("DemoCameraController").AddComponent<DemoCameraController>();
			showroom.Camera = camera.transform;
			showroom.Positions = new Transform[3];
			for (int i = 0; i < 3; i++)
			{
				showroom.Positions[i] = Make.Go("CameraPosition" + i, showroom.transform).transform;
				showroom.Positions[i].position = new Vector3(6f * (i - 1), 2f, -6f);
				showroom.Positions[i].rotation = Quaternion.Euler(10f, -30f * (i - 1), 0f);
			}
			camera.transform.position = showroom.Positions[0].position;
			camera.transform.rotation = showroom.Positions[0].rotation;
			showroom.reflexionProbe = Make.Go("ReflectionProbe").AddComponent<ReflectionProbe>();
			Transform canvas = Make.Go("Canvas", null, true, true).transform;
			canvas.gameObject.AddComponent<Canvas>();
			Make.Button(canvas, "NextPosition", showroom.NextPosition);
			Make.Button(canvas, "PreviousPosition", showroom.PreviousPosition);
			Make.Button(canvas, "UpdateReflexionProbe", showroom.UpdateReflexionProbe);

			GameObject car = Make.Go("DemoCar");
			SwapCamera swap = car.AddComponent<SwapCamera>();
			swap.carCamera = Make.Go("CarCamera", car.transform);
			swap.carCamera.AddComponent<Camera>();
			swap.firstPersonCamera = Make.Go("FirstPersonCamera", car.transform, false);
			swap.firstPersonCamera.AddComponent<Camera>();
			CarController controller = car.AddComponent<CarController>();
			Smoke smoke = new Smoke();
			smoke.exhaust = Make.Go("Exhaust", car.transform).AddComponent<ParticleSystem>();
			controller.parts = new object[] { new Inputs(), smoke };

			GameObject jumpAndRun = Make.Go("Demo2DJumpAndRun");
			jumpAndRun.AddComponent<Demo2DJumpAndRun>();
			jumpAndRun.AddComponent<ConnectAndJoinRandom>();
			Make.Go("Ground").AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 40f);
			Make.Go("EventSystem").AddComponent<EventSystem>();
		}
	}

	public static partial class Prefabs
	{
		[Prefab("Physics Box")]
		static GameObject PhysicsBox()
		{
			GameObject box = Make.Go("Physics Box");
			box.AddComponent<PhotonView>();
			box.AddComponent<Rigidbody>();
			box.AddComponent<BoxCollider>();
			return box;
		}
	}
}
