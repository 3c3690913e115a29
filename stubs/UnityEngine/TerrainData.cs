// Stand-in for Unity's TerrainData: a terrain's size, height map (0..1 samples scaled by size.y) and detail layers (grass counts per cell).
using System.Collections.Generic;

namespace UnityEngine
{
	public class TerrainData : Object
	{
		public float wavingGrassSpeed = 0.5f;
		public float wavingGrassAmount = 0.5f;
		public float wavingGrassStrength = 0.5f;

		Vector3 m_Size = new Vector3(1000f, 600f, 1000f);
		int m_HeightmapResolution = 33;
		float[,] m_Heights = new float[33, 33];
		int m_DetailResolution = 1024;
		int m_DetailResolutionPerPatch = 8;
		DetailPrototype[] m_DetailPrototypes = new DetailPrototype[0];
		Dictionary<int, int[,]> m_DetailLayers = new Dictionary<int, int[,]>();

		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		public int heightmapResolution
		{
			get { return m_HeightmapResolution; }
			set
			{
				// Any value of 2 or more is kept as given here, while Unity rounds the resolution
				// to a power of two plus one within its allowed range.
				m_HeightmapResolution = Mathf.Max(2, value);
				m_Heights = new float[m_HeightmapResolution, m_HeightmapResolution];
			}
		}

		// heights are indexed [y, x], each 0..1
		public float[,] GetHeights(int xBase, int yBase, int width, int height)
		{
			float[,] result = new float[height, width];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					// A region reaching outside the heightmap repeats the nearest edge sample
					// here, where Unity throws for an out-of-bounds region.
					result[y, x] = m_Heights[Mathf.Clamp(yBase + y, 0, m_HeightmapResolution - 1), Mathf.Clamp(xBase + x, 0, m_HeightmapResolution - 1)];
				}
			}
			return result;
		}

		public void SetHeights(int xBase, int yBase, float[,] heights)
		{
			for (int y = 0; y < heights.GetLength(0); y++)
			{
				for (int x = 0; x < heights.GetLength(1); x++)
				{
					int hx = xBase + x, hy = yBase + y;
					// Samples that fall outside the heightmap are silently skipped here, where
					// Unity throws for an out-of-bounds region.
					if (hx < 0 || hy < 0 || hx >= m_HeightmapResolution || hy >= m_HeightmapResolution) continue;
					m_Heights[hy, hx] = Mathf.Clamp01(heights[y, x]);
				}
			}
		}

		// in world units
		public float GetHeight(int x, int y)
		{
			return m_Heights[Mathf.Clamp(y, 0, m_HeightmapResolution - 1), Mathf.Clamp(x, 0, m_HeightmapResolution - 1)] * m_Size.y;
		}

		// at normalized coordinates (0..1 across the terrain), bilinear, in world units
		public float GetInterpolatedHeight(float x, float y)
		{
			float fx = Mathf.Clamp01(x) * (m_HeightmapResolution - 1);
			float fy = Mathf.Clamp01(y) * (m_HeightmapResolution - 1);
			int x0 = Mathf.Min(Mathf.FloorToInt(fx), m_HeightmapResolution - 2);
			int y0 = Mathf.Min(Mathf.FloorToInt(fy), m_HeightmapResolution - 2);
			float tx = fx - x0, ty = fy - y0;
			float h0 = Mathf.LerpUnclamped(m_Heights[y0, x0], m_Heights[y0, x0 + 1], tx);
			float h1 = Mathf.LerpUnclamped(m_Heights[y0 + 1, x0], m_Heights[y0 + 1, x0 + 1], tx);
			return Mathf.LerpUnclamped(h0, h1, ty) * m_Size.y;
		}

		public DetailPrototype[] detailPrototypes
		{
			get { return (DetailPrototype[])m_DetailPrototypes.Clone(); }
			set
			{
				m_DetailPrototypes = value != null ? (DetailPrototype[])value.Clone() : new DetailPrototype[0];
				m_DetailLayers.Clear();
			}
		}

		public int detailWidth { get { return m_DetailResolution; } }
		public int detailHeight { get { return m_DetailResolution; } }
		public int detailResolution { get { return m_DetailResolution; } }
		public int detailResolutionPerPatch { get { return m_DetailResolutionPerPatch; } }

		public void SetDetailResolution(int detailResolution, int resolutionPerPatch)
		{
			m_DetailResolution = Mathf.Max(0, detailResolution);
			m_DetailResolutionPerPatch = Mathf.Max(1, resolutionPerPatch);
			m_DetailLayers.Clear();
		}

		// detail counts are indexed [y, x]; cells outside the terrain read 0 and are not written
		public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer)
		{
			int[,] result = new int[Mathf.Max(0, height), Mathf.Max(0, width)];
			int[,] data;
			if (!m_DetailLayers.TryGetValue(layer, out data)) return result;
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					int dx = xBase + x, dy = yBase + y;
					if (dx < 0 || dy < 0 || dx >= m_DetailResolution || dy >= m_DetailResolution) continue;
					result[y, x] = data[dy, dx];
				}
			}
			return result;
		}

		public void SetDetailLayer(int xBase, int yBase, int layer, int[,] details)
		{
			if (layer < 0 || layer >= m_DetailPrototypes.Length) throw new System.ArgumentException("Invalid detail layer index " + layer);
			int[,] data;
			if (!m_DetailLayers.TryGetValue(layer, out data))
			{
				data = new int[m_DetailResolution, m_DetailResolution];
				m_DetailLayers[layer] = data;
			}
			for (int y = 0; y < details.GetLength(0); y++)
			{
				for (int x = 0; x < details.GetLength(1); x++)
				{
					int dx = xBase + x, dy = yBase + y;
					if (dx < 0 || dy < 0 || dx >= m_DetailResolution || dy >= m_DetailResolution) continue;
					data[dy, dx] = details[y, x];
				}
			}
		}
	}
}
