// Stand-in for Unity's ParticleSystemCurveMode: how a MinMaxCurve gives its value.
namespace UnityEngine
{
	public enum ParticleSystemCurveMode
	{
		Constant = 0,
		Curve = 1,
		TwoCurves = 2,
		TwoConstants = 3
	}
}
