// The start: loads the first scene (or the one named on the command line), then reads typed commands, one a line,
// from standard input and prints the screen on standard output. End of input ends the program.
using System;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Game.Start(args.Length > 0 ? args[0] : "Splash");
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
