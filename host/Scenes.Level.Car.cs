// The places of the level where the car is looked after, on the road ahead of the free roaming start: 340 m on, a gas
// station whose long forecourt is a FuelZone; from 435 m on, the yard of a repair workshop (the RepairWorkshop trigger
// with its markers) before its building (a StaticTornadoObject across the road at 530 m). Behind the start, a general
// store (StoreZone, shop 1) that the player walks into, and behind the car a field where cars may not stop in online
// games (CarForbiddenZone, its fence shown while a car stops there).
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void CarZones()
		{
			GameObject gasStation = Make.Go("GasStation");
			gasStation.transform.position = new Vector3(6f, 0f, 340f);
			Zone<FuelZone>(gasStation.transform, "FuelZone", new Vector3(16f, 4f, 60f));

			GameObject workshop = Make.Go("RepairWorkshopBuilding");
			workshop.transform.position = new Vector3(6f, 0f, 530f);
			workshop.AddComponent<StaticTornadoObject>().objectMassType = StaticTornadoObject.ObjectMass.EXTRA_HEAVY;
			BoxCollider walls = workshop.AddComponent<BoxCollider>();
			walls.center = new Vector3(0f, 4f, 0f);
			walls.size = new Vector3(40f, 8f, 10f);
			RepairWorkshop repair = Zone<RepairWorkshop>(workshop.transform, "RepairWorkshop", new Vector3(16f, 4f, 60f));
			repair.transform.localPosition += new Vector3(0f, 0f, -65f);
			MeshRenderer marker = Make.Go("RepairMarker", repair.transform).AddComponent<MeshRenderer>();
			marker.transform.localPosition = new Vector3(0f, 6f, 0f);
			marker.sharedMaterial = Make.Blank<Material>("RepairMarker");
			repair.renderers = new Renderer[] { marker };

			GameObject forbidden = Make.Go("ForbiddenField");
			forbidden.transform.position = new Vector3(6f, 0f, -45f);
			CarForbiddenZone field = Zone<CarForbiddenZone>(forbidden.transform, "CarForbiddenZone", new Vector3(30f, 4f, 50f));
			MeshRenderer fence = field.gameObject.AddComponent<MeshRenderer>();
			fence.sharedMaterial = Make.Blank<Material>("ForbiddenZone");
			fence.enabled = false;

			GameObject store = Make.Go("GeneralStoreBuilding");
			store.transform.position = new Vector3(0f, 0f, -12f);
			StoreZone storeZone = Zone<StoreZone>(store.transform, "StoreZone", new Vector3(6f, 4f, 6f));
			storeZone.shopIndex = 1;
			MeshRenderer storeMarker = Make.Go("StoreMarker", storeZone.transform).AddComponent<MeshRenderer>();
			storeMarker.transform.localPosition = new Vector3(0f, 4f, 0f);
			storeMarker.sharedMaterial = Make.Blank<Material>("StoreMarker");
		}

		static T Zone<T>(Transform parent, string name, Vector3 size) where T : Component
		{
			GameObject zone = Make.Go(name, parent);
			zone.transform.localPosition = new Vector3(0f, size.y * 0.5f, 0f);
			BoxCollider box = zone.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = size;
			return zone.AddComponent<T>();
		}
	}
}
