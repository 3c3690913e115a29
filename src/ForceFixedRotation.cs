using UnityEngine;

/// <summary>
/// Keeps the object's world rotation as it was when the component was added, whatever its parent
/// does (the controlled tornado while the controller yaws).
/// </summary>
public class ForceFixedRotation : MonoBehaviour {

	private Quaternion fixedRotation;

	void Awake () {
		fixedRotation = transform.rotation;
	}

	void LateUpdate () {
		transform.rotation = fixedRotation;
	}
}
