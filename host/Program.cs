// The start: loads the first scene (or the one named on the command line), then reads typed commands, one a line,
// from standard input and prints the screen on standard output. End of input ends the program.
// The match's scenes, which the menu loads only after its Steam check, start only while Steam is initialized.
using System;
using System.Linq;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string scene = args.Length > 0 ? args[0] : "Splash";
			if (new[] { "Loading", Scenes.Level, "GameOver" }.Contains(scene) && !SteamManager.Initialized)
			{
				Console.Error.WriteLine(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.SteamError"));
				return 1;
			}
			Game.Start(scene);
			string line;
			while (!Game.HasQuit && (line = Console.ReadLine()) != null)
			{
				string output = Game.Execute(line);
				if (output.Length > 0)
					Console.Write(output);
			}
			return 0;
		}
	}
}
