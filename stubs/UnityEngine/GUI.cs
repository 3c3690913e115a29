// Stand-in for Unity's immediate-mode GUI (GUI, Event): nothing is drawn and nobody clicks its buttons;
// Event.current is set while OnGUI runs and tells whether keyboard or mouse input came in this frame.
namespace UnityEngine
{
	public static class GUI
	{
		public static void DrawTexture(Rect position, Texture image)
		{
		}

		public static void Box(Rect position, string text)
		{
		}

		public static bool Button(Rect position, string text)
		{
			return false;
		}
	}

	public class Event
	{
		public static Event current;

		public bool isKey;
		public bool isMouse;

		internal static Event FromInput()
		{
			Event e = new Event();
			foreach (string name in Input.DownThisFrame())
			{
				if (name.StartsWith("Mouse", System.StringComparison.OrdinalIgnoreCase))
					e.isMouse = true;
				else if (!name.StartsWith("Joystick", System.StringComparison.OrdinalIgnoreCase))
					e.isKey = true;
			}
			return e;
		}
	}
}
