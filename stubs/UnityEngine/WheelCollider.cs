// Stand-in for Unity's WheelCollider: a wheel (center, radius) in the object's space; the vehicle stand-in does the driving.
namespace UnityEngine
{
	public class WheelCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				float r = radius * MaxScale();
				return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
			}
		}
	}
}
