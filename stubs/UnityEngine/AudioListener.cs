// Stand-in for Unity's AudioListener: the ears of the scene; holds the global volume and pause (nothing sounds).
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
