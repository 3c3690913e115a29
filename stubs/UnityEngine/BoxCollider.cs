// Stand-in for Unity's BoxCollider: a box (center, size) in the object's space.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get { return LocalBoxToWorld(center, size); }
		}
	}
}
