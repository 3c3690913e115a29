// Stand-in for CircularGravityForce's RotateAround: spins its object about a local axis at Speed degrees a second.
using UnityEngine;

namespace CircularGravityForce
{
	public class RotateAround : MonoBehaviour
	{
		public float Speed = 10f;
		public Vector3 Axis = Vector3.up;

		private void Update()
		{
			transform.Rotate(Axis * Speed * Time.deltaTime);
		}
	}
}
