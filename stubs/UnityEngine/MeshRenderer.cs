// Stand-in for Unity's MeshRenderer: the renderer that draws a MeshFilter's mesh (its materials are held; nothing is drawn).
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
