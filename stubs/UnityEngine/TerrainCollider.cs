// Stand-in for Unity's TerrainCollider: the ground shape given by its terrain data's heights.
namespace UnityEngine
{
	public class TerrainCollider : Collider
	{
		public TerrainData terrainData;

		public override Bounds bounds
		{
			get
			{
				Vector3 size = terrainData != null ? terrainData.size : Vector3.zero;
				return new Bounds(transform.position + size * 0.5f, size);
			}
		}

		internal bool Covers(Vector3 point)
		{
			if (terrainData == null) return false;
			Vector3 local = point - transform.position;
			Vector3 size = terrainData.size;
			return local.x >= 0f && local.x <= size.x && local.z >= 0f && local.z <= size.z;
		}

		// the world height of the ground under a point
		internal float GroundHeight(Vector3 point)
		{
			Vector3 local = point - transform.position;
			Vector3 size = terrainData.size;
			float x = size.x > 0f ? local.x / size.x : 0f;
			float z = size.z > 0f ? local.z / size.z : 0f;
			return transform.position.y + terrainData.GetInterpolatedHeight(x, z);
		}

		internal Vector3 GroundNormal(Vector3 point)
		{
			float step = 0.5f;
			float hx0 = GroundHeight(point - new Vector3(step, 0f, 0f)), hx1 = GroundHeight(point + new Vector3(step, 0f, 0f));
			float hz0 = GroundHeight(point - new Vector3(0f, 0f, step)), hz1 = GroundHeight(point + new Vector3(0f, 0f, step));
			return new Vector3(hx0 - hx1, 2f * step, hz0 - hz1).normalized;
		}

		// the first crossing of the height surface along the ray, in either direction
		internal override bool RaycastShape(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			if (terrainData == null) return false;
			Bounds b = bounds;
			b.Expand(new Vector3(0f, 0.02f, 0f));
			float start, end;
			if (!b.IntersectRay(ray, out start, out end) || start > maxDistance) return false;
			end = Mathf.Min(end, maxDistance);
			Vector3 d = ray.direction;
			if (Mathf.Abs(d.x) < 1e-6f && Mathf.Abs(d.z) < 1e-6f)
			{
				float distance = (GroundHeight(ray.origin) - ray.origin.y) / d.y;
				if (distance < start || distance > end) return false;
				return Fill(ray, distance, out hit);
			}
			Vector2 res = new Vector2(terrainData.size.x, terrainData.size.z) / Mathf.Max(1, terrainData.heightmapResolution - 1);
			float step = Mathf.Max(0.05f, Mathf.Min(res.x, res.y) * 0.5f);
			float t0 = start;
			float f0 = Above(ray.GetPoint(t0));
			if (Mathf.Abs(f0) < 1e-4f) return Fill(ray, t0, out hit);
			for (float t1 = Mathf.Min(start + step, end); ; t1 = Mathf.Min(t1 + step, end))
			{
				float f1 = Above(ray.GetPoint(t1));
				if ((f0 > 0f) != (f1 > 0f) || Mathf.Abs(f1) < 1e-4f)
				{
					float lo = t0, hi = t1;
					for (int i = 0; i < 30; i++)
					{
						float mid = (lo + hi) * 0.5f;
						if ((Above(ray.GetPoint(mid)) > 0f) == (f0 > 0f)) lo = mid; else hi = mid;
					}
					return Fill(ray, (lo + hi) * 0.5f, out hit);
				}
				if (t1 >= end) return false;
				t0 = t1;
				f0 = f1;
			}
		}

		/// <summary>
		/// Unity sweeps the whole sphere, but this stub casts only the centre ray out to
		/// maxDistance + radius and then pulls the hit distance back by the radius, so ground
		/// beside the ray is missed and hit.point and hit.normal are taken under the centre line.
		/// </summary>
		internal override bool SphereCastShape(Ray ray, float radius, float maxDistance, out RaycastHit hit)
		{
			if (!RaycastShape(ray, maxDistance + radius, out hit)) return false;
			hit.distance = Mathf.Max(0f, hit.distance - radius);
			return hit.distance <= maxDistance;
		}

		float Above(Vector3 point)
		{
			return point.y - GroundHeight(point);
		}

		bool Fill(Ray ray, float distance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			hit.distance = distance;
			hit.point = ray.GetPoint(distance);
			hit.point = new Vector3(hit.point.x, GroundHeight(hit.point), hit.point.z);
			hit.normal = GroundNormal(hit.point);
			hit.collider = this;
			return true;
		}
	}
}
