using UnityEngine;

/// <summary>
/// The player's cloud cameras, rendering the UniStorm sky; they start once the sky is known.
/// </summary>
public class CloudCamera : MonoBehaviour
{
	[HideInInspector] public UniStormWeatherSystem_C unistorm;

	public void initCameras(UniStormWeatherSystem_C unistorm)
	{
		this.unistorm = unistorm;
		foreach (Camera cloudCamera in GetComponentsInChildren<Camera>(true))
		{
			cloudCamera.enabled = true;
		}
	}
}
