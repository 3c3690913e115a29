// The rest of the CarTornado prefab: the CarPlayerTrigger volumes, where a player on foot is offered the seats (by the
// doors), the hood (in front), the trunk (behind), the pods (beside the truck bed), the fuel cap (left rear) and each
// wheel, each with the point the player must look at (seats and pods kept apart so that a player stands in one at a
// time); the breakable windows (the windshield apart from the side and rear windows); and the scale of the root.
// The car is built in metres, but its root is scaled down by CarScale as the original model's was (the inverse scale
// CarTornado gives the pods in its trunk tells of it), so that the car's own units are larger: an impact harms the car
// only at 7 of them or more from its centre along its length, at its front or rear. Every position and collider under
// the root is then given in the root's units.
using UnityEngine;

namespace Host
{
	public static partial class Prefabs
	{
		const float CarScale = 0.35f;

		static void CarParts(Transform root, CarTornado car)
		{
			CarTriggers(root, car);
			CarWindows(root, car);
			foreach (Transform part in root.GetComponentsInChildren<Transform>(true))
			{
				if (part != root)
					part.localPosition /= CarScale;
			}
			foreach (BoxCollider box in root.GetComponentsInChildren<BoxCollider>(true))
			{
				box.center /= CarScale;
				box.size /= CarScale;
			}
			foreach (WheelCollider wheel in root.GetComponentsInChildren<WheelCollider>(true))
				wheel.radius /= CarScale;
			root.localScale = Vector3.one * CarScale;
		}

		// The windshield, and the side and rear windows, each breaking into a copy of the broken glass.
		static void CarWindows(Transform root, CarTornado car)
		{
			GameObject brokenGlass = Make.Go("BrokenGlass");
			EngineLoop.MakeTemplate(brokenGlass);
			brokenGlass.AddComponent<BrokenGlass>();
			Make.Go("BrokenGlassModel", brokenGlass.transform).AddComponent<Animator>();
			Transform windows = Make.Go("Windows", root).transform;
			car.windshieldDestructibles = new[] { Window(windows, "Windshield", new Vector3(0f, 1.9f, 1.2f), brokenGlass) };
			car.carDestructibles = new[]
			{
				Window(windows, "LeftWindow", new Vector3(-0.95f, 1.9f, 0.3f), brokenGlass), Window(windows, "RightWindow", new Vector3(0.95f, 1.9f, 0.3f), brokenGlass),
				Window(windows, "RearWindow", new Vector3(0f, 1.9f, -0.6f), brokenGlass), car.windshieldDestructibles[0]
			};
		}

		static Destructible Window(Transform parent, string name, Vector3 position, GameObject brokenGlass)
		{
			GameObject window = Make.Go(name, parent);
			window.transform.localPosition = position;
			window.AddComponent<MeshRenderer>().sharedMaterial = Make.Blank<Material>("Glass");
			Destructible glass = window.AddComponent<Destructible>();
			glass.brokenVersion = brokenGlass.GetComponent<BrokenGlass>();
			glass.objectFate = EnumObjectFate.DoNothing;
			return glass;
		}

		static void CarTriggers(Transform root, CarTornado car)
		{
			Transform triggers = Make.Go("PlayerTriggers", root).transform;
			// Neighbouring zones round the car lie a metre apart, the player's width, so that he stands in one at a time.
			CarTrigger(triggers, car, CarPlayerTrigger.TriggerType.DRIVER_SEAT, new Vector3(-1.9f, 1f, 0.2f), new Vector3(1.4f, 2f, 1f), new Vector3(-1f, 1.4f, 0.4f));
			CarTrigger(triggers, car, CarPlayerTrigger.TriggerType.COPILOT_SEAT, new Vector3(1.9f, 1f, 0.2f), new Vector3(1.4f, 2f, 1f), new Vector3(1f, 1.4f, 0.4f));
			CarTrigger(triggers, car, CarPlayerTrigger.TriggerType.CAR_HOOD, new Vector3(0f, 1f, 3.8f), new Vector3(4.4f, 2f, 1f), car.enginePosition.localPosition);
			CarTrigger(triggers, car, CarPlayerTrigger.TriggerType.CAR_TRUNK, new Vector3(0f, 1f, -4.2f), new Vector3(4.4f, 2f, 1f), new Vector3(0f, 1.1f, -2.7f));
			CarTrigger(triggers, car, CarPlayerTrigger.TriggerType.CAR_PODS, new Vector3(1.9f, 1f, -1.4f), new Vector3(1.4f, 2f, 0.2f), new Vector3(0f, 1f, -1.8f));
			CarTrigger(triggers, car, CarPlayerTrigger.TriggerType.CAR_FUEL, new Vector3(-1.9f, 1f, -1.4f), new Vector3(1.4f, 2f, 0.2f), car.fuelPosition.localPosition);
			CarPlayerTrigger.TriggerType[] wheels = { CarPlayerTrigger.TriggerType.CAR_WHEEL_FL, CarPlayerTrigger.TriggerType.CAR_WHEEL_FR, CarPlayerTrigger.TriggerType.CAR_WHEEL_RL, CarPlayerTrigger.TriggerType.CAR_WHEEL_RR };
			for (int i = 0; i < wheels.Length; i++)
			{
				// wide enough that the player still stands in it after stepping back to change the wheel
				float x = i % 2 == 0 ? -2.1f : 2.1f;
				Vector3 wheel = car.truckController.Wheels[i].transform.parent.localPosition;
				CarTrigger(triggers, car, wheels[i], new Vector3(x, 1f, i < 2 ? 2f : -2.6f), new Vector3(2.4f, 2f, i < 2 ? 0.6f : 0.2f), wheel);
			}
		}

		static void CarTrigger(Transform parent, CarTornado car, CarPlayerTrigger.TriggerType type, Vector3 position, Vector3 size, Vector3 lookAt)
		{
			GameObject zone = Make.Go(type + "Trigger", parent);
			zone.transform.localPosition = position;
			BoxCollider box = zone.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = size;
			CarPlayerTrigger trigger = zone.AddComponent<CarPlayerTrigger>();
			trigger.car = car;
			trigger.triggerType = type;
			trigger.lookAtPosition = Make.Go("LookAt", parent).transform;
			trigger.lookAtPosition.localPosition = lookAt;
		}
	}
}
