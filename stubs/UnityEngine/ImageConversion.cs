// Stand-in for Unity's ImageConversion: PNG encoding and image loading for Texture2D.
namespace UnityEngine
{
	public static class ImageConversion
	{
		public static byte[] EncodeToPNG(Texture2D tex) { return tex.EncodeToPNG(); }

		public static bool LoadImage(Texture2D tex, byte[] data) { return tex.LoadImage(data); }
	}
}
