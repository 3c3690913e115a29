// Stand-in for Unity's SphereCollider: a sphere (center, radius) in the object's space; its bounds are the box around it.
namespace UnityEngine
{
	public class SphereCollider : Collider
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
