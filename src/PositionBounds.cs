using UnityEngine;

public class PositionBounds : MonoBehaviour {
	/// <summary>
	/// Removes objects whose position has become exactly infinite on every axis.
	/// </summary>
	void Update () {
		if(transform.position == Vector3.positiveInfinity || transform.position == Vector3.negativeInfinity) {
			Destroy (gameObject);
		}
	}
}
