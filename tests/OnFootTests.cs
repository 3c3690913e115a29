/*
 * Plays the local player on foot in the level reached from the Loading scene, using axis and
 * button input. It checks walking, turning, jumping, running, stamina, damage, death and respawn
 * through the player's position and the labels in the screen dump. It borrows CarTests' player
 * lookup, its Text reader and its walk to the car's driver door.
 */
using UnityEngine;
using Xunit;

public class OnFootTests
{
	static Player LocalPlayer { get { return CarTests.LocalPlayer; } }

	[Fact]
	public void ThePlayerWalksLooksJumpsAndRunsUntilTired()
	{
		Play.Begin("Loading");
		Play.Do("wait 5");
		Vector3 start = LocalPlayer.transform.position;
		Play.Do("axis Move Vertical 1", "wait 1", "axis Move Vertical 0");
		float walked = LocalPlayer.transform.position.z - start.z;
		Assert.InRange(walked, 3f, 5f);

		// Looking at 1.5 for one second turns the player to about 90 degrees of yaw, so the next
		// second of forward input moves along x instead of z.
		Play.Do("axis Look Horizontal 1.5", "wait 1", "axis Look Horizontal 0", "axis Move Vertical 1", "wait 1", "axis Move Vertical 0");
		Assert.InRange(LocalPlayer.transform.eulerAngles.y, 80f, 100f);
		Assert.InRange(LocalPlayer.transform.position.x - start.x, 3f, 5f);

		Play.Do("press Jump", "wait 0.3");
		Assert.True(LocalPlayer.transform.position.y > start.y + 0.5f);
		Play.Do("wait 1");
		// After landing, the height matches the start to 2 decimal places.
		Assert.Equal(start.y, LocalPlayer.transform.position.y, 2);

		Vector3 before = LocalPlayer.transform.position;
		Play.Do("hold Run", "axis Move Vertical 1", "wait 1");
		// Running covers 6 to 10 units in a second, against 3 to 5 when walking.
		Assert.InRange(LocalPlayer.transform.position.x - before.x, 6f, 10f);
		Assert.Null(CarTests.Text("PlayerThoughtLabel"));
		// After 33 more seconds of running the player is tired. A tired thought appears, running
		// is refused, and the speed drops back to walking pace even with Run still held.
		Play.Do("wait 33");
		Assert.StartsWith("Player.Speak.Tired", LanguageKey(CarTests.Text("PlayerThoughtLabel")));
		Assert.False(LocalPlayer.canRun());
		before = LocalPlayer.transform.position;
		Play.Do("wait 1", "axis Move Vertical 0", "release Run");
		Assert.InRange(LocalPlayer.transform.position.x - before.x, 3f, 5f);
	}

	/// <summary>
	/// Maps a shown line back to its key by comparing it with the three localized tired lines. Any
	/// other text, null included, comes back unchanged, so the StartsWith check above fails on it.
	/// </summary>
	static string LanguageKey(string text)
	{
		for (int i = 1; i <= 3; i++)
		{
			if (SmartLocalization.LanguageManager.Instance.GetTextValue("Player.Speak.Tired." + i) == text)
				return "Player.Speak.Tired." + i;
		}
		return text;
	}

	[Fact]
	public void DamageKillsThePlayerWhoRespawnsInvincibleAndCanInteractAgain()
	{
		Play.Begin("Loading");
		Play.Do("wait 5");
		LocalPlayer.damage(3f);
		Play.Do("wait 0.1");
		// 3 damage leaving 70% puts full health at 10.
		Assert.Equal("70%", CarTests.Text("HealthLabel"));

		// 8 more damage exceeds the 7 left, and the label stops at 0%.
		LocalPlayer.damage(8f);
		Play.Do("wait 0.1");
		Assert.Equal("0%", CarTests.Text("HealthLabel"));
		Assert.True(LocalPlayer.GetComponent<vp_FPPlayerEventHandler>().Dead.Active);
		Vector3 dead = LocalPlayer.transform.position;
		Play.Do("axis Move Vertical 1", "wait 1", "axis Move Vertical 0");
		Assert.Equal(dead, LocalPlayer.transform.position);

		// 2.5 seconds after death the player is back at the respawner and invincible, so 5 damage
		// leaves health at its maximum.
		Play.Do("wait 2.5");
		Vector3 respawner = GameController.Instance.getLocalPlayerRespawner().transform.position;
		Assert.Equal(respawner, LocalPlayer.transform.position);
		Assert.NotNull(CarTests.Text("InvincibleTimeLabel"));
		LocalPlayer.damage(5f);
		Assert.Equal(LocalPlayer.getMaxHealth(), LocalPlayer.getCurrentHealth());

		Play.Do("wait 5");
		Assert.Equal("100%", CarTests.Text("HealthLabel"));
		// the respawn point of this game is the start, by the car
		CarTests.WalkToTheDriverDoor();
		Assert.Equal("Drive", CarTests.Text("PlayerInteractionLabel"));
		LocalPlayer.damage(3f);
		// Once invincibility has ended, damage counts again: 10 − 3 = 7.
		Assert.Equal(7f, LocalPlayer.getCurrentHealth(), 3);
	}
}
