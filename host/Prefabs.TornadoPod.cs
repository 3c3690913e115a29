// The "TornadoPod" prefab: the probe that the car carries in its trunk (CarTornado.tornadoPodPrefab, a plain
// Instantiate) and that the player places on the ground (Player.tornadoPodPrefab, PhotonNetwork.Instantiate by name):
// TornadoPod with its PhotonView, sound, the trigger collider Player turns on once placed, the spinning helix and
// arrow, the flickering light and the map icon.
using UnityEngine;

namespace Host
{
	public static partial class Prefabs
	{
		static GameObject tornadoPod;

		[Prefab("TornadoPod")]
		static GameObject TornadoPod()
		{
			return TornadoPodTemplate();
		}

		/// <summary>The pod prefab (a template built once), for the prefab fields that point at it.</summary>
		internal static GameObject TornadoPodTemplate()
		{
			if (tornadoPod != null)
				return tornadoPod;
			tornadoPod = Make.Go("TornadoPod");
			EngineLoop.MakeTemplate(tornadoPod);
			tornadoPod.AddComponent<PhotonView>();
			tornadoPod.AddComponent<AudioSource>();
			SphereCollider trigger = tornadoPod.AddComponent<SphereCollider>();
			trigger.isTrigger = true;
			trigger.radius = 2f;
			trigger.enabled = false;
			global::TornadoPod pod = tornadoPod.AddComponent<global::TornadoPod>();

			pod.center = Make.Go("Center", tornadoPod.transform).transform;
			pod.center.localPosition = new Vector3(0f, 0.5f, 0f);
			pod.helix = Make.Go("Helix", tornadoPod.transform);
			pod.helix.AddComponent<CircularGravityForce.RotateAround>().enabled = false;
			pod.arrow = Make.Go("Arrow", tornadoPod.transform);
			pod.arrow.AddComponent<CircularGravityForce.RotateAround>().enabled = false;
			pod.flickeringLight = Make.Go("FlickeringLight", tornadoPod.transform);
			pod.flickeringLight.AddComponent<MeshRenderer>().sharedMaterial = Make.Blank<Material>("PodLight");
			pod.mapIcon = Make.Go("MapIcon", tornadoPod.transform);
			pod.mapIcon.AddComponent<MeshRenderer>().sharedMaterial = Make.Blank<Material>("PodMapIcon");
			pod.mapIcon.AddComponent<MapMarker>();
			pod.icon = new Texture2D(1, 1);
			pod.icon.name = "PodIcon";
			return tornadoPod;
		}
	}
}
