// Stand-in for Unity's Cursor: visibility and lock state hold their values.
namespace UnityEngine
{
	public enum CursorLockMode
	{
		None,
		Locked,
		Confined
	}

	public static class Cursor
	{
		public static bool visible = true;
		public static CursorLockMode lockState = CursorLockMode.None;
	}
}
