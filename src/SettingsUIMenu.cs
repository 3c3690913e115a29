/*
 * Awake fills every row's options and hooks its listener once; each OnEnable then sets the rows
 * from PlayerPrefs, so initDropdowns must run before showValues or the saved indices would point
 * at options that do not exist yet. A row's setter saves its value at once and applies it where
 * that setting lives: AudioListener, QualitySettings, GlobalValues or, in a match, GameController.
 * The showingValues flag is the state shared between showValues and the setters. Sensitivity,
 * vibration and hands transparency are saved here but not read back by LoadAndApply.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings menu. Each row changes one setting the game reads from PlayerPrefs, saves it at
/// once and applies it; LoadAndApply applies the saved settings at start: volume, graphics quality
/// and the radio warning and in-car crosshair options.
/// </summary>
public class SettingsUIMenu : MonoBehaviour
{
	private const string INPUT_SENSITIVITY = "GameName.InputSensitivity";
	private const string VOLUME = "GameName.Volumen";
	private const string QUALITY_LEVEL = "GameName.QualityLevel";
	private const string VIBRATION = "GameName.Vibration";

	// Volume options are 0 %, 10 % ... 100 %.
	private const int VOLUME_STEPS = 10;
	/// <summary>
	/// Sensitivity option i stands for sensitivities[i], and PlayerPrefs keeps the multiplier
	/// itself rather than the index, so the table can change without breaking saved values.
	/// </summary>
	private static readonly float[] sensitivities = { 0.25f, 0.5f, 0.75f, 1f, 1.5f, 2f, 3f };

	public GameObject selectedObject;
	public Dropdown volumeDropdown;
	public Dropdown sensitivityDropdown;
	public Dropdown qualityDropdown;
	public Dropdown vibrationDropdown;
	public Dropdown radioWarningsDropdown;
	public Dropdown crosshairDropdown;
	public Dropdown handsTransparencyDropdown;
	public InputField radioDirectoryInputField;

	// True while the rows are set from the saved values, so their listeners do not save again.
	private bool showingValues;

	void Awake()
	{
		initDropdowns();
	}

	void OnEnable()
	{
		// The rows are refreshed from PlayerPrefs every time the menu opens, so values changed
		// elsewhere show correctly.
		showValues();
		MainUIMenu.selectUIObject(selectedObject);
	}

	public void LoadAndApply()
	{
		AudioListener.volume = PlayerPrefs.GetFloat(VOLUME, 1f);
		// With no saved level the middle one is used: six quality names give 6 / 2 = level 3.
		QualitySettings.SetQualityLevel(PlayerPrefs.GetInt(QUALITY_LEVEL, QualitySettings.names.Length / 2));
		GlobalValues.Instance.FMRadioWarnings = PlayerPrefs.GetInt(PlayerPrefsManager.Settings_FMRadioWarnings, 1) == 1;
		GlobalValues.Instance.showInsideCarCrosshair = PlayerPrefs.GetInt(PlayerPrefsManager.Settings_InsideCarCrosshair, 0) == 1;
	}

	private void initDropdowns()
	{
		List<string> labels = new List<string>();
		for(int i = 0; i <= VOLUME_STEPS; i++)
		{
			// Integer arithmetic turns option i into its percentage: i = 3 gives 300 / 10 = 30, so
			// the label is "30%" and the option index is the volume times VOLUME_STEPS.
			labels.Add(i * 100 / VOLUME_STEPS + "%");
		}
		volumeDropdown.AddOptions(labels);

		labels = new List<string>();
		foreach(float sensitivity in sensitivities)
		{
			labels.Add("x" + sensitivity);
		}
		sensitivityDropdown.AddOptions(labels);

		// Option order matches the QualitySettings level order, so setQuality can pass the option
		// index straight on as the level.
		qualityDropdown.AddOptions(new List<string>(QualitySettings.names));

		// ON is option 0 and OFF option 1 in the three on/off rows.
		List<string> onOff = new List<string> { LanguageManager.Instance.GetTextValue("UI.Menu.ON"), LanguageManager.Instance.GetTextValue("UI.Menu.OFF") };
		vibrationDropdown.AddOptions(onOff);
		radioWarningsDropdown.AddOptions(onOff);
		crosshairDropdown.AddOptions(onOff);

		// In the order of the values CarTornado.updateHandsMaterial reads: 0 transparent, 1
		// translucent, 2 skin.
		handsTransparencyDropdown.AddOptions(new List<string> {
			LanguageManager.Instance.GetTextValue("UI.Menu.Settings.Hands.Transparent"),
			LanguageManager.Instance.GetTextValue("UI.Menu.Settings.Hands.Translucent"),
			LanguageManager.Instance.GetTextValue("UI.Menu.Settings.Hands.Skin") });

		// The input field saves on onEndEdit, so the folder is stored once editing ends rather
		// than on every keystroke.
		volumeDropdown.onValueChanged.AddListener(setVolume);
		sensitivityDropdown.onValueChanged.AddListener(setSensitivity);
		qualityDropdown.onValueChanged.AddListener(setQuality);
		vibrationDropdown.onValueChanged.AddListener(setVibration);
		radioWarningsDropdown.onValueChanged.AddListener(setRadioWarnings);
		crosshairDropdown.onValueChanged.AddListener(setCrosshair);
		handsTransparencyDropdown.onValueChanged.AddListener(setHandsTransparency);
		radioDirectoryInputField.onEndEdit.AddListener(setRadioDirectory);
	}

	private void showValues()
	{
		// Setting a Dropdown's value fires onValueChanged when the value changes, so without this
		// flag every setter would save and apply the value it was just given.
		showingValues = true;
		// A saved 0.7 gives 7, the "70%" option; rounding also absorbs float error such as 0.6999.
		volumeDropdown.value = Mathf.RoundToInt(PlayerPrefs.GetFloat(VOLUME, 1f) * VOLUME_STEPS);
		// A saved multiplier that is not in the table is shown as its nearest option.
		sensitivityDropdown.value = closestSensitivity(PlayerPrefs.GetFloat(INPUT_SENSITIVITY, 1f));
		qualityDropdown.value = PlayerPrefs.GetInt(QUALITY_LEVEL, QualitySettings.names.Length / 2);
		// A stored 1 means ON, which is option 0, so the stored flag and the option index are
		// inverted.
		vibrationDropdown.value = PlayerPrefs.GetInt(VIBRATION, 1) == 1 ? 0 : 1;
		radioWarningsDropdown.value = PlayerPrefs.GetInt(PlayerPrefsManager.Settings_FMRadioWarnings, 1) == 1 ? 0 : 1;
		crosshairDropdown.value = PlayerPrefs.GetInt(PlayerPrefsManager.Settings_InsideCarCrosshair, 0) == 1 ? 0 : 1;
		// The stored value is the option index itself; with nothing saved, option 1 (translucent)
		// is shown.
		handsTransparencyDropdown.value = PlayerPrefs.GetInt(PlayerPrefsManager.Settings_HandsTransparency, 1);
		radioDirectoryInputField.text = PlayerPrefs.GetString(PlayerPrefsManager.Settings_RadioLocalDirectory, GlobalValues.getLocalMusicPath());
		showingValues = false;
	}

	private int closestSensitivity(float sensitivity)
	{
		int closest = 0;
		// The comparison is strict, so a tie keeps the lower option: 1.25 is 0.25 from both 1 and
		// 1.5 and gives index 3 (x1).
		for(int i = 1; i < sensitivities.Length; i++)
		{
			if(Mathf.Abs(sensitivities[i] - sensitivity) < Mathf.Abs(sensitivities[closest] - sensitivity))
			{
				closest = i;
			}
		}
		return closest;
	}

	private void setVolume(int index)
	{
		if(showingValues)
			return;
		// Option 5 stores 5 / 10 = 0.5, the same value LoadAndApply later gives to
		// AudioListener.volume.
		PlayerPrefs.SetFloat(VOLUME, (float)index / VOLUME_STEPS);
		PlayerPrefs.Save();
		AudioListener.volume = (float)index / VOLUME_STEPS;
	}

	private void setSensitivity(int index)
	{
		if(showingValues)
			return;
		PlayerPrefs.SetFloat(INPUT_SENSITIVITY, sensitivities[index]);
		PlayerPrefs.Save();
	}

	private void setQuality(int index)
	{
		if(showingValues)
			return;
		PlayerPrefs.SetInt(QUALITY_LEVEL, index);
		PlayerPrefs.Save();
		QualitySettings.SetQualityLevel(index);
		// In a match the game controller also sets its own quality dependent values.
		if(GameController.Instance != null)
		{
			GameController.Instance.updateGraphicQuality(index);
		}
	}

	private void setVibration(int index)
	{
		if(showingValues)
			return;
		// Option 0 (ON) is stored as 1, the reverse of the option index.
		PlayerPrefs.SetInt(VIBRATION, index == 0 ? 1 : 0);
		PlayerPrefs.Save();
		// The game controller reads vibration with the quality level.
		if(GameController.Instance != null)
		{
			GameController.Instance.updateGraphicQuality(-1);
		}
	}

	private void setRadioWarnings(int index)
	{
		if(showingValues)
			return;
		PlayerPrefs.SetInt(PlayerPrefsManager.Settings_FMRadioWarnings, index == 0 ? 1 : 0);
		PlayerPrefs.Save();
		// The setting is applied at once as well, matching what LoadAndApply sets at start.
		GlobalValues.Instance.FMRadioWarnings = index == 0;
	}

	private void setCrosshair(int index)
	{
		if(showingValues)
			return;
		PlayerPrefs.SetInt(PlayerPrefsManager.Settings_InsideCarCrosshair, index == 0 ? 1 : 0);
		PlayerPrefs.Save();
		GlobalValues.Instance.showInsideCarCrosshair = index == 0;
	}

	private void setHandsTransparency(int index)
	{
		if(showingValues)
			return;
		// Only saved here; nothing in this class applies it while running.
		PlayerPrefs.SetInt(PlayerPrefsManager.Settings_HandsTransparency, index);
		PlayerPrefs.Save();
	}

	private void setRadioDirectory(string directory)
	{
		if(showingValues)
			return;
		// The text is stored as entered, without any check that the folder exists.
		PlayerPrefs.SetString(PlayerPrefsManager.Settings_RadioLocalDirectory, directory);
		PlayerPrefs.Save();
		// In the game, the car radio rescans the new folder.
		if(GameController.Instance != null && GameController.Instance.getLocalCar() != null)
			GameController.Instance.getLocalCar().radioPlayer.refresh();
	}
}
