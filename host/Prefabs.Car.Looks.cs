// The car's glass and mirrors: the windows that break (the windshield alone, or every window) into copies of the
// "BrokenGlass" template whose animator plays "Break", and the mirror cameras that flip their picture.
using UnityEngine;

namespace Host
{
	public static partial class Prefabs
	{
		static BrokenGlass brokenGlass;

		internal static void CarLooks(Transform root, CarTornado car)
		{
			string[] windows = { "Windshield", "LeftWindow", "RightWindow", "RearWindow" };
			car.carDestructibles = new Destructible[windows.Length];
			for (int i = 0; i < windows.Length; i++)
			{
				GameObject window = Make.Go(windows[i], root);
				window.AddComponent<MeshRenderer>().sharedMaterial = Make.Blank<Material>("Glass");
				Destructible glass = window.AddComponent<Destructible>();
				glass.brokenVersion = BrokenGlassTemplate();
				glass.objectFate = EnumObjectFate.DoNothing;
				car.carDestructibles[i] = glass;
			}
			car.windshieldDestructibles = new[] { car.carDestructibles[0] };
			car.leftMirrorCamera.gameObject.AddComponent<CarFlipMirrorCamera>();
			car.rightMirrorCamera.gameObject.AddComponent<CarFlipMirrorCamera>();
		}

		static BrokenGlass BrokenGlassTemplate()
		{
			if (brokenGlass != null)
				return brokenGlass;
			GameObject broken = Make.Go("BrokenGlass");
			EngineLoop.MakeTemplate(broken);
			brokenGlass = broken.AddComponent<BrokenGlass>();
			Make.Go("Shards", broken.transform).AddComponent<Animator>();
			return brokenGlass;
		}
	}
}
