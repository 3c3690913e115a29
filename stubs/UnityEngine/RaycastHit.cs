// Stand-in for Unity's RaycastHit: what a ray struck (point, normal, distance, collider).
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;

		Collider m_Collider;

		public Collider collider
		{
			get { return m_Collider; }
			set { m_Collider = value; }
		}

		public Transform transform
		{
			get { return m_Collider != null ? m_Collider.transform : null; }
		}

		public Rigidbody rigidbody
		{
			get { return m_Collider != null ? m_Collider.attachedRigidbody : null; }
		}
	}
}
