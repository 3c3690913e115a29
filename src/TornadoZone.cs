using UnityEngine;

/// <summary>
/// The trigger of one of the tornado's force zones. What enters the inner zone (scenery, trees,
/// wind turbines, the car, the player) is told enterTornado and, when it leaves, exitTornado; what
/// enters the weak outer zone is told enterWeakTornado and enterTornadoZone (a wind turbine spins
/// up), and their exits when it leaves.
/// </summary>
public class TornadoZone : MonoBehaviour {

	public Tornado tornado;
	public bool isWeakZone = false;

	void OnTriggerEnter (Collider other) {
		GameObject target = getTarget(other);
		if (isWeakZone) {
			target.SendMessage("enterWeakTornado", tornado, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("enterTornadoZone", SendMessageOptions.DontRequireReceiver);
		} else {
			target.SendMessage("enterTornado", tornado, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnTriggerExit (Collider other) {
		GameObject target = getTarget(other);
		if (isWeakZone) {
			target.SendMessage("exitWeakTornado", SendMessageOptions.DontRequireReceiver);
			target.SendMessage("exitTornadoZone", SendMessageOptions.DontRequireReceiver);
		} else {
			target.SendMessage("exitTornado", tornado, SendMessageOptions.DontRequireReceiver);
		}
	}

	// A car or a flying object is reached through its rigidbody, scenery through its collider.
	private GameObject getTarget (Collider other) {
		return other.attachedRigidbody != null ? other.attachedRigidbody.gameObject : other.gameObject;
	}
}
