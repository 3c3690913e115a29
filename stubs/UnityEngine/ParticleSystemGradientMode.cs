// Stand-in for Unity's ParticleSystemGradientMode: how a MinMaxGradient gives its colour.
namespace UnityEngine
{
	public enum ParticleSystemGradientMode
	{
		Color = 0,
		Gradient = 1,
		TwoColors = 2,
		TwoGradients = 3,
		RandomColor = 4
	}
}
