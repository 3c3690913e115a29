// The "Loading" scene: a camera that LoadingUI drifts forward, a background picture chosen among blank placeholders
// with its author's credit, the tooltip text, and LoadingUI, which then loads the game level ("test").
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The game level's scene name (MainUIMenu.gameSceneName).</summary>
		public const string Level = "test";

		static readonly string[] loadingPictureAuthors = { "Picture 1 author", "Picture 2 author", "Picture 3 author" };

		[Scene("Loading")]
		static void Loading()
		{
			GameObject camera = Make.Go("Main Camera");
			camera.tag = "MainCamera";
			camera.transform.localPosition = new Vector3(0f, 1f, -10f);
			camera.AddComponent<Camera>();
			camera.AddComponent<AudioListener>();

			SpriteRenderer background = Make.Go("Background").AddComponent<SpriteRenderer>();

			Transform canvas = Make.Go("Canvas", null, true, true).transform;
			canvas.gameObject.AddComponent<Canvas>();
			Label(canvas, "LoadingText", localizedKey: "UI.Menu.Loading");

			LoadingUI loading = Make.Go("LoadingUI").AddComponent<LoadingUI>();
			loading.nextScene = Level;
			loading.loadingDuration = 0.5f;
			loading.background = background;
			loading.backgroundsList = Make.Blanks<Sprite>(loadingPictureAuthors.Length);
			loading.pictureAuthors = loadingPictureAuthors;
			loading.pictureAuthorText = Make.Text(canvas, "PictureAuthorText");
			loading.tooltipText = Make.Text(canvas, "TooltipText");

			Make.Go("EventSystem").AddComponent<EventSystem>();
		}
	}
}
