// Stand-in for Steamworks.NET's SteamScreenshots: adds an existing image file to the in-process screenshot library and reports ScreenshotReady_t (nothing without Steam).
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
	public static class SteamScreenshots
	{
		private static readonly List<string> library = new List<string>();

		public static ScreenshotHandle AddScreenshotToLibrary(string pchFilename, string pchThumbnailFilename, int nWidth, int nHeight)
		{
			if (!SteamAPI.Ready || string.IsNullOrEmpty(pchFilename) || !File.Exists(pchFilename)) {
				return ScreenshotHandle.Invalid;
			}
			library.Add(pchFilename);
			ScreenshotReady_t ready = new ScreenshotReady_t { m_hLocal = new ScreenshotHandle((uint)library.Count), m_eResult = EResult.k_EResultOK };
			SteamAPI.Post(() => Callback<ScreenshotReady_t>.Dispatch(ready));
			return ready.m_hLocal;
		}
	}
}
