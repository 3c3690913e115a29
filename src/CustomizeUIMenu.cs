using System;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The customize menu. Each row holds one choice of the player's character or vehicle that
/// GlobalValues reads from PlayerPrefs; a choice is saved at once, applied to the preview and sent
/// online through GlobalValues.updatePlayerPrefs(true). Entries that the player's level has not
/// unlocked show the level that unlocks them and are refused.
/// </summary>
public class CustomizeUIMenu : MonoBehaviour
{
	public GameObject selectedObject;
	public Dropdown genderDropdown;
	public Dropdown skinColorDropdown;
	public Dropdown topClothDropdown;
	public Dropdown bottomClothDropdown;
	public Dropdown shoesDropdown;
	public Dropdown vehicleTypeDropdown;
	public Dropdown vehicleColorDropdown;
	public Dropdown vehicleRustDropdown;
	public Dropdown vehicleReflectionDropdown;
	// The preview; its character prefabs hold the cloths of each gender.
	public CharacterAndCarUpdator characterAndCarUpdator;

	// True while the rows are set from the current choices, so their listeners do not save again.
	private bool showingValues;

	void Awake()
	{
		genderDropdown.onValueChanged.AddListener(index => choose(PlayerPrefsManager.PLAYER_GENDER, index, null));
		skinColorDropdown.onValueChanged.AddListener(index => choose(PlayerPrefsManager.PLAYER_SKIN_COLOR, index, null));
		topClothDropdown.onValueChanged.AddListener(index => choose(PlayerPrefsManager.PLAYER_TOP_CLOTH_INDEX, index,
			clothReward(LevelRewards.RewardsType.CLOTH_TOP_MALE, LevelRewards.RewardsType.CLOTH_TOP_FEMALE)));
		bottomClothDropdown.onValueChanged.AddListener(index => choose(PlayerPrefsManager.PLAYER_BOTTOM_CLOTH_INDEX, index,
			clothReward(LevelRewards.RewardsType.CLOTH_BOTTOM_MALE, LevelRewards.RewardsType.CLOTH_BOTTOM_FEMALE)));
		shoesDropdown.onValueChanged.AddListener(index => choose(PlayerPrefsManager.PLAYER_SHOES_INDEX, index,
			clothReward(LevelRewards.RewardsType.CLOTH_SHOES_MALE, LevelRewards.RewardsType.CLOTH_SHOES_FEMALE)));
		vehicleTypeDropdown.onValueChanged.AddListener(index => choose(PlayerPrefsManager.CAR_TYPE, index, LevelRewards.RewardsType.VEHICLE_TYPE));
		vehicleColorDropdown.onValueChanged.AddListener(index => choose(PlayerPrefsManager.CAR_COLOR, index, LevelRewards.RewardsType.VEHICLE_COLOR));
		vehicleRustDropdown.onValueChanged.AddListener(index => choose(PlayerPrefsManager.CAR_RUST, index, LevelRewards.RewardsType.VEHICLE_RUST));
		vehicleReflectionDropdown.onValueChanged.AddListener(index => choose(PlayerPrefsManager.CAR_REFLECTION, index, LevelRewards.RewardsType.VEHICLE_REFLECTION));
	}

	void OnEnable()
	{
		showValues();
		MainUIMenu.selectUIObject(selectedObject);
	}

	/// <summary>
	/// Fills every row for the current gender and player level and shows the current choices, as
	/// GlobalValues resolved them.
	/// </summary>
	private void showValues()
	{
		showingValues = true;
		GlobalValues values = GlobalValues.Instance;
		GameObject character = values.gender == PlayerBody.Gender.MALE ? characterAndCarUpdator.characterMalePrefab : characterAndCarUpdator.characterFemalePrefab;
		PlayerBody body = character.GetComponent<PlayerBody>();

		fill(genderDropdown, enumLabels(typeof(PlayerBody.Gender), "Gender"), null, (int)values.gender);
		fill(skinColorDropdown, enumLabels(typeof(PlayerBody.SkinColor), "SkinColor"), null, (int)values.skinColor);
		fill(topClothDropdown, clothLabels(body.topCloths.Length),
			clothReward(LevelRewards.RewardsType.CLOTH_TOP_MALE, LevelRewards.RewardsType.CLOTH_TOP_FEMALE), values.topClothIndex);
		fill(bottomClothDropdown, clothLabels(body.bottomCloths.Length),
			clothReward(LevelRewards.RewardsType.CLOTH_BOTTOM_MALE, LevelRewards.RewardsType.CLOTH_BOTTOM_FEMALE), values.bottomClothIndex);
		fill(shoesDropdown, clothLabels(body.shoesCloths.Length),
			clothReward(LevelRewards.RewardsType.CLOTH_SHOES_MALE, LevelRewards.RewardsType.CLOTH_SHOES_FEMALE), values.shoesClothIndex);
		fill(vehicleTypeDropdown, enumLabels(typeof(CarTornado.VehicleType), "VehicleType"), LevelRewards.RewardsType.VEHICLE_TYPE, (int)values.vehicleType);
		fill(vehicleColorDropdown, enumLabels(typeof(CarTornado.VehicleColor), "VehicleColor"), LevelRewards.RewardsType.VEHICLE_COLOR, (int)values.vehicleColor);
		fill(vehicleRustDropdown, enumLabels(typeof(CarTornado.VehicleRust), "VehicleRust"), LevelRewards.RewardsType.VEHICLE_RUST, (int)values.vehicleRust);
		fill(vehicleReflectionDropdown, enumLabels(typeof(CarTornado.VehicleReflection), "VehicleReflection"), LevelRewards.RewardsType.VEHICLE_REFLECTION, (int)values.vehicleReflection);
		showingValues = false;
	}

	private LevelRewards.RewardsType clothReward(LevelRewards.RewardsType male, LevelRewards.RewardsType female)
	{
		return GlobalValues.Instance.gender == PlayerBody.Gender.MALE ? male : female;
	}

	// One label per enum value, in the enum's order: UI.Menu.Customize.<row>.<value name>.
	private List<string> enumLabels(Type enumType, string row)
	{
		List<string> labels = new List<string>();
		foreach (string name in Enum.GetNames(enumType))
		{
			labels.Add(LanguageManager.Instance.GetTextValue("UI.Menu.Customize." + row + "." + name));
		}
		return labels;
	}

	private List<string> clothLabels(int count)
	{
		List<string> labels = new List<string>();
		for (int i = 0; i < count; i++)
		{
			labels.Add(string.Format(LanguageManager.Instance.GetTextValue("UI.Menu.Customize.Cloth"), i + 1));
		}
		return labels;
	}

	// A locked entry names the level that unlocks it.
	private void fill(Dropdown dropdown, List<string> labels, LevelRewards.RewardsType? reward, int value)
	{
		for (int i = 0; i < labels.Count; i++)
		{
			if (reward.HasValue && !GlobalValues.isRewardUnlocked(reward.Value, i))
			{
				labels[i] = string.Format(LanguageManager.Instance.GetTextValue("UI.Menu.Customize.Locked"), labels[i], GlobalValues.getRewardUnlockedLevel(reward.Value, i));
			}
		}
		dropdown.ClearOptions();
		dropdown.AddOptions(labels);
		dropdown.value = value;
	}

	/// <summary>
	/// Saves an unlocked choice and applies it; a locked one is refused and the row shows the
	/// current choice again.
	/// </summary>
	private void choose(string key, int index, LevelRewards.RewardsType? reward)
	{
		if (showingValues)
			return;
		if (!reward.HasValue || GlobalValues.isRewardUnlocked(reward.Value, index))
		{
			PlayerPrefs.SetInt(key, index);
			PlayerPrefs.Save();
			GlobalValues.Instance.updatePlayerPrefs(true);
		}
		// The cloth rows and their locks follow the gender.
		showValues();
	}
}
