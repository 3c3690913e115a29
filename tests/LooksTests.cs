/*
 * Checks visual effects in the free roaming level. Breaking the windshield swaps in an animated
 * broken copy under the car, and repairing brings the original back. The farm lamp follows the
 * clock, and the farm dust's tint follows the fog colour.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LooksTests
{
	[Fact]
	public void TheWindshieldBreaksIntoItsAnimatedBrokenCopyAndTheRepairPutsItBack()
	{
		Play.Begin("Loading");
		Play.Do("wait 5");
		CarTornado car = Object.FindObjectOfType<CarTornado>();
		GameObject windshield = car.windshieldDestructibles[0].gameObject;
		// The RPC methods are called directly, and 0.1 s lets the swap happen.
		car.breakWindshieldRPC();
		Play.Do("wait 0.1");
		Assert.False(windshield.activeSelf);
		Assert.True(car.carDestructibles.Skip(1).All(window => window.gameObject.activeSelf));
		BrokenGlass broken = Object.FindObjectsOfType<BrokenGlass>().Single();
		Assert.Equal(car.transform, broken.transform.parent);
		Assert.True(broken.GetComponentInChildren<Animator>().GetBool("Break"));

		car.repairWindowsRPC();
		Play.Do("wait 0.1");
		Assert.True(windshield.activeSelf);
		Assert.Empty(Object.FindObjectsOfType<BrokenGlass>());
	}

	[Fact]
	public void TheFarmLampLightsAtNightAndItsDustTakesTheGreyOfTheFogByDay()
	{
		Play.Begin("Loading");
		Play.Do("wait 5");
		GameController game = GameController.Instance;
		Light lamp = GameObject.Find("FarmLamp").GetComponent<Light>();
		game.unistorm.Hour = 12f;
		RenderSettings.fogColor = new Color(0.5f, 0.4f, 0.6f);
		// The lamp and dust are read 2.1 s after the clock and fog are set, so they have had time
		// to update.
		Play.Do("wait 2.1");
		Assert.False(lamp.enabled);
		GameObject dust = GameObject.Find("FarmDust");
		// The set fog colour (0.5, 0.4, 0.6) must become a flat grey of 0.4 in the dust material's
		// tint.
		Assert.Equal(new Color(0.4f, 0.4f, 0.4f), dust.GetComponent<ParticleSystemRenderer>().material.GetColor("_TintColor"));
		game.unistorm.Hour = 23f;
		Play.Do("wait 2.1");
		Assert.True(lamp.enabled);
	}
}
