// Stand-in for Unity's ForceMode: how a force given to a Rigidbody is applied.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}
}
