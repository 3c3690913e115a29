// Stand-in for Unity's WheelHit: the load on a wheel where it touches the ground.
namespace UnityEngine
{
	public struct WheelHit
	{
		public float force;
	}
}
