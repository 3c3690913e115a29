// Stand-in for Unity's GL: the low-level render state the project sets (culling inversion); nothing is drawn.
namespace UnityEngine
{
	public static class GL
	{
		public static bool invertCulling;

		public static void SetRevertBackfacing(bool revertBackFaces) { invertCulling = revertBackFaces; }
	}
}
