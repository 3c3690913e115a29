// Stand-in for Unity's LightType: the kind of a Light.
namespace UnityEngine
{
	public enum LightType
	{
		Spot = 0,
		Directional = 1,
		Point = 2,
		Area = 3
	}
}
