// Stand-in for Unity's Application: data folders, version, platform, quit; answers "not genuine".
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate = -1;
		public static bool runInBackground;

		public static string version
		{
			get { return "1.0"; }
		}

		public static string productName
		{
			get { return "Game"; }
		}

		public static string companyName
		{
			get { return "DefaultCompany"; }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		// No stand-in passes a genuineness check: the check is available and answers "not genuine".
		public static bool genuineCheckAvailable
		{
			get { return true; }
		}

		public static bool genuine
		{
			get { return false; }
		}

		// The folder from GAME_DATA_DIR (default ~/.local/share/game), created on demand.
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share"), "game");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static string dataPath
		{
			get
			{
				string resources = Resources.Folder();
				return resources != null ? Path.GetDirectoryName(resources) : Directory.GetCurrentDirectory();
			}
		}

		public static void Quit()
		{
			EngineLoop.quitRequested = true;
			if (Engine.inFrame)
				Engine.quitPending = true;
			else
				Engine.Broadcast("OnApplicationQuit");
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("Opening URL: " + url);
		}
	}
}
