using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Full-screen colour fades. Fade(scene, ...) fades to the colour and then loads the scene;
/// UnFade starts at the colour and fades it away. The overlay lives on a hidden object that
/// survives scene loads, and fades run in real time so a paused game still fades.
/// </summary>
public static class Fader
{
	private static FaderOverlay overlay;

	public static void Fade(string scene, Color color, float duration)
	{
		FaderOverlay o = getOverlay();
		// A fade to the scene already under way goes on: callers may ask for it each frame.
		if (o.scene == scene)
		{
			return;
		}
		o.startFade(fadeStart(o, color), color, duration, scene);
	}

	public static void Fade(Color color, float duration)
	{
		FaderOverlay o = getOverlay();
		o.startFade(fadeStart(o, color), color, duration, null);
	}

	public static void UnFade(Color color, float duration)
	{
		getOverlay().startFade(color, new Color(color.r, color.g, color.b, 0f), duration, null);
	}

	// A transparent overlay takes the new colour's tint before fading in.
	private static Color fadeStart(FaderOverlay o, Color color)
	{
		if (o.color.a <= 0f)
		{
			return new Color(color.r, color.g, color.b, 0f);
		}
		return o.color;
	}

	private static FaderOverlay getOverlay()
	{
		if (overlay == null)
		{
			GameObject go = new GameObject("Fader");
			Object.DontDestroyOnLoad(go);
			overlay = go.AddComponent<FaderOverlay>();
		}
		return overlay;
	}

	private class FaderOverlay : MonoBehaviour
	{
		public Color color = new Color(0f, 0f, 0f, 0f);
		public string scene;

		public void startFade(Color from, Color to, float duration, string scene)
		{
			StopAllCoroutines();
			this.scene = scene;
			StartCoroutine(fade(from, to, duration, scene));
		}

		private IEnumerator fade(Color from, Color to, float duration, string scene)
		{
			float time = 0f;
			while (time < duration)
			{
				color = Color.Lerp(from, to, time / duration);
				yield return null;
				time += Time.unscaledDeltaTime;
			}
			color = to;
			if (scene != null)
			{
				this.scene = null;
				SceneManager.LoadScene(scene);
			}
		}
	}
}
