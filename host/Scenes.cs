// The scene builders: Unity loads scenes from the build; here each scene name has a builder (a static method of
// Scenes marked [Scene("name")]) that creates the GameObjects, components and references the project's code
// needs, with their inspector values. Prefabs (a static method of Prefabs marked [Prefab("Resources path")])
// are built the same way once at the start and kept aside as templates.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class SceneAttribute : Attribute
	{
		public readonly string name;
		public SceneAttribute(string name) { this.name = name; }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class PrefabAttribute : Attribute
	{
		public readonly string path;
		public PrefabAttribute(string path) { this.path = path; }
	}

	public static partial class Scenes
	{
		public static bool Build(string name)
		{
			MethodInfo builder = Builders<SceneAttribute>(typeof(Scenes)).FirstOrDefault(m => m.GetCustomAttribute<SceneAttribute>().name == name);
			if (builder == null)
			{
				Console.Error.WriteLine("no builder for scene " + name);
				return false;
			}
			builder.Invoke(null, null);
			return true;
		}

		internal static MethodInfo[] Builders<T>(Type type) where T : Attribute
		{
			return type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.IsDefined(typeof(T))).ToArray();
		}
	}

	public static partial class Prefabs
	{
		static bool registered;

		public static void RegisterAll()
		{
			if (registered)
				return;
			registered = true;
			foreach (MethodInfo builder in Scenes.Builders<PrefabAttribute>(typeof(Prefabs)))
			{
				string path = builder.GetCustomAttribute<PrefabAttribute>().path;
				EngineLoop.Build(() => Resources.Register(path, (GameObject)builder.Invoke(null, null)));
			}
		}
	}
}
