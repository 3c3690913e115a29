/*
 * Checks the customization menu against level-locked choices and the PlayerPrefs that keep them.
 * BeginWith writes prefs from the Main Menu, then begins the target scene with true; the tests
 * pick dropdown entries through Play and read back the dropdown texts, the stored prefs and the
 * preview or in-match models through look.
 */
using UnityEngine;
using Xunit;

public class CustomizeTests
{
	// Begins the scene with these PlayerPrefs set as a person's earlier runs left them.
	static void BeginWith(string scene, params int[] keyValues)
	{
		Play.Begin("Main Menu");
		// Values fill these keys in order: XP, gender, skin colour, top, car type, car colour;
		// passing fewer leaves the later keys unwritten, and more than six would run past the
		// array.
		string[] keys = { PlayerPrefsManager.PLAYER_XP, PlayerPrefsManager.PLAYER_GENDER, PlayerPrefsManager.PLAYER_SKIN_COLOR, PlayerPrefsManager.PLAYER_TOP_CLOTH_INDEX, PlayerPrefsManager.CAR_TYPE, PlayerPrefsManager.CAR_COLOR };
		for (int i = 0; i < keyValues.Length; i++)
			PlayerPrefs.SetInt(keys[i], keyValues[i]);
		Play.Begin(scene, true);
	}

	[Fact]
	public void TheChoicesShowInThePreviewAndStandAtTheNextStart()
	{
		BeginWith("Main Menu", OnlineLevel.getXPNeededForLevel(15));
		// Dropdown indices count from 0, so TopClothDropdown 2 later reads Style 3.
		Play.Do("click CustomizeButton", "select GenderDropdown 1", "select SkinColorDropdown 2", "select TopClothDropdown 2",
			"select VehicleTypeDropdown 2", "select VehicleColorDropdown 6", "select VehicleRustDropdown 2", "select VehicleReflectionDropdown 2");
		string look = Play.Do("look CharacterAndCarPreview");
		Assert.Contains("/CharacterFemale(Clone)/Hands: SkinBLACK\n", look);
		Assert.Contains("/CharacterFemale(Clone)/Top2: Top2\n", look);
		Assert.DoesNotContain("Top0", look);
		Assert.Contains("/Truck/TruckLOD0: PaintMilitaryPattern (Instance) _Color=#C8BA52 _RustAmount=0.1 _Metallic=0 _Smoothness=0\n", look);

		// Back, then a fresh Main Menu start with true; the dropdowns must show the stored picks.
		Play.Do("click BackButton");
		Play.Begin("Main Menu", true);
		Play.Do("click CustomizeButton");
		string screen = Play.Screen();
		Assert.Contains("text GenderDropdownValue: Female\n", screen);
		Assert.Contains("text TopClothDropdownValue: Style 3\n", screen);
		Assert.Contains("text VehicleTypeDropdownValue: Military pickup\n", screen);
		Assert.Contains("text VehicleColorDropdownValue: Gold\n", screen);
	}

	[Fact]
	public void ALockedChoiceIsRefusedAndAStoredOneFallsBack()
	{
		// Level 3: the stored military pickup (level 9) and third top (level 6) fall back to the first.
		BeginWith("Main Menu", OnlineLevel.getXPNeededForLevel(3), (int)PlayerBody.Gender.MALE, 0, 2, (int)CarTornado.VehicleType.PICKUP_MILITARY);
		Play.Do("click CustomizeButton");
		Assert.Contains("text VehicleTypeDropdownValue: Pickup\n", Play.Screen());
		Assert.Contains("text TopClothDropdownValue: Style 1\n", Play.Screen());
		Assert.Contains("dropdown VehicleColorDropdown: Red | Blue | Green (level 4) | White (level 6) |", Play.Screen());

		// Only five values were passed to BeginWith, so no car colour was stored; index 2 is the
		// locked Green, so the dropdown stays on Red and nothing is stored, while Blue at index 1
		// is stored as 1 and Style 2, open at level 3, is accepted.
		Play.Do("select VehicleColorDropdown 2");
		Assert.Contains("text VehicleColorDropdownValue: Red\n", Play.Screen());
		Assert.False(PlayerPrefs.HasKey(PlayerPrefsManager.CAR_COLOR));
		Play.Do("select VehicleColorDropdown 1", "select TopClothDropdown 1");
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsManager.CAR_COLOR));
		Assert.Contains("text TopClothDropdownValue: Style 2\n", Play.Screen());
		Assert.Contains("/Truck/TruckLOD0: PaintNoPattern (Instance) _Color=#0F2C81 ", Play.Do("look CharacterAndCarPreview"));
	}

	[Fact]
	public void InAMatchThePlayersBodyAndTheCarShowTheChoices()
	{
		// Level 15 keeps every stored pick unlocked, so both the body and the car show them in the
		// match.
		BeginWith("Loading", OnlineLevel.getXPNeededForLevel(15), (int)PlayerBody.Gender.FEMALE, (int)PlayerBody.SkinColor.BROWN, 1,
			(int)CarTornado.VehicleType.PICKUP_POLICE_RED_BLUE, (int)CarTornado.VehicleColor.GREEN);
		Play.Do("wait 5");
		string body = Play.Do("look CharacterFemale(Clone)");
		Assert.Contains("CharacterFemale(Clone)/Hands: SkinBROWN\n", body);
		Assert.Contains("CharacterFemale(Clone)/Top1: Top1\n", body);
		string car = Play.Do("look Truck");
		Assert.Contains("Truck/TruckLOD0: PaintPoliceRedBluePattern (Instance) _Color=#58AB6D ", car);
		Assert.Contains("Truck/PoliceAccessories:", car);
	}
}
