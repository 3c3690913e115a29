/*
 * Checks OnlineLevel's XP thresholds: 0 XP is level 1, each level's needed XP reaches it exactly
 * while one less does not, and int.MaxValue caps at maxOnlineLevel.
 */
using Xunit;

public class OnlineLevelTests
{
	[Fact]
	public void TheXPNeededForALevelReachesThatLevelAndNoMore()
	{
		Assert.Equal(1, OnlineLevel.getLevel(0));
		for (int level = 2; level <= OnlineLevel.maxOnlineLevel; level++)
		{
			int xp = OnlineLevel.getXPNeededForLevel(level);
			Assert.Equal(level, OnlineLevel.getLevel(xp));
			Assert.Equal(level - 1, OnlineLevel.getLevel(xp - 1));
		}
		Assert.Equal(OnlineLevel.maxOnlineLevel, OnlineLevel.getLevel(int.MaxValue));
	}
}
