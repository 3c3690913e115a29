// Stand-in for CircularGravityForce's CircularGravity: each physics step pushes every rigidbody within Size of it away from its centre with ForcePower (a negative power pulls inward).
using UnityEngine;

namespace CircularGravityForce
{
	public class CircularGravity : MonoBehaviour
	{
		public float ForcePower = 10f;
		public float Size = 5f;

		private void FixedUpdate()
		{
			Vector3 centre = transform.position;
			foreach (Rigidbody body in FindObjectsOfType<Rigidbody>())
			{
				Vector3 offset = body.position - centre;
				if (offset.magnitude > Size || offset == Vector3.zero || body.isKinematic)
					continue;
				body.AddForce(offset.normalized * ForcePower);
			}
		}
	}
}
