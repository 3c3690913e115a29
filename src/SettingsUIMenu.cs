using UnityEngine;

/// <summary>
/// The settings menu. LoadAndApply applies the saved settings at start: volume, graphics quality
/// and the radio warning and in-car crosshair options.
/// </summary>
public class SettingsUIMenu : MonoBehaviour
{
	public void LoadAndApply()
	{
		AudioListener.volume = PlayerPrefs.GetFloat("GameName.Volumen", 1f);
		QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("GameName.QualityLevel", QualitySettings.names.Length / 2));
		GlobalValues.Instance.FMRadioWarnings = PlayerPrefs.GetInt(PlayerPrefsManager.Settings_FMRadioWarnings, 1) == 1;
		GlobalValues.Instance.showInsideCarCrosshair = PlayerPrefs.GetInt(PlayerPrefsManager.Settings_InsideCarCrosshair, 0) == 1;
	}
}
