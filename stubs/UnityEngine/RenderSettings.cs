// Stand-in for Unity's RenderSettings: the scene's fog, ambient light, skybox and sun, held and reported back.
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static bool fog;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogDensity = 0.01f;
		public static float fogStartDistance = 0f;
		public static float fogEndDistance = 300f;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static float ambientIntensity = 1f;
		public static Material skybox;
		public static Light sun;
	}
}
