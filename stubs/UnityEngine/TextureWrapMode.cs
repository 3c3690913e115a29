// Stand-in for Unity's TextureWrapMode: how reads outside a texture wrap.
namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1,
		Mirror = 2,
		MirrorOnce = 3
	}
}
