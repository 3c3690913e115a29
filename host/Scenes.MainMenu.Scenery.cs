// The main menu's scenery: MainMenuController with the menu's UniStorm sky (its lightning light), and the fog
// particles that take the fog's grey by day and the lightning's colour at night.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void MenuScenery()
		{
			GameObject sky = Make.Go("MainMenuController");
			MainMenuController controller = sky.AddComponent<MainMenuController>();
			controller.unistorm = sky.AddComponent<UniStormWeatherSystem_C>();
			controller.unistorm.lightningLight = Make.Go("LightningLight", sky.transform).AddComponent<Light>();
			controller.unistorm.lightningLight.enabled = false;
			ParticleSystem fog = Make.Go("MenuFog").AddComponent<ParticleSystem>();
			fog.gameObject.AddComponent<ParticleSystemRenderer>().sharedMaterial = Make.Blank<Material>("Fog");
			fog.gameObject.AddComponent<ParticleFogColor>();
		}
	}
}
