using UnityEngine;

/// <summary>
/// The main menu scene's counterpart of GameController for the scenery: its UniStorm sky and
/// whether it is night.
/// </summary>
public class MainMenuController : MonoBehaviour
{
	public UniStormWeatherSystem_C unistorm;

	private static MainMenuController instance;
	public static MainMenuController Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public bool isNightTime()
	{
		return unistorm.enabled && (unistorm.Hour < unistorm.dayLengthHour + 0.1f || unistorm.Hour > unistorm.nightLengthHour + 2);
	}
}
