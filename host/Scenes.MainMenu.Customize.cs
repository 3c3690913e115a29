// The rows of the "Main Menu" scene's customize panel: CustomizeUIMenu with one dropdown per choice of the player's
// character (gender, skin colour, top, bottom, shoes) and vehicle (type, colour, rust, shine), beside the preview.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void CustomizeRows(Transform parent, CharacterAndCarUpdator preview)
		{
			Transform t = Make.Go("CustomizeRows", parent, true, true).transform;
			CustomizeUIMenu customize = t.gameObject.AddComponent<CustomizeUIMenu>();
			customize.characterAndCarUpdator = preview;
			customize.genderDropdown = LabeledDropdown(t, "GenderDropdown", "UI.Menu.Customize.Gender");
			customize.skinColorDropdown = LabeledDropdown(t, "SkinColorDropdown", "UI.Menu.Customize.SkinColor");
			customize.topClothDropdown = LabeledDropdown(t, "TopClothDropdown", "UI.Menu.Customize.Top");
			customize.bottomClothDropdown = LabeledDropdown(t, "BottomClothDropdown", "UI.Menu.Customize.Bottom");
			customize.shoesDropdown = LabeledDropdown(t, "ShoesDropdown", "UI.Menu.Customize.Shoes");
			customize.vehicleTypeDropdown = LabeledDropdown(t, "VehicleTypeDropdown", "UI.Menu.Properties.Reward.VehicleType");
			customize.vehicleColorDropdown = LabeledDropdown(t, "VehicleColorDropdown", "UI.Menu.Properties.Reward.VehicleColor");
			customize.vehicleRustDropdown = LabeledDropdown(t, "VehicleRustDropdown", "UI.Menu.Properties.Reward.VehicleRust");
			customize.vehicleReflectionDropdown = LabeledDropdown(t, "VehicleReflectionDropdown", "UI.Menu.Properties.Reward.VehicleReflection");
			customize.selectedObject = customize.genderDropdown.gameObject;
		}
	}
}
