// Stand-in for Unity's FogMode: how scene fog thickens with distance.
namespace UnityEngine
{
	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3
	}
}
