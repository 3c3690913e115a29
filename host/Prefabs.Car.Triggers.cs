// The CarTornado prefab's CarPlayerTrigger volumes: where a player on foot is offered the seats (by the doors), the
// hood (in front), the trunk (behind), the pods (beside the truck bed), the fuel cap (left rear) and each wheel,
// each with the point the player must look at. Seats and pods are kept apart so that a player stands in one at a time.
using UnityEngine;

namespace Host
{
	public static partial class Prefabs
	{
		static void CarTriggers(Transform root, CarTornado car)
		{
			Transform triggers = Make.Go("PlayerTriggers", root).transform;
			CarTrigger(triggers, car, CarPlayerTrigger.TriggerType.DRIVER_SEAT, new Vector3(-1.9f, 1f, 0.5f), new Vector3(1.4f, 2f, 1.2f), new Vector3(-1f, 1.4f, 0.4f));
			CarTrigger(triggers, car, CarPlayerTrigger.TriggerType.COPILOT_SEAT, new Vector3(1.9f, 1f, 0.5f), new Vector3(1.4f, 2f, 1.2f), new Vector3(1f, 1.4f, 0.4f));
			CarTrigger(triggers, car, CarPlayerTrigger.TriggerType.CAR_HOOD, new Vector3(0f, 1f, 3.6f), new Vector3(2f, 2f, 1.4f), car.enginePosition.localPosition);
			CarTrigger(triggers, car, CarPlayerTrigger.TriggerType.CAR_TRUNK, new Vector3(0f, 1f, -3.6f), new Vector3(2f, 2f, 1.4f), new Vector3(0f, 1.1f, -2.7f));
			CarTrigger(triggers, car, CarPlayerTrigger.TriggerType.CAR_PODS, new Vector3(1.9f, 1f, -1.2f), new Vector3(1.4f, 2f, 0.8f), new Vector3(0f, 1f, -1.8f));
			CarTrigger(triggers, car, CarPlayerTrigger.TriggerType.CAR_FUEL, new Vector3(-1.9f, 1f, -1.2f), new Vector3(1.4f, 2f, 0.8f), car.fuelPosition.localPosition);
			CarPlayerTrigger.TriggerType[] wheels = { CarPlayerTrigger.TriggerType.CAR_WHEEL_FL, CarPlayerTrigger.TriggerType.CAR_WHEEL_FR, CarPlayerTrigger.TriggerType.CAR_WHEEL_RL, CarPlayerTrigger.TriggerType.CAR_WHEEL_RR };
			for (int i = 0; i < wheels.Length; i++)
			{
				float x = i % 2 == 0 ? -1.9f : 1.9f;
				Vector3 wheel = car.truckController.Wheels[i].transform.parent.localPosition;
				CarTrigger(triggers, car, wheels[i], new Vector3(x, 1f, i < 2 ? 2f : -2.3f), new Vector3(1.4f, 2f, 0.8f), wheel);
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
