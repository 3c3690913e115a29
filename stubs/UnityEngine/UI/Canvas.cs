// Stand-in for Unity's Canvas: the root of a UI; nothing is drawn, and layout is worked out on demand, so a forced update has nothing left to do.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public static void ForceUpdateCanvases()
		{
		}
	}
}
