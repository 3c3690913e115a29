// Stand-in for Unity's CharacterController: an upright capsule (center, height, radius) that the game moves; it takes part in trigger messages like a body.
namespace UnityEngine
{
	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float height = 2f;
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
				float h = Mathf.Max(height * Mathf.Abs(s.y), r * 2f);
				return new Bounds(transform.TransformPoint(center), new Vector3(r * 2f, h, r * 2f));
			}
		}
	}
}
