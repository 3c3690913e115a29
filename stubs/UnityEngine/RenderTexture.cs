// Stand-in for Unity's RenderTexture: a texture a camera renders into. Nothing is drawn: Camera.Render clears it to the camera's background colour, and ReadPixels reads that back.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		private int m_Width;
		private int m_Height;
		private bool m_Created;
		internal Color[] pixels;

		public int depth;

		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
			this.depth = depth;
			pixels = NewPixels(width, height);
		}

		public override int width
		{
			get { return m_Width; }
			set { m_Width = value; pixels = NewPixels(m_Width, m_Height); }
		}

		public override int height
		{
			get { return m_Height; }
			set { m_Height = value; pixels = NewPixels(m_Width, m_Height); }
		}

		public bool Create()
		{
			m_Created = true;
			return true;
		}

		public bool IsCreated() { return m_Created; }

		public void Release() { m_Created = false; }

		internal void Fill(Color color)
		{
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = color;
		}

		private static Color[] NewPixels(int width, int height)
		{
			Color[] result = new Color[System.Math.Max(0, width) * System.Math.Max(0, height)];
			for (int i = 0; i < result.Length; i++)
				result[i] = Color.black;
			return result;
		}
	}
}
