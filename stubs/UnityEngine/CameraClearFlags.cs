// Stand-in for Unity's CameraClearFlags: what a camera clears its target to before drawing.
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}
}
