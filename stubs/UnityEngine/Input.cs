// Stand-in for Unity's Input: one device state (buttons, keys and axes by name) that the host's typed
// commands set through the stand-in extras SetButton/SetAxis; read by Input and the input assets' stand-ins.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		class ButtonState
		{
			public bool held;
			public int downFrame = -1;
			public int upFrame = -1;
		}

		static readonly Dictionary<string, ButtonState> buttons = new Dictionary<string, ButtonState>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);

		public static Vector3 acceleration;

		// The frame whose reads see a change made now: the next one, or this one while it runs.
		static int ChangeFrame
		{
			get { return Engine.inFrame ? Time.frameCount : Time.frameCount + 1; }
		}

		// Stand-in extra: a button or key (by name; KeyCode names too) goes down or up.
		public static void SetButton(string name, bool down)
		{
			ButtonState b;
			if (!buttons.TryGetValue(name, out b))
				buttons[name] = b = new ButtonState();
			if (b.held == down)
				return;
			b.held = down;
			if (down)
				b.downFrame = ChangeFrame;
			else
				b.upFrame = ChangeFrame;
		}

		// Stand-in extra: sets an axis value.
		public static void SetAxis(string name, float value)
		{
			axes[name] = value;
		}

		internal static void Clear()
		{
			buttons.Clear();
			axes.Clear();
			acceleration = Vector3.zero;
		}

		static ButtonState Get(string name)
		{
			ButtonState b;
			return name != null && buttons.TryGetValue(name, out b) ? b : null;
		}

		public static bool GetButton(string buttonName)
		{
			ButtonState b = Get(buttonName);
			return b != null && (b.held || b.downFrame == Time.frameCount);
		}

		public static bool GetButtonDown(string buttonName)
		{
			ButtonState b = Get(buttonName);
			return b != null && b.downFrame == Time.frameCount;
		}

		public static bool GetButtonUp(string buttonName)
		{
			ButtonState b = Get(buttonName);
			return b != null && b.upFrame == Time.frameCount;
		}

		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static float GetAxisRaw(string axisName)
		{
			return GetAxis(axisName);
		}

		public static bool GetKey(string name)
		{
			return GetButton(name);
		}

		public static bool GetKey(KeyCode key)
		{
			return GetButton(key.ToString());
		}

		public static bool GetKeyDown(string name)
		{
			return GetButtonDown(name);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return GetButtonDown(key.ToString());
		}

		public static bool GetKeyUp(string name)
		{
			return GetButtonUp(name);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return GetButtonUp(key.ToString());
		}

		public static bool anyKey
		{
			get
			{
				foreach (ButtonState b in buttons.Values)
					if (b.held || b.downFrame == Time.frameCount)
						return true;
				return false;
			}
		}

		public static bool anyKeyDown
		{
			get
			{
				foreach (ButtonState b in buttons.Values)
					if (b.downFrame == Time.frameCount)
						return true;
				return false;
			}
		}

		// The names of the buttons and keys that went down in this frame (for Event.current).
		internal static IEnumerable<string> DownThisFrame()
		{
			foreach (KeyValuePair<string, ButtonState> pair in buttons)
				if (pair.Value.downFrame == Time.frameCount)
					yield return pair.Key;
		}
	}
}
