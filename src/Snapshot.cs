using UnityEngine;

/// <summary>
/// The player's photo camera: whether it is raised, and the photo storage (exposures left out of
/// the limit).
/// </summary>
public class Snapshot : MonoBehaviour
{
	[HideInInspector] public Player player;
	[HideInInspector] public GameObject cameraFlash;
	[HideInInspector] public Camera snapshotCamera;

	[HideInInspector] public int snapshotLimit;
	[HideInInspector] public int exposuresRemaining;

	private bool cameraUp;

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
	}
}
