/*
 * Hides the cursor and fades in from black. After splashDuration seconds it starts one fade to
 * nextScene, while moving the main camera forward along its local z axis every frame.
 */
using UnityEngine;

public class SplashUIMenu : MonoBehaviour {

	public string nextScene;

	private float timer;
	private bool loadingScene;

	public float splashDuration = 4f;
	public float cameraMovementSpeed = 0.1f;

	void Start()
	{
		Cursor.visible = false;

		Fader.UnFade(Color.black, 3f);
	}

	void Update()
	{
		timer += Time.deltaTime;

		// loadingScene makes the fade to the next scene start only once, even though the timer
		// keeps growing.
		if(timer > splashDuration && !loadingScene)
		{
			loadingScene = true;
			Fader.Fade(nextScene, Color.black, 3f);
		}

		Transform cameraTransform = Camera.main.transform;
		cameraTransform.localPosition = new Vector3(cameraTransform.localPosition.x, cameraTransform.localPosition.y, cameraTransform.localPosition.z + cameraMovementSpeed * Time.deltaTime);
	}
}
