// Stand-in for Unity's ContactPoint: one point where two colliders touch.
namespace UnityEngine
{
	public struct ContactPoint
	{
		Vector3 m_Point;
		Vector3 m_Normal;
		Collider m_ThisCollider;
		Collider m_OtherCollider;
		float m_Separation;

		internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider, float separation)
		{
			m_Point = point;
			m_Normal = normal;
			m_ThisCollider = thisCollider;
			m_OtherCollider = otherCollider;
			m_Separation = separation;
		}

		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Collider thisCollider { get { return m_ThisCollider; } }
		public Collider otherCollider { get { return m_OtherCollider; } }
		public float separation { get { return m_Separation; } }
	}
}
