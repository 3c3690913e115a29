// Small helpers for the scene and prefab builders: objects, UI controls and blank placeholders.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
	public static class Make
	{
		/// <summary>A GameObject under parent (or at the root), with a RectTransform when ui.</summary>
		public static GameObject Go(string name, Transform parent = null, bool active = true, bool ui = false)
		{
			GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
			if (parent != null)
				go.transform.SetParent(parent, false);
			if (!active)
				go.SetActive(false);
			return go;
		}

		/// <summary>A child object named name carrying a component T.</summary>
		public static T Child<T>(Transform parent, string name, bool active = true) where T : Component
		{
			return Go(name, parent, active, true).AddComponent<T>();
		}

		public static Text Text(Transform parent, string name, string text = "")
		{
			Text label = Child<Text>(parent, name);
			label.text = text;
			return label;
		}

		public static Button Button(Transform parent, string name, UnityAction onClick = null, bool active = true)
		{
			Button button = Child<Button>(parent, name, active);
			if (onClick != null)
				button.onClick.AddListener(onClick);
			return button;
		}

		public static Image Image(Transform parent, string name)
		{
			Image image = Child<Image>(parent, name);
			image.sprite = Blank<Sprite>();
			return image;
		}

		/// <summary>A blank placeholder asset (art, sound, material) where the scene had one.</summary>
		public static T Blank<T>(string name = "blank") where T : UnityEngine.Object, new()
		{
			T asset = new T();
			asset.name = name;
			return asset;
		}

		/// <summary>An array of n blank placeholders.</summary>
		public static T[] Blanks<T>(int n) where T : UnityEngine.Object, new()
		{
			T[] assets = new T[n];
			for (int i = 0; i < n; i++)
				assets[i] = Blank<T>("blank" + i);
			return assets;
		}
	}
}
