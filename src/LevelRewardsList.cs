using System;

/// <summary>
/// The level rewards table, as JSON in PlayerPrefs, the title data or the bundled text asset.
/// </summary>
[Serializable]
public class LevelRewardsList
{
	public LevelRewards[] levelRewards;
}
