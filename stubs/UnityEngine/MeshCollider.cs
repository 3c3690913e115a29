// Stand-in for Unity's MeshCollider: its shape is taken as a unit box in the object's space (no mesh data here).
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		public bool convex;

		public override Bounds bounds
		{
			get { return LocalBoxToWorld(Vector3.zero, Vector3.one); }
		}
	}
}
