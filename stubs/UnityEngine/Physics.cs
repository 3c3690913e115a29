// Stand-in for Unity's Physics: ray and sphere casts against the colliders' bounds (and terrain heights), and the physics step: Rigidbody integration, plain box contacts, trigger and collision messages.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Steps the physics itself and answers casts, but with simpler contact rules than Unity's
	/// engine. Two colliders that are not terrain meet as their axis-aligned bounds boxes, not as
	/// their real shapes, and terrain is met by its height under a box's centre. A body that hits
	/// something is pushed out and loses all its closing speed, with no bounce. One friction value
	/// stands in for every physic material. Enter, Stay and Exit messages come from comparing this
	/// step's touching pairs with the last step's.
	/// </summary>
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public static bool queriesHitTriggers = true;

		const float contactOffset = 0.01f;
		/// <summary>
		/// One friction value serves every pair, where Unity combines the two colliders' physic
		/// materials. It equals the default material's friction, 0.6.
		/// </summary>
		const float friction = 0.6f;

		static bool hooked;
		static Dictionary<PairKey, bool> touching = new Dictionary<PairKey, bool>();

		internal static void Hook()
		{
			if (hooked) return;
			hooked = true;
			EngineLoop.physicsStep = FixedStep;
		}

		static void FixedStep()
		{
			Simulate(Time.fixedDeltaTime);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return Cast(new Ray(origin, direction), 0f, maxDistance, layerMask, queryTriggerInteraction, out hit);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast(new Ray(origin, direction), 0f, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast(new Ray(origin, direction), radius, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);
		}

		static bool Cast(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction query, out RaycastHit closest)
		{
			bool hitTriggers = query == QueryTriggerInteraction.Collide || (query == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
			closest = new RaycastHit();
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.isTrigger && !hitTriggers) continue;
				RaycastHit hit;
				bool struck = radius > 0f ? c.SphereCastShape(ray, radius, maxDistance, out hit) : c.RaycastShape(ray, maxDistance, out hit);
				if (struck && (!found || hit.distance < closest.distance))
				{
					closest = hit;
					found = true;
				}
			}
			return found;
		}

		// one physics step of dt seconds
		public static void Simulate(float dt)
		{
			Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
			foreach (Rigidbody body in bodies) body.Integrate(dt);
			Dictionary<Rigidbody, Vector3> impactVelocity = new Dictionary<Rigidbody, Vector3>();
			foreach (Rigidbody body in bodies) impactVelocity[body] = body.velocity;

			List<Collider> enabled = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c.enabled) enabled.Add(c);
			}
			int n = enabled.Count;
			Collider[] cols = enabled.ToArray();
			Rigidbody[] owner = new Rigidbody[n];
			Bounds[] box = new Bounds[n];
			bool[] dynamic = new bool[n];
			bool[] mover = new bool[n];
			bool[] terrain = new bool[n];
			for (int i = 0; i < n; i++)
			{
				owner[i] = cols[i].attachedRigidbody;
				bool hasBody = !ReferenceEquals(owner[i], null);
				box[i] = cols[i].bounds;
				dynamic[i] = hasBody && owner[i].IsDynamic;
				mover[i] = hasBody || cols[i] is CharacterController;
				terrain[i] = cols[i] is TerrainCollider;
			}

			for (int i = 0; i < n; i++)
			{
				Rigidbody body = owner[i];
				if (cols[i].isTrigger || !dynamic[i] || body.Sleeping) continue;
				Bounds cb = cols[i].bounds;
				for (int k = 0; k < n; k++)
				{
					Rigidbody other = owner[k];
					if (k == i || cols[k].isTrigger) continue;
					if (!ReferenceEquals(other, null) && ReferenceEquals(other, body)) continue;
					Bounds ob = dynamic[k] ? cols[k].bounds : box[k];
					if (!terrain[k] && !Overlap(cb, ob, 0f)) continue;
					Vector3 normal, push;
					if (Penetration(cols[i], cb, cols[k], ob, out normal, out push))
					{
						Resolve(cols[i], body, other, normal, push);
						cb = cols[i].bounds;
					}
				}
			}

			for (int i = 0; i < n; i++)
			{
				if (mover[i]) box[i] = cols[i].bounds;
			}
			Dictionary<PairKey, bool> now = new Dictionary<PairKey, bool>();
			List<Message> messages = new List<Message>();
			for (int i = 0; i < n; i++)
			{
				if (!mover[i]) continue;
				Collider a = cols[i];
				Rigidbody ra = owner[i];
				for (int k = 0; k < n; k++)
				{
					if (k == i || (mover[k] && k < i)) continue;
					if (!terrain[i] && !terrain[k] && !Overlap(box[i], box[k], contactOffset)) continue;
					Collider b = cols[k];
					Rigidbody rb = owner[k];
					if (!ReferenceEquals(ra, null) && ReferenceEquals(ra, rb)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !dynamic[i] && !dynamic[k]) continue;
					if (!Touching(a, box[i], b, box[k])) continue;
					PairKey key = new PairKey(a, b);
					now[key] = trigger;
					string stage = touching.ContainsKey(key) ? "Stay" : "Enter";
					messages.Add(new Message(a, b, trigger, stage, Velocity(ra, impactVelocity), Velocity(rb, impactVelocity)));
				}
			}
			foreach (KeyValuePair<PairKey, bool> pair in touching)
			{
				if (now.ContainsKey(pair.Key)) continue;
				Collider a = pair.Key.a, b = pair.Key.b;
				if (Present(a) && Present(b))
				{
					messages.Add(new Message(a, b, pair.Value, "Exit", Velocity(a.attachedRigidbody, impactVelocity), Velocity(b.attachedRigidbody, impactVelocity)));
				}
			}
			touching = now;
			foreach (Message m in messages) m.Send();
		}

		static bool Overlap(Bounds a, Bounds b, float margin)
		{
			Vector3 ac = a.center, ae = a.extents, bc = b.center, be = b.extents;
			return Mathf.Abs(ac.x - bc.x) <= ae.x + be.x + margin && Mathf.Abs(ac.y - bc.y) <= ae.y + be.y + margin && Mathf.Abs(ac.z - bc.z) <= ae.z + be.z + margin;
		}

		static Vector3 Velocity(Rigidbody body, Dictionary<Rigidbody, Vector3> velocities)
		{
			Vector3 v;
			if (ReferenceEquals(body, null)) return Vector3.zero;
			return velocities.TryGetValue(body, out v) ? v : body.velocity;
		}

		static bool Present(Collider c)
		{
			return c != null && c.enabled && c.gameObject.activeInHierarchy;
		}

		static bool Touching(Collider a, Bounds ba, Collider b, Bounds bb)
		{
			TerrainCollider ta = a as TerrainCollider, tb = b as TerrainCollider;
			if (ta != null && tb != null) return false;
			if (tb != null) return OnGround(ba, tb);
			if (ta != null) return OnGround(bb, ta);
			return Overlap(ba, bb, contactOffset);
		}

		static bool OnGround(Bounds b, TerrainCollider terrain)
		{
			return terrain.Covers(b.center) && b.min.y <= terrain.GroundHeight(b.center) + contactOffset;
		}

		// how far the moving collider c is inside o, and the way out (the normal points from o to c)
		static bool Penetration(Collider c, Bounds a, Collider o, Bounds b, out Vector3 normal, out Vector3 push)
		{
			normal = Vector3.zero;
			push = Vector3.zero;
			TerrainCollider terrain = o as TerrainCollider;
			if (terrain != null)
			{
				if (!terrain.Covers(a.center)) return false;
				float depth = terrain.GroundHeight(a.center) - a.min.y;
				if (depth <= 0f) return false;
				normal = terrain.GroundNormal(a.center);
				push = Vector3.up * depth;
				return true;
			}
			if (c is TerrainCollider) return false;
			// Any two colliders that are not terrain are treated as axis-aligned boxes. So a
			// sphere, a capsule or a rotated box is pushed out along a world axis by the smallest
			// overlap of the boxes, unlike Unity, which separates the actual shapes along their
			// true contact normal.
			Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max);
			int axis = -1;
			float least = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float overlap = hi[i] - lo[i];
				if (overlap <= 0f) return false;
				if (overlap < least) { least = overlap; axis = i; }
			}
			normal[axis] = a.center[axis] >= b.center[axis] ? 1f : -1f;
			push = normal * least;
			return true;
		}

		// separate the two, then take away the closing speed along the normal, and sliding and spinning speed (inelastic, Coulomb friction)
		static void Resolve(Collider c, Rigidbody body, Rigidbody other, Vector3 normal, Vector3 push)
		{
			float invA = body.InverseMass;
			float invB = other != null ? other.InverseMass : 0f;
			float total = invA + invB;
			if (total <= 0f) return;
			body.transform.position += push * (invA / total);
			if (invB > 0f) other.transform.position -= push * (invB / total);
			Vector3 vb = other != null ? other.velocity : Vector3.zero;
			Vector3 relative = body.velocity - vb;
			float closing = Vector3.Dot(relative, normal);
			if (closing >= 0f) return;
			// Restitution is always zero here: the whole closing speed is removed. Unity instead
			// adds a rebound scaled by the materials' bounciness, which is zero only by default.
			float j = -closing / total;
			body.velocity += normal * (j * invA);
			if (invB > 0f) other.velocity -= normal * (j * invB);
			vb = other != null ? other.velocity : Vector3.zero;
			relative = body.velocity - vb;
			Vector3 sliding = relative - normal * Vector3.Dot(relative, normal);
			float speed = sliding.magnitude;
			float jt = 0f;
			if (speed > 1e-6f)
			{
				jt = Mathf.Min(speed / total, friction * j);
				body.velocity -= sliding / speed * (jt * invA);
				if (invB > 0f) other.velocity += sliding / speed * (jt * invB);
			}
			// what friction is left slows the spin of a solid of size r about axes across the normal (I ~ m r^2 / 3)
			float r = Mathf.Max(0.01f, c.bounds.extents.magnitude);
			Vector3 spin = body.angularVelocity - normal * Vector3.Dot(body.angularVelocity, normal);
			float spinSpeed = spin.magnitude;
			if (spinSpeed > 1e-6f)
			{
				float slow = Mathf.Min(spinSpeed, 3f * (friction * j - jt) * invA / r);
				body.angularVelocity -= spin / spinSpeed * slow;
			}
		}

		struct PairKey : System.IEquatable<PairKey>
		{
			public readonly Collider a;
			public readonly Collider b;

			public PairKey(Collider a, Collider b)
			{
				this.a = a;
				this.b = b;
			}

			public bool Equals(PairKey other)
			{
				return (ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b)) || (ReferenceEquals(a, other.b) && ReferenceEquals(b, other.a));
			}

			public override bool Equals(object obj) { return obj is PairKey && Equals((PairKey)obj); }

			public override int GetHashCode()
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b);
			}
		}

		class Message
		{
			readonly Collider a;
			readonly Collider b;
			readonly bool trigger;
			readonly string stage;
			readonly Vector3 velocityA;
			readonly Vector3 velocityB;

			public Message(Collider a, Collider b, bool trigger, string stage, Vector3 velocityA, Vector3 velocityB)
			{
				this.a = a;
				this.b = b;
				this.trigger = trigger;
				this.stage = stage;
				this.velocityA = velocityA;
				this.velocityB = velocityB;
			}

			public void Send()
			{
				if (trigger)
				{
					SendTo(a, "OnTrigger" + stage, b);
					SendTo(b, "OnTrigger" + stage, a);
					return;
				}
				SendTo(a, "OnCollision" + stage, Seen(a, b, velocityB - velocityA));
				SendTo(b, "OnCollision" + stage, Seen(b, a, velocityA - velocityB));
			}

			// the collision as the receiver sees it: the other collider, its speed relative to the receiver, the contact normal pointing at the receiver
			static Collision Seen(Collider self, Collider other, Vector3 relativeVelocity)
			{
				Bounds s = self.bounds;
				Vector3 point, normal;
				TerrainCollider ground = other as TerrainCollider;
				TerrainCollider selfGround = self as TerrainCollider;
				if (ground != null)
				{
					point = new Vector3(s.center.x, ground.GroundHeight(s.center), s.center.z);
					normal = ground.GroundNormal(point);
				}
				else if (selfGround != null)
				{
					Bounds ob = other.bounds;
					point = new Vector3(ob.center.x, selfGround.GroundHeight(ob.center), ob.center.z);
					normal = -selfGround.GroundNormal(point);
				}
				else
				{
					Bounds o = other.bounds;
					Vector3 lo = Vector3.Max(s.min, o.min), hi = Vector3.Min(s.max, o.max);
					point = (lo + hi) * 0.5f;
					int axis = 0;
					for (int i = 1; i < 3; i++)
					{
						if (hi[i] - lo[i] < hi[axis] - lo[axis]) axis = i;
					}
					normal = Vector3.zero;
					normal[axis] = s.center[axis] >= o.center[axis] ? 1f : -1f;
				}
				// The separation is fixed at 0, and the collision carries exactly one contact
				// point, at the middle of the box overlap or on the terrain under the centre.
				// Unity reports the real separation and can list several contacts.
				ContactPoint contact = new ContactPoint(point, normal, self, other, 0f);
				return new Collision(other, relativeVelocity, new ContactPoint[] { contact });
			}

			static void SendTo(Collider receiver, string message, object argument)
			{
				if (receiver == null) return;
				GameObject target = receiver.gameObject;
				if (target != null) target.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
				Rigidbody body = receiver.attachedRigidbody;
				if (body != null && body.gameObject != target) body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
