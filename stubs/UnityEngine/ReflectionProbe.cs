// Stand-in for Unity's ReflectionProbe: RenderProbe hands back a new render id (nothing is drawn).
namespace UnityEngine
{
	public class ReflectionProbe : Behaviour
	{
		private static int s_NextRenderId;

		public int RenderProbe() { return ++s_NextRenderId; }

		public bool IsFinishedRendering(int renderId) { return renderId <= s_NextRenderId; }
	}
}
