// The scene builders: Unity loads scenes from the build; here each scene name has a builder that creates the
// GameObjects, components and references the project's code needs, with their inspector values.
using System;
using System.Collections.Generic;

namespace Host
{
	public static partial class Scenes
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

		public static bool Build(string name)
		{
			Action build;
			if (!builders.TryGetValue(name, out build))
			{
				Console.Error.WriteLine("no builder for scene " + name);
				return false;
			}
			build();
			return true;
		}
	}
}
