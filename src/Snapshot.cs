using System.IO;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's photo camera: "ToggleCamera" raises and lowers it, "Snap" takes a photo while it is
/// up. A photo uses one exposure and a little camera battery; it is scored from the real tornadoes
/// in view (how many of their camera targets the frame holds unhidden, how close, which category,
/// and the objects flying around them), saved as Snapshot_date_score.png in the snapshot folder and
/// handed to the player's score.
/// </summary>
public class Snapshot : MonoBehaviour
{
	[HideInInspector] public Player player;
	[HideInInspector] public GameObject cameraFlash;
	[HideInInspector] public Camera snapshotCamera;

	[HideInInspector] public int snapshotLimit;
	[HideInInspector] public int exposuresRemaining;

	public GameObject viewfinderUIObject;
	public Text exposuresText;
	public Text photoScoreText;

	public int tornadoPhotoScore = 30;
	public int flyingObjectPhotoScore = 10;
	public float maxPhotoDistance = 1000f;
	public int flashBatteryUse = 1;
	public float flashDuration = 0.1f;

	private bool cameraUp;
	private Rewired.Player rewiredPlayer;

	void Awake()
	{
		rewiredPlayer = ReInput.players.GetPlayer(0);
	}

	void Update()
	{
		// No camera input while paused, typing in the chat or at the laptop.
		if (player == null || GameController.Instance.isGameOver || !player.GetComponent<PlayerInput>().AllowGameplayInput)
		{
			return;
		}
		// A camera without a charged battery cannot stay up.
		bool hasBattery = GameController.Instance.cameraBattery.Key != -1 && GameController.Instance.cameraBattery.Value > 0;
		if (rewiredPlayer.GetButtonDown("ToggleCamera"))
		{
			if (cameraUp)
			{
				MoveCameraDownInstantly();
			}
			else if (hasBattery)
			{
				cameraUp = true;
				player.GetComponent<vp_FPPlayerEventHandler>().UseCamera.TryStart(true);
			}
		}
		else if (cameraUp && !hasBattery)
		{
			MoveCameraDownInstantly();
		}
		else if (cameraUp && rewiredPlayer.GetButtonDown("Snap"))
		{
			takePhoto();
		}
		if (viewfinderUIObject != null)
		{
			viewfinderUIObject.SetActive(cameraUp && GameController.Instance.isShowingUI);
			exposuresText.text = exposuresRemaining + "/" + snapshotLimit;
		}
	}

	void OnDisable()
	{
		MoveCameraDownInstantly();
	}

	public void resetExposures()
	{
		snapshotLimit = GlobalValues.Instance.getExposureCount();
		exposuresRemaining = snapshotLimit;
	}

	public int getRemainingExposures()
	{
		return exposuresRemaining;
	}

	public void addExposuresLimit(int count)
	{
		snapshotLimit += count;
		exposuresRemaining += count;
	}

	public void recoverExposure(int count)
	{
		exposuresRemaining = Mathf.Min(snapshotLimit, exposuresRemaining + count);
	}

	public bool isCameraUp()
	{
		return cameraUp;
	}

	public void MoveCameraDownInstantly()
	{
		cameraUp = false;
		if (player != null)
		{
			player.GetComponent<vp_FPPlayerEventHandler>().UseCamera.TryStop(true);
		}
		if (viewfinderUIObject != null)
		{
			viewfinderUIObject.SetActive(false);
		}
	}

	/// <summary>
	/// Nothing happens without exposures left.
	/// </summary>
	public void takePhoto()
	{
		if (exposuresRemaining <= 0)
		{
			return;
		}
		exposuresRemaining--;
		GameController.Instance.reduceCameraBattery(flashBatteryUse);
		if (cameraFlash != null)
		{
			cameraFlash.SetActive(true);
			CancelInvoke("hideFlash");
			Invoke("hideFlash", flashDuration);
		}

		int tornadoes, flyingCows;
		int score = getPhotoScore(out tornadoes, out flyingCows);
		byte[] picture = renderPicture();
		try
		{
			Directory.CreateDirectory(GlobalValues.getSnapshotPath());
			File.WriteAllBytes(GlobalValues.getSnapshotPath() + GlobalValues.getSnapshotFilename(score), picture);
		}
		catch (IOException ex)
		{
			Debug.LogError("Snapshot:: The photo could not be saved! (" + ex.Message + ")");
		}
		GlobalValues.Instance.checkNewPhoto(score, picture);

		photoScoreText.text = score.ToString();
		GameController.Instance.showPhotoScore();
		player.photoTaken(score);
		if (tornadoes > 0)
		{
			GameController.Instance.updateMissionObjective(MissionValues.MissionObjective.MULTIPLE_TORNADOS_PHOTO, tornadoes);
		}
		if (flyingCows > 0)
		{
			GameController.Instance.updateMissionObjective(MissionValues.MissionObjective.FLYING_COW_PHOTO, flyingCows);
		}
	}

	private void hideFlash()
	{
		cameraFlash.SetActive(false);
	}

	/// <summary>
	/// The camera's view at the screen's size, as PNG bytes.
	/// </summary>
	private byte[] renderPicture()
	{
		RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
		snapshotCamera.targetTexture = renderTexture;
		snapshotCamera.Render();
		RenderTexture.active = renderTexture;
		Texture2D picture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		picture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		snapshotCamera.targetTexture = null;
		RenderTexture.active = null;
		return picture.EncodeToPNG();
	}

	/// <summary>
	/// Each real tornado that has formed (not before it starts, not once it is over) scores
	/// tornadoPhotoScore per category step (EF0 counts 1, EF5 counts 6),
	/// times the share of its bottom, centre and top targets in the frame and unhidden, times its
	/// nearness (full at the camera, none from maxPhotoDistance on). Each object flying in a
	/// tornado of the photo adds flyingObjectPhotoScore when it is in the frame too.
	/// </summary>
	public int getPhotoScore(out int tornadoes, out int flyingCows)
	{
		float score = 0f;
		tornadoes = 0;
		flyingCows = 0;
		foreach (Tornado tornado in GameController.Instance.getTornados())
		{
			if (tornado == null || tornado.tornadoType != Tornado.TornadoType.REAL || tornado.state != Tornado.TornadoState.ENABLED)
			{
				continue;
			}
			int visibleTargets = 0;
			foreach (GameObject target in new[] { tornado.bottomCameraTarget, tornado.centerCameraTarget, tornado.topCameraTarget })
			{
				if (isInView(target))
				{
					visibleTargets++;
				}
			}
			float distance = Vector3.Distance(snapshotCamera.transform.position, tornado.transform.position);
			if (visibleTargets == 0 || distance >= maxPhotoDistance)
			{
				continue;
			}
			tornadoes++;
			score += tornadoPhotoScore * ((int)tornado.category + 1) * (visibleTargets / 3f) * (1f - distance / maxPhotoDistance);
			tornado.updateCameraTargets();
			foreach (GameObject flyingObject in tornado.cameraTargets)
			{
				if (isInView(flyingObject))
				{
					score += flyingObjectPhotoScore;
					if (flyingObject.GetComponent<Animal>() != null)
					{
						flyingCows++;
					}
				}
			}
		}
		return Mathf.RoundToInt(score);
	}

	/// <summary>
	/// In the frame, in front of the camera within maxPhotoDistance, and with no terrain or scenery
	/// between.
	/// </summary>
	private bool isInView(GameObject target)
	{
		if (target == null)
		{
			return false;
		}
		Vector3 viewportPoint = snapshotCamera.WorldToViewportPoint(target.transform.position);
		if (viewportPoint.z < snapshotCamera.nearClipPlane || viewportPoint.z > maxPhotoDistance || viewportPoint.x < 0f || viewportPoint.x > 1f || viewportPoint.y < 0f || viewportPoint.y > 1f)
		{
			return false;
		}
		Vector3 direction = target.transform.position - snapshotCamera.transform.position;
		return !Physics.Raycast(snapshotCamera.transform.position, direction, direction.magnitude - 1f, LayerMask.GetMask("Terrain", "Default"), QueryTriggerInteraction.Ignore);
	}
}
