// Stand-in for Unity's ParticleSystemRenderer: the renderer that draws a ParticleSystem's particles (its materials are held; nothing is drawn).
namespace UnityEngine
{
	public class ParticleSystemRenderer : Renderer
	{
	}
}
