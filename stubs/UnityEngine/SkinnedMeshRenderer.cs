// Stand-in for Unity's SkinnedMeshRenderer: the renderer that draws a skinned mesh (its materials are held; nothing is drawn).
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
	}
}
