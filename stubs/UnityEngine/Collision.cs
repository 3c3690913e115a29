// Stand-in for Unity's Collision: what OnCollisionEnter/Stay/Exit receive, seen from the receiving object.
namespace UnityEngine
{
	public class Collision
	{
		Collider m_Collider;
		Vector3 m_RelativeVelocity;
		ContactPoint[] m_Contacts;

		internal Collision(Collider other, Vector3 relativeVelocity, ContactPoint[] contacts)
		{
			m_Collider = other;
			m_RelativeVelocity = relativeVelocity;
			m_Contacts = contacts;
		}

		public Collider collider { get { return m_Collider; } }
		/// <summary>
		/// Unity gives the attached rigidbody's object first; this stub doesn't.
		/// </summary>
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
	}
}
