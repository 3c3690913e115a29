// Stand-in for Unity's Texture2D: real pixels in memory (row 0 at the bottom, as in Unity); PNG files are written and read through the BigGustave package.
using System;
using BigGustave;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private int m_Width;
		private int m_Height;
		private Color[] m_Pixels;

		public TextureFormat format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			format = textureFormat;
			Allocate(width, height);
		}

		public override int width { get { return m_Width; } set { throw new NotSupportedException("Texture2D.width is read-only; use Resize."); } }
		public override int height { get { return m_Height; } set { throw new NotSupportedException("Texture2D.height is read-only; use Resize."); } }

		private void Allocate(int width, int height)
		{
			m_Width = Math.Max(0, width);
			m_Height = Math.Max(0, height);
			m_Pixels = new Color[m_Width * m_Height];
		}

		private int Wrap(int value, int size)
		{
			if (wrapMode == TextureWrapMode.Clamp)
				return Math.Max(0, Math.Min(size - 1, value));
			// Mirror and MirrorOnce fall through to repeating here, while Unity mirrors
			// out-of-range reads for those modes.
			int r = value % size;
			return r < 0 ? r + size : r;
		}

		public Color GetPixel(int x, int y)
		{
			if (m_Pixels.Length == 0)
				return Color.clear;
			return m_Pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
				return;
			m_Pixels[y * m_Width + x] = color;
		}

		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }

		/// <summary>
		/// Neither block method checks its rectangle, so a block wider than the space left in a row
		/// runs on into the next row instead of being rejected as in Unity.
		/// </summary>
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					result[j * blockWidth + i] = m_Pixels[(y + j) * m_Width + x + i];
			return result;
		}

		public void SetPixels(Color[] colors)
		{
			if (colors.Length != m_Pixels.Length)
				throw new ArgumentException("Texture2D.SetPixels: array size does not match the texture size.");
			Array.Copy(colors, m_Pixels, colors.Length);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					m_Pixels[(y + j) * m_Width + x + i] = colors[j * blockWidth + i];
		}

		public Color32[] GetPixels32()
		{
			Color32[] result = new Color32[m_Pixels.Length];
			for (int i = 0; i < result.Length; i++)
				result[i] = m_Pixels[i];
			return result;
		}

		public void SetPixels32(Color32[] colors)
		{
			if (colors.Length != m_Pixels.Length)
				throw new ArgumentException("Texture2D.SetPixels32: array size does not match the texture size.");
			for (int i = 0; i < colors.Length; i++)
				m_Pixels[i] = colors[i];
		}

		public void Apply() { }

		public void Apply(bool updateMipmaps) { }

		/// <summary>
		/// Pixels live only in memory, so there is nothing to upload, and makeNoLongerReadable is
		/// ignored: GetPixels keeps working afterwards, unlike in Unity.
		/// </summary>
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		public bool Resize(int width, int height)
		{
			Allocate(width, height);
			return true;
		}

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			this.format = format;
			return Resize(width, height);
		}

		// Copies a block of the active render target (RenderTexture.active, or the screen when
		// there is none) into this texture. Nothing is drawn, so the screen reads as black.
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			RenderTexture target = RenderTexture.active;
			int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
			for (int j = 0; j < h; j++)
			{
				for (int i = 0; i < w; i++)
				{
					Color c = Color.black;
					if (target != null)
					{
						int rx = sx + i, ry = sy + j;
						if (rx >= 0 && ry >= 0 && rx < target.width && ry < target.height)
							c = target.pixels[ry * target.width + rx];
					}
					SetPixel(destX + i, destY + j, c);
				}
			}
		}

		public byte[] EncodeToPNG()
		{
			return EncodePng(m_Pixels, m_Width, m_Height);
		}

		// BigGustave's FromBgra32Pixels takes its bytes in R, G, B, A order.
		private static byte[] EncodePng(Color[] pixels, int width, int height)
		{
			byte[] rgba = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
			{
				int row = height - 1 - y;
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[y * width + x];
					int o = (row * width + x) * 4;
					rgba[o] = c.r;
					rgba[o + 1] = c.g;
					rgba[o + 2] = c.b;
					rgba[o + 3] = c.a;
				}
			}
			return PngBuilder.FromBgra32Pixels(rgba, width, height, true).Save(new PngBuilder.SaveOptions());
		}

		// Reads a PNG file's bytes; the texture takes the image's size. Other formats give false.
		public bool LoadImage(byte[] data)
		{
			Png png;
			try
			{
				png = Png.Open(data, new PngOpenerSettings());
			}
			catch (Exception)
			{
				return false;
			}
			Allocate(png.Width, png.Height);
			for (int row = 0; row < png.Height; row++)
			{
				int y = png.Height - 1 - row;
				for (int x = 0; x < png.Width; x++)
				{
					Pixel p = png.GetPixel(x, row);
					m_Pixels[y * m_Width + x] = new Color32(p.R, p.G, p.B, p.A);
				}
			}
			return true;
		}
	}
}
