// Stand-in for TeamUtility's InputManager: reads buttons and axes by name, handing on to UnityEngine.Input.
using UnityEngine;

namespace TeamUtility.IO
{
	public static class InputManager
	{
		public static bool GetButton(string name)
		{
			return Input.GetButton(name);
		}

		public static bool GetButtonDown(string name)
		{
			return Input.GetButtonDown(name);
		}

		public static bool GetButtonUp(string name)
		{
			return Input.GetButtonUp(name);
		}

		public static float GetAxis(string name)
		{
			return Input.GetAxis(name);
		}

		public static float GetAxisRaw(string name)
		{
			return Input.GetAxisRaw(name);
		}
	}
}
