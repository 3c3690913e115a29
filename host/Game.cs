// The host's side of the engine: starts a scene through the builders, steps the frame loop and carries out the typed
// commands of the device and the screen (click, press, hold, release, axis, select, type, wait, screen, look, find, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	public static class Game
	{
		public const float FrameTime = 1f / 60f;

		public static bool HasQuit { get { return EngineLoop.quitRequested; } }

		public static void Start(string scene)
		{
			EngineLoop.sceneBuilder = Scenes.Build;
			Prefabs.RegisterAll();
			SceneManager.LoadScene(scene);
			EngineLoop.Step();
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count && !HasQuit; i++)
				EngineLoop.Step();
		}

		public static void Wait(float seconds)
		{
			Frames(Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime)));
		}

		public static string Execute(string line)
		{
			string trimmed = line.Trim();
			if (trimmed.Length == 0)
				return "";
			int space = trimmed.IndexOf(' ');
			string command = space < 0 ? trimmed : trimmed.Substring(0, space);
			string argument = space < 0 ? "" : trimmed.Substring(space + 1).Trim();
			// axis and select take a name (which may hold spaces) and a number at the end; type takes a name and the text.
			int split = command == "type" ? argument.IndexOf(' ') : argument.LastIndexOf(' ');
			string rest = "";
			if ((command == "axis" || command == "select" || command == "type") && split > 0)
			{
				rest = argument.Substring(split + 1);
				argument = argument.Substring(0, split);
			}
			switch (command)
			{
				case "click":
					Button button = Active<Button>(argument);
					if (button == null)
						return "no active button " + argument + "\n";
					button.OnPointerClick(new PointerEventData(EventSystem.current));
					break;
				case "press":
					UseDevice(argument);
					Input.SetButton(argument, true);
					Frames(1);
					Input.SetButton(argument, false);
					break;
				case "hold":
					UseDevice(argument);
					Input.SetButton(argument, true);
					break;
				case "release":
					Input.SetButton(argument, false);
					break;
				case "axis":
					UseDevice(argument);
					Input.SetAxis(argument, float.Parse(rest, CultureInfo.InvariantCulture));
					break;
				case "select":
					Dropdown dropdown = Active<Dropdown>(argument);
					if (dropdown != null)
					{
						dropdown.value = int.Parse(rest, CultureInfo.InvariantCulture);
						break;
					}
					// A list or tile view: its row showing that item index is clicked.
					UIWidgets.ListViewBase list = Active<UIWidgets.ListViewBase>(argument);
					UIWidgets.ListViewItem row = list == null ? null : (list.Container ?? list.transform).GetComponentsInChildren<UIWidgets.ListViewItem>()
						.FirstOrDefault(r => r.Index == int.Parse(rest, CultureInfo.InvariantCulture));
					if (row == null)
						return "no active dropdown or list item " + argument + " " + rest + "\n";
					row.OnPointerClick(new PointerEventData(EventSystem.current));
					break;
				case "type":
					InputField field = Active<InputField>(argument);
					if (field == null)
						return "no active input field " + argument + "\n";
					field.text = rest;
					field.onEndEdit.Invoke(rest);
					break;
				case "wait":
					Wait(float.Parse(argument, CultureInfo.InvariantCulture));
					return "";
				case "screen":
					return Screen();
				case "look":
					return Look(argument);
				case "find":
					return Find(argument);
				case "quit":
					Application.Quit();
					return "";
				default:
					return "unknown command " + command + "\n";
			}
			Frames(1);
			return "";
		}

		/// <summary>The scene's name, every active Text with its text, the options of the active dropdowns and the active buttons
		/// (the selected one marked).</summary>
		public static string Screen()
		{
			StringBuilder screen = new StringBuilder();
			screen.Append("scene: ").Append(SceneManager.GetActiveScene().name).Append('\n');
			foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text.Length > 0))
				screen.Append("text ").Append(text.name).Append(": ").Append(text.text.Replace("\n", " | ")).Append('\n');
			foreach (Dropdown dropdown in UnityEngine.Object.FindObjectsOfType<Dropdown>().Where(d => d.enabled))
				screen.Append("dropdown ").Append(dropdown.name).Append(": ").Append(string.Join(" | ", dropdown.options.Select(o => o.text))).Append('\n');
			foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.enabled && b.interactable))
				screen.Append("button ").Append(button.name).Append(EventSystem.current != null && EventSystem.current.currentSelectedGameObject == button.gameObject ? " (selected)\n" : "\n");
			return screen.ToString();
		}

		/// <summary>What the active object of that name shows: each active renderer under it (its path from the object) with
		/// its main material and the colours and numbers set on that material.</summary>
		public static string Look(string name)
		{
			GameObject root = GameObject.Find(name);
			if (root == null)
				return "no active object " + name + "\n";
			StringBuilder look = new StringBuilder();
			foreach (Renderer renderer in root.GetComponentsInChildren<Renderer>().Where(r => r.enabled))
			{
				string path = "";
				for (Transform t = renderer.transform; t != root.transform; t = t.parent)
					path = "/" + t.name + path;
				look.Append("renderer ").Append(root.name).Append(path).Append(": ");
				Material material = renderer.sharedMaterial;
				if (material != null)
				{
					look.Append(material.name);
					foreach (var color in (Dictionary<string, Color>)materialColors.GetValue(material))
						look.Append(' ').Append(color.Key).Append("=#").Append(Hex(color.Value.r)).Append(Hex(color.Value.g)).Append(Hex(color.Value.b));
					foreach (var number in (Dictionary<string, float>)materialFloats.GetValue(material))
						look.Append(' ').Append(number.Key).Append('=').Append(number.Value.ToString(CultureInfo.InvariantCulture));
				}
				look.Append('\n');
			}
			return look.ToString();
		}

		// The material stand-in keeps its properties to itself, as a shader does; the screen reads them as the eye would.
		static readonly FieldInfo materialColors = typeof(Material).GetField("m_Colors", BindingFlags.NonPublic | BindingFlags.Instance);
		static readonly FieldInfo materialFloats = typeof(Material).GetField("m_Floats", BindingFlags.NonPublic | BindingFlags.Instance);

		static string Hex(float channel)
		{
			return Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f).ToString("X2");
		}

		/// <summary>Every object in the scene with that name, where it is and whether it is shown.</summary>
		public static string Find(string name)
		{
			StringBuilder found = new StringBuilder();
			foreach (GameObject go in Resources.FindObjectsOfTypeAll<GameObject>().Where(g => g.name == name && g.scene.IsValid()))
				found.Append("object ").Append(name).Append(" at ").Append(go.transform.position).Append(go.activeInHierarchy ? "\n" : " (inactive)\n");
			return found.Length > 0 ? found.ToString() : "no object " + name + "\n";
		}

		/// <summary>The device that a typed input name belongs to becomes Rewired's last active controller.</summary>
		static void UseDevice(string name)
		{
			if (name.StartsWith("Joystick", StringComparison.OrdinalIgnoreCase))
				Rewired.ReInput.lastActiveControllerType = Rewired.ControllerType.Joystick;
			else if (name.StartsWith("Mouse", StringComparison.OrdinalIgnoreCase))
				Rewired.ReInput.lastActiveControllerType = Rewired.ControllerType.Mouse;
			else
				Rewired.ReInput.lastActiveControllerType = Rewired.ControllerType.Keyboard;
		}

		static T Active<T>(string name) where T : Behaviour
		{
			return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name && c.enabled);
		}
	}
}
