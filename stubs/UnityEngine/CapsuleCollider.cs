// Stand-in for Unity's CapsuleCollider: a capsule (center, radius, height along the direction axis 0/1/2 = x/y/z) in the object's space.
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		public override Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
				size[Mathf.Clamp(direction, 0, 2)] = Mathf.Max(height, radius * 2f);
				return LocalBoxToWorld(center, size);
			}
		}
	}
}
