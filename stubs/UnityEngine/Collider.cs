// Stand-in for Unity's Collider: a shape on a GameObject with world bounds; the physics stand-in tests and moves by these bounds.
namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_Enabled = true;

		public bool isTrigger;

		public Collider()
		{
			Physics.Hook();
		}

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		// the world axis-aligned box around the shape
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			return bounds.ClosestPoint(position);
		}

		public Vector3 ClosestPoint(Vector3 position)
		{
			return bounds.ClosestPoint(position);
		}

		// a ray that starts inside the shape does not hit it
		internal virtual bool RaycastShape(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Bounds b = bounds;
			if (b.Contains(ray.origin)) return false;
			float distance;
			if (!b.IntersectRay(ray, out distance) || distance > maxDistance) return false;
			hit.point = ray.GetPoint(distance);
			hit.distance = distance;
			hit.normal = BoxNormal(b, hit.point);
			hit.collider = this;
			return true;
		}

		// a sphere swept along the ray, against the bounds grown by its radius; a shape it starts in is not hit
		internal virtual bool SphereCastShape(Ray ray, float radius, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Bounds b = bounds;
			Bounds grown = b;
			grown.Expand(radius * 2f);
			if (grown.Contains(ray.origin)) return false;
			float distance;
			if (!grown.IntersectRay(ray, out distance) || distance > maxDistance) return false;
			Vector3 sphereCenter = ray.GetPoint(distance);
			hit.point = b.ClosestPoint(sphereCenter);
			hit.distance = distance;
			hit.normal = BoxNormal(grown, sphereCenter);
			hit.collider = this;
			return true;
		}

		internal static Vector3 BoxNormal(Bounds b, Vector3 point)
		{
			Vector3 local = point - b.center;
			Vector3 ext = b.extents;
			int axis = 0;
			float best = -1f;
			for (int i = 0; i < 3; i++)
			{
				float e = ext[i] > 1e-6f ? Mathf.Abs(local[i]) / ext[i] : 0f;
				if (e > best) { best = e; axis = i; }
			}
			Vector3 n = Vector3.zero;
			n[axis] = local[axis] >= 0f ? 1f : -1f;
			return n;
		}

		// the world box around a local box of this transform
		internal Bounds LocalBoxToWorld(Vector3 localCenter, Vector3 localSize)
		{
			Vector3 e = localSize * 0.5f;
			Vector3 x = Abs(transform.TransformVector(new Vector3(e.x, 0f, 0f)));
			Vector3 y = Abs(transform.TransformVector(new Vector3(0f, e.y, 0f)));
			Vector3 z = Abs(transform.TransformVector(new Vector3(0f, 0f, e.z)));
			return new Bounds(transform.TransformPoint(localCenter), (x + y + z) * 2f);
		}

		static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
		}

		internal float MaxScale()
		{
			Vector3 s = transform.lossyScale;
			return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}
	}
}
