// Stand-in for Rewired's Player: reads the one device state in UnityEngine.Input by action name, and keeps the vibration asked of its joystick.
using UnityEngine;

namespace Rewired
{
	public class Player
	{
		private readonly ControllerHelper controllerHelper = new ControllerHelper();
		private readonly float[] motorLevels = new float[2];
		private readonly float[] motorEndTimes = new float[2];

		public ControllerHelper controllers
		{
			get { return controllerHelper; }
		}

		public bool GetButton(string actionName)
		{
			return Input.GetButton(actionName);
		}

		public bool GetButtonDown(string actionName)
		{
			return Input.GetButtonDown(actionName);
		}

		public bool GetButtonUp(string actionName)
		{
			return Input.GetButtonUp(actionName);
		}

		public float GetAxis(string actionName)
		{
			return Input.GetAxis(actionName);
		}

		public float GetAxisRaw(string actionName)
		{
			return Input.GetAxisRaw(actionName);
		}

		/// <summary>
		/// Nothing vibrates, unlike Rewired, which drives the player's joysticks; this stub only
		/// stores the clamped level and end time for motor 0 or 1.
		/// </summary>
		public void SetVibration(int motorIndex, float motorLevel, float duration)
		{
			if (motorIndex < 0 || motorIndex >= motorLevels.Length)
				return;
			motorLevels[motorIndex] = Mathf.Clamp01(motorLevel);
			motorEndTimes[motorIndex] = Time.unscaledTime + duration;
		}

		public float GetVibration(int motorIndex)
		{
			if (motorIndex < 0 || motorIndex >= motorLevels.Length || Time.unscaledTime >= motorEndTimes[motorIndex])
				return 0f;
			return motorLevels[motorIndex];
		}

		public sealed class ControllerHelper
		{
			public Controller GetLastActiveController()
			{
				return ReInput.lastActiveController;
			}
		}
	}
}
