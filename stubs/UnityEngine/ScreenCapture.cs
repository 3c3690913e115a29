// Stand-in for Unity's ScreenCapture: writes a PNG of the screen's size. Nothing is drawn, so the picture is blank (black).
using System.IO;

namespace UnityEngine
{
	public static class ScreenCapture
	{
		public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }

		public static void CaptureScreenshot(string filename, int superSize)
		{
			int scale = superSize < 1 ? 1 : superSize;
			Texture2D tex = new Texture2D(Screen.width * scale, Screen.height * scale, TextureFormat.RGB24, false);
			tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
			File.WriteAllBytes(filename, tex.EncodeToPNG());
		}
	}
}
