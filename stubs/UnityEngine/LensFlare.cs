// Stand-in for Unity's LensFlare: holds its flare asset and settings (nothing is drawn).
namespace UnityEngine
{
	public class LensFlare : Behaviour
	{
		public Flare flare;
		public Color color = Color.white;
		public float brightness = 1f;
		public float fadeSpeed = 3f;
	}
}
