using UnityEngine;

public class PositionBounds : MonoBehaviour {
	/// <summary>
	/// Removes objects whose position has become exactly infinite on every axis.
	/// </summary>
	void Update () {
		// Exact comparison: the approximate == subtracts the infinities and never matches.
		if(transform.position.Equals(Vector3.positiveInfinity) || transform.position.Equals(Vector3.negativeInfinity)) {
			Destroy (gameObject);
		}
	}
}
