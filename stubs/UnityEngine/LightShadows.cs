// Stand-in for Unity's LightShadows: the shadows a Light casts.
namespace UnityEngine
{
	public enum LightShadows
	{
		None = 0,
		Hard = 1,
		Soft = 2
	}
}
