// Stand-in for Unity's LOD: one level of a LODGroup (screen height where it starts and its renderers).
namespace UnityEngine
{
	[System.Serializable]
	public struct LOD
	{
		public float screenRelativeTransitionHeight;
		public float fadeTransitionWidth;
		public Renderer[] renderers;

		public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
		{
			this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
			this.fadeTransitionWidth = 0f;
			this.renderers = renderers;
		}
	}
}
