// Stand-in for Unity's Rigidbody: mass, velocities and forces, integrated by the physics step (gravity, drag, constraints).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		/// <summary>
		/// A fixed cap of 7 radians per second here; Unity exposes maxAngularVelocity as a settable
		/// property.
		/// </summary>
		const float maxAngularVelocity = 7f;

		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		public Vector3 centerOfMass;

		/// <summary>
		/// Set only by Sleep and cleared by WakeUp or any force or torque call; unlike Unity, a
		/// slow body never falls asleep by itself.
		/// </summary>
		bool m_Sleeping;
		Vector3 m_Force;
		Vector3 m_AngularAcceleration;
		Vector3 m_VelocityChange;
		Vector3 m_AngularVelocityChange;
		bool m_HasMovePosition;
		Vector3 m_MovePosition;
		bool m_HasMoveRotation;
		Quaternion m_MoveRotation;

		public Rigidbody()
		{
			Physics.Hook();
		}

		public Vector3 position
		{
			get { return transform.position; }
			// Writes straight to the transform; in Unity, setting Rigidbody.position updates the
			// Transform only after the next physics step.
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		Vector3 worldCenterOfMass
		{
			get { return transform.TransformPoint(centerOfMass); }
		}

		// the principal moments of a solid box around the body's colliders
		Vector3 InertiaTensor()
		{
			Vector3 s = Vector3.one;
			bool any = false;
			Bounds all = new Bounds();
			foreach (Collider c in GetComponentsInChildren<Collider>())
			{
				if (c.isTrigger || c.attachedRigidbody != this) continue;
				if (!any) all = c.bounds; else all.Encapsulate(c.bounds);
				any = true;
			}
			if (any) s = all.size;
			// The colliders' combined world-axis bounds count as one uniform box, or a unit cube
			// when there are no colliders; mass 12 in a 1x2x3 box gives (13, 10, 5). Unity instead
			// derives the tensor from each collider's own shape.
			float k = mass / 12f;
			return new Vector3(
				Mathf.Max(1e-4f, k * (s.y * s.y + s.z * s.z)),
				Mathf.Max(1e-4f, k * (s.x * s.x + s.z * s.z)),
				Mathf.Max(1e-4f, k * (s.x * s.x + s.y * s.y)));
		}

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			WakeUp();
			switch (mode)
			{
				case ForceMode.Force: m_Force += force; break;
				case ForceMode.Acceleration: m_Force += force * mass; break;
				case ForceMode.Impulse: m_VelocityChange += force / mass; break;
				case ForceMode.VelocityChange: m_VelocityChange += force; break;
			}
		}

		public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force), ForceMode.Force); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }

		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			WakeUp();
			if (mode == ForceMode.Acceleration) { m_AngularAcceleration += torque; return; }
			if (mode == ForceMode.VelocityChange) { m_AngularVelocityChange += torque; return; }
			Quaternion rot = transform.rotation;
			Vector3 local = Quaternion.Inverse(rot) * torque;
			Vector3 inertia = InertiaTensor();
			Vector3 angular = rot * new Vector3(local.x / inertia.x, local.y / inertia.y, local.z / inertia.z);
			if (mode == ForceMode.Force) m_AngularAcceleration += angular;
			else m_AngularVelocityChange += angular;
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		// falls off linearly to nothing at the radius (a radius of 0 reaches everywhere)
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 center = worldCenterOfMass;
			float distance = (center - explosionPosition).magnitude;
			if (explosionRadius > 0f && distance > explosionRadius) return;
			float scale = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			Vector3 offset = center - (explosionPosition - Vector3.up * upwardsModifier);
			Vector3 direction = offset.sqrMagnitude > 1e-12f ? offset.normalized : Vector3.up;
			AddForce(direction * explosionForce * scale, mode);
		}

		public void MovePosition(Vector3 position)
		{
			m_MovePosition = position;
			m_HasMovePosition = true;
		}

		public void MoveRotation(Quaternion rot)
		{
			m_MoveRotation = rot;
			m_HasMoveRotation = true;
		}

		public void Sleep()
		{
			m_Sleeping = true;
			velocity = Vector3.zero;
			angularVelocity = Vector3.zero;
		}

		public void WakeUp() { m_Sleeping = false; }

		internal bool Sleeping { get { return m_Sleeping; } }

		internal bool IsDynamic { get { return !isKinematic; } }

		internal float InverseMass { get { return isKinematic || mass <= 0f ? 0f : 1f / mass; } }

		// one step of dt seconds: forces to velocities (semi-implicit Euler), then velocities to pose
		internal void Integrate(float dt)
		{
			if (m_HasMovePosition)
			{
				if (isKinematic && dt > 0f) velocity = (m_MovePosition - transform.position) / dt;
				transform.position = m_MovePosition;
				m_HasMovePosition = false;
			}
			if (m_HasMoveRotation)
			{
				transform.rotation = m_MoveRotation;
				m_HasMoveRotation = false;
			}
			if (isKinematic || m_Sleeping)
			{
				ClearForces();
				return;
			}
			Vector3 v = velocity + m_VelocityChange + m_Force / mass * dt;
			if (useGravity) v += Physics.gravity * dt;
			v *= Mathf.Clamp01(1f - drag * dt);
			Vector3 w = angularVelocity + m_AngularVelocityChange + m_AngularAcceleration * dt;
			w *= Mathf.Clamp01(1f - angularDrag * dt);
			w = Vector3.ClampMagnitude(w, maxAngularVelocity);
			ClearForces();

			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
			velocity = v;
			angularVelocity = w;

			transform.position += v * dt;
			float angle = w.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 0f) transform.rotation = Quaternion.AngleAxis(angle, w) * transform.rotation;
		}

		void ClearForces()
		{
			m_Force = Vector3.zero;
			m_AngularAcceleration = Vector3.zero;
			m_VelocityChange = Vector3.zero;
			m_AngularVelocityChange = Vector3.zero;
		}
	}
}
