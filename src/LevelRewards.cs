using System;

/// <summary>
/// The rewards unlocked at one player level; each reward is a RewardsType name.
/// </summary>
[Serializable]
public class LevelRewards
{
	public enum RewardsType
	{
		CLOTH_TOP_MALE,
		CLOTH_BOTTOM_MALE,
		CLOTH_SHOES_MALE,
		CLOTH_TOP_FEMALE,
		CLOTH_BOTTOM_FEMALE,
		CLOTH_SHOES_FEMALE,
		VEHICLE_TYPE,
		VEHICLE_COLOR,
		VEHICLE_RUST,
		VEHICLE_REFLECTION
	}

	public int level;
	public string[] rewards;
}
