/*
 * Covers the car's laptop and the general store. The tests check opening and tab navigation, the
 * lock during a mission without money, uploads of photos and probe data, and camera battery swaps.
 * They also cover each upgrade's price and effect, the map controls and the store's car respawn.
 * Most tests go through OpenLaptop, which seats the player through CarTests and then aims the view
 * at the laptop with timed look inputs before pressing Interact. Text reads a named on-screen
 * text, and Offered checks the screen dump for a button line. Free roaming starts with 1000 money,
 * and the price checks subtract from that.
 */
using UnityEngine;
using Xunit;

public class LaptopTests
{
	static string Text(string name)
	{
		return MatchTests.Text(name);
	}

	static bool Offered(string button)
	{
		// The trailing newline makes the whole name match, so a button whose name merely starts
		// with the given one is not counted.
		return Play.Screen().Contains("button " + button + "\n");
	}

	// From the driver's seat, look down to the right at the laptop on the dashboard and use it.
	static void UseTheLaptop()
	{
		// The aim comes from timing alone: 0.8 s looking right, then 0.6 s looking down from the
		// driver's default view. A different look speed or seat pose would miss the laptop.
		Play.Do("axis Look Horizontal 1", "wait 0.8", "axis Look Horizontal 0", "axis Look Vertical -1", "wait 0.6", "axis Look Vertical 0", "wait 0.2", "press Interact", "wait 0.1");
	}

	static void OpenLaptop()
	{
		CarTests.StartInTheDriverSeat();
		UseTheLaptop();
	}

	[Fact]
	public void InTheCarTheWalkieTalkieAndTheLaptopAreAimedAtAndUsedWithoutAnError()
	{
		// Console errors are captured for the whole test. They are restored in finally even when
		// an assertion throws, so later tests write to the real stream.
		System.IO.TextWriter stderr = System.Console.Error;
		System.IO.StringWriter errors = new System.IO.StringWriter();
		System.Console.SetError(errors);
		try
		{
			CarTests.StartInTheDriverSeat();
			// Waiting 4.5 s lets the message finish, after which the walkie-talkie label offers to
			// repeat it.
			CarTests.LocalCar.walkieTalkieSpeak("A tornado has touched down to the east!");
			// once the message has gone, look down to the left at the walkie-talkie, then across at the laptop
			Play.Do("wait 4.5", "axis Look Horizontal -1", "wait 0.8", "axis Look Horizontal 0", "axis Look Vertical -1", "wait 0.6", "axis Look Vertical 0", "wait 0.2");
			Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.InteractCarWalkieTalkie.Repeat"), Text("PlayerInteractionLabel"));
			// Turning right for 1.6 s from the walkie-talkie, which sits 0.8 s to the left, ends
			// at the same aim UseTheLaptop reaches with 0.8 s to the right.
			Play.Do("axis Look Horizontal 1", "wait 1.6", "axis Look Horizontal 0", "wait 0.2", "press Interact", "wait 0.1");
			Assert.Equal("1000", Text("LaptopMoneyText"));
		}
		finally
		{
			System.Console.SetError(stderr);
		}
		// This is checked after the stream is restored, so a failure here still leaves
		// Console.Error as it was.
		Assert.DoesNotContain("Exception", errors.ToString());
	}

	[Fact]
	public void TheLaptopOpensOnTheMapSwitchesTabsAndClosesWithCancel()
	{
		OpenLaptop();
		Assert.NotNull(Text("SwitchRadarTypeButtonText"));
		Assert.Equal("1000", Text("LaptopMoneyText"));
		Assert.Equal("20/20", Text("LaptopPhotoStorageText"));
		Assert.Equal("100%", Text("LaptopHealthText"));
		// The laptop opens on the map, so its tab button is not offered.
		Assert.False(Offered("MapTabButton"));

		Play.Do("click ShopTabButton");
		Assert.Equal("$200", Text("UpgradeGPS_DISTANCEPrice"));
		// NextTab from the shop reaches the inventory tab, which holds the bandwidth text; two
		// PreviousTab presses go back past the shop to the map.
		Play.Do("press NextTab");
		Assert.Equal("Upload speed: 1/s", Text("BandwidthSpeed"));
		Play.Do("press PreviousTab", "press PreviousTab");
		Assert.NotNull(Text("SwitchRadarTypeButtonText"));

		Play.Do("press Cancel");
		Assert.Null(Text("LaptopMoneyText"));
		Assert.False(GameController.Instance.isPause);
		Play.Do("press Interact", "wait 0.1", "click InventoryTabButton");
		Assert.NotNull(Text("BandwidthSpeed"));
		Play.Do("click ShopTabButton");
		Assert.NotNull(Text("UpgradeGPS_DISTANCEPrice"));

		// After closing, the car is driven past a speed of 5. At that speed the laptop is no
		// longer offered and Interact opens nothing.
		Play.Do("press Cancel", "axis Vertical 1", "wait 5");
		Assert.True(CarTests.LocalCar.getSpeed() > 5f, "speed " + CarTests.LocalCar.getSpeed());
		Assert.Null(Text("PlayerInteractionLabel"));
		Play.Do("press Interact", "wait 0.1");
		Assert.Null(Text("LaptopMoneyText"));
	}

	[Fact]
	public void AMissionWithoutMoneyLocksTheShopAndTheInventory()
	{
		Play.Begin("Main Menu");
		SteamManager.Initialized = true;
		// Unlocks mission index 1, which this test treats as a mission without money;
		// TutorialButton dismisses the tutorial after loading.
		PlayerPrefs.SetInt(PlayerPrefsManager.AVAILABLE_MISSION_INDEX, 1);
		Play.Do("press Cancel", "click SinglePlayerButton", "click MissionButton", "click StartMissionButton", "wait 8", "click TutorialButton");
		CarTests.WalkToTheDriverDoor();
		// Interact at the driver door with 1.5 s to settle puts the player in the seat before
		// aiming.
		Play.Do("press Interact", "wait 1.5");
		UseTheLaptop();
		Assert.NotNull(Text("SwitchRadarTypeButtonText"));
		Play.Do("click ShopTabButton");
		Assert.NotNull(Text("UnavailableText"));
		Assert.Null(Text("UpgradeGPS_DISTANCEPrice"));
		Play.Do("click InventoryTabButton");
		Assert.NotNull(Text("UnavailableText"));
		Play.Do("click MapTabButton");
		Assert.Null(Text("UnavailableText"));
	}

	[Fact]
	public void UploadsSellTheSavedPhotosAndProbeDataOneAtATimeAndGiveTheExposuresBack()
	{
		Play.Begin("Loading");
		Play.Do("wait 5");
		Snapshot snapshot = GameController.Instance.snapshotScript;
		PhotoTests.PlaceTornado(snapshot, 400f, 0f, Tornado.TornadoCategory.EF2);
		// Two photos of the EF2 tornado are saved, so two of the 20 storage slots are used
		// (18/20).
		Play.Do("press ToggleCamera", "press Snap", "wait 3", "press Snap", "wait 1", "press ToggleCamera");
		// The value of the first saved photo alone, used for the checks made after one upload.
		int first = (int)GlobalValues.Instance.savedPhotosMoney[0].GetValue();
		int photos = (int)GlobalValues.Instance.getTotalSavedPhotosMoney();
		GameController.Instance.getLocalPlayer().podDataCapture(40);
		CarTests.WalkToTheDriverDoor();
		Play.Do("press Interact", "wait 1.5");
		UseTheLaptop();
		Play.Do("click InventoryTabButton");
		Assert.Equal("2 to upload: $" + photos, Text("UploadPhotosPrice"));
		Assert.Equal("1 to upload: $40", Text("UploadProbeDataPrice"));
		Assert.Equal("18/20", Text("LaptopPhotoStorageText"));

		// Both uploads start together at 1 per second. After 1.5 s one photo and the single probe
		// item are sold: money is 1040 + first, storage 19/20 and photo progress 50%.
		Play.Do("click UploadPhotosButton", "click UploadProbeDataButton", "wait 1.5");
		Assert.Equal("1 uploaded: $" + first + " earned", Text("UploadPhotosPrice"));
		Assert.Equal("50%", Text("UploadPhotosProgressPercent"));
		Assert.Equal((1040 + first).ToString(), Text("LaptopMoneyText"));
		Assert.Equal("19/20", Text("LaptopPhotoStorageText"));
		// The upload button is not offered while an upload runs.
		Assert.False(Offered("UploadPhotosButton"));

		Play.Do("wait 1");
		// A second later both queues are empty, money has all the photo value, and storage is back
		// to 20/20.
		Assert.Equal("0 to upload: $0", Text("UploadPhotosPrice"));
		Assert.Equal("0 to upload: $0", Text("UploadProbeDataPrice"));
		Assert.Equal((1040 + photos).ToString(), Text("LaptopMoneyText"));
		Assert.Equal("20/20", Text("LaptopPhotoStorageText"));
	}

	[Fact]
	public void EachBandwidthUpgradeDoublesTheUploadSpeedUpToTwo()
	{
		OpenLaptop();
		Player player = GameController.Instance.getLocalPlayer();
		for (int i = 0; i < 8; i++)
			player.photoTaken(10);
		// Two bandwidth upgrades cost 500 in all (1000 to 500) and reach the cap. Speed doubles
		// twice, from 1/s to 4/s, so 1.1 s uploads four of the $10 photos for $40.
		Play.Do("click ShopTabButton", "click UpgradeBANDWITHButton", "click UpgradeBANDWITHButton");
		Assert.False(Offered("UpgradeBANDWITHButton"));
		Assert.Equal("500", Text("LaptopMoneyText"));
		Play.Do("click InventoryTabButton");
		Assert.Equal("Upload speed: 4/s", Text("BandwidthSpeed"));
		Play.Do("click UploadPhotosButton", "wait 1.1");
		Assert.Equal("4 uploaded: $40 earned", Text("UploadPhotosPrice"));
	}

	[Fact]
	public void TheCameraBatteryComesOutToChargeAndTheChargedOneGoesIn()
	{
		OpenLaptop();
		Play.Do("click InventoryTabButton");
		Assert.Equal("Battery 1 in use", Text("CameraBatteryText"));
		Assert.False(Offered("ChargingBattery1Button"));

		// Removing and installing each take more than 1 s and at most 3.5 s. After 1 s the
		// operation text shows and the battery text is gone.
		Play.Do("click CameraBatteryButton", "wait 1");
		Assert.Equal("Removing the battery...", Text("CameraBatteryOperationText"));
		Assert.Null(Text("CameraBatteryText"));
		Play.Do("wait 2.5");
		Assert.Equal("Empty", Text("CameraBatteryText"));
		Assert.Equal("Battery 1 charging", Text("ChargingBattery1Text"));

		Play.Do("click ChargingBattery1Button", "wait 1");
		Assert.Equal("Installing the battery...", Text("CameraBatteryOperationText"));
		Play.Do("wait 2.5");
		Assert.Equal("Battery 1 in use", Text("CameraBatteryText"));
		Assert.Equal("Empty", Text("ChargingBattery1Text"));
	}

	[Fact]
	public void EachUpgradeIsBoughtForItsPriceAndTakesEffect()
	{
		OpenLaptop();
		GameController game = GameController.Instance;
		Player player = game.getLocalPlayer();
		// The probe capture and the damage set up the score-to-money and health upgrades checked
		// at the end.
		player.podDataCapture(300);
		player.damage(5f);
		Play.Do("click ShopTabButton");
		// Health costs $15. The replacement tire and car respawn are not sold from the laptop.
		Assert.Equal("$15", Text("UpgradeHEALTHPrice"));
		Assert.False(Offered("UpgradeREPLACEMENT_TIREButton"));
		Assert.False(Offered("UpgradeRESPAWN_CARButton"));

		// Prices trace as 1000 - 200 GPS - 150 compass - 300 probe - 100 storage - 250 bandwidth =
		// 0. Score-to-money then adds 300 and zeroes the score, and 200 battery, 25 gas and 15
		// health leave 60.
		Play.Do("click UpgradeGPS_DISTANCEButton");
		Assert.Equal("800", Text("LaptopMoneyText"));
		Assert.True(game.RadarReflectivityMesh.enabled);
		Play.Do("click UpgradeWIND_COMPASSButton");
		Assert.Equal("650", Text("LaptopMoneyText"));
		Assert.Equal(1, GlobalValues.Instance.currentWindCompassUpgrade);
		Play.Do("click UpgradePROBEButton");
		Assert.Equal("350", Text("LaptopMoneyText"));
		Assert.Equal(1, GlobalValues.Instance.currentProbeUpgrade);
		Play.Do("click UpgradePHOTO_STORAGEButton");
		Assert.Equal("250", Text("LaptopMoneyText"));
		Assert.Equal("40/40", Text("LaptopPhotoStorageText"));
		Play.Do("click UpgradeBANDWITHButton");
		Assert.Equal("0", Text("LaptopMoneyText"));
		Play.Do("click UpgradeSCORE_TO_MONEYButton");
		Assert.Equal("300", Text("LaptopMoneyText"));
		Assert.Equal("0", Text("LaptopScoreText"));
		Play.Do("click UpgradeBATTERYButton");
		Assert.Equal("100", Text("LaptopMoneyText"));
		// The camera's battery plus the charging ones makes two after the battery upgrade.
		Assert.Equal(2, game.chargingBatteries.Count + 1);
		Play.Do("click UpgradePORTABLE_GASButton");
		Assert.Equal("75", Text("LaptopMoneyText"));
		Assert.Equal(1, GlobalValues.Instance.currentPortableGasUpgrade);
		Play.Do("click UpgradeHEALTHButton");
		Assert.Equal("60", Text("LaptopMoneyText"));
		Assert.Equal("75%", Text("LaptopHealthText"));
	}

	[Fact]
	public void AnUpgradeIsRefusedWithoutMoneyAndNoLongerOfferedAtItsCap()
	{
		OpenLaptop();
		// Three probe upgrades at 300 each leave 100 and reach the cap, so neither the button nor
		// the price remains.
		Play.Do("click ShopTabButton", "click UpgradePROBEButton", "click UpgradePROBEButton", "click UpgradePROBEButton");
		Assert.Equal("100", Text("LaptopMoneyText"));
		Assert.Equal(3, GlobalValues.Instance.currentProbeUpgrade);
		Assert.False(Offered("UpgradePROBEButton"));
		Assert.Null(Text("UpgradePROBEPrice"));

		// The compass costs 150, more than the 100 left, so the level stays 0 and a thought
		// explains why.
		Play.Do("click UpgradeWIND_COMPASSButton");
		Assert.Equal("100", Text("LaptopMoneyText"));
		Assert.Equal(0, GlobalValues.Instance.currentWindCompassUpgrade);
		Assert.Equal("I don't have enough money.", Text("PlayerThoughtLabel"));

		// The $200 GPS upgrade is refused the same way.
		Play.Do("click UpgradeGPS_DISTANCEButton");
		Assert.Equal(0, GlobalValues.Instance.currentGPSUpgrade);
		// Two gas upgrades at 25 each leave 50 and reach the cap; the health and score-to-money
		// upgrades are not offered either.
		Play.Do("click UpgradePORTABLE_GASButton", "click UpgradePORTABLE_GASButton");
		Assert.Equal("50", Text("LaptopMoneyText"));
		Assert.False(Offered("UpgradePORTABLE_GASButton"));
		Assert.False(Offered("UpgradeHEALTHButton"));
		Assert.False(Offered("UpgradeSCORE_TO_MONEYButton"));
	}

	[Fact]
	public void TheMapPansZoomsByButtonAndWheelAndSwitchesTheRadarTypeWithAGPS()
	{
		OpenLaptop();
		GameController game = GameController.Instance;
		Assert.Equal(2000f, game.GPSCameras[0].orthographicSize);
		Assert.Null(Text("RadarTypeText"));

		// Half a second of zoom-in brings the first GPS camera from 2000 to 500. The wheel axis
		// then zooms the second camera back to about 2000.
		Play.Do("hold Map Zoom In", "wait 0.5", "release Map Zoom In");
		Assert.Equal(500f, game.GPSCameras[0].orthographicSize);
		Play.Do("axis Map Zoom -1", "wait 0.5", "axis Map Zoom 0");
		Assert.InRange(game.GPSCameras[1].orthographicSize, 1900f, 2100f);
		Vector3 map = game.mapCamera.transform.position;
		// Holding Snap while moving pans the map, and a second of downward move shifts the map
		// camera 100 to 300 units toward +z.
		Play.Do("hold Snap", "axis Map Move Vertical -1", "wait 1", "axis Map Move Vertical 0", "release Snap");
		Assert.InRange(game.mapCamera.transform.position.z - map.z, 100f, 300f);

		// The radar type only appears once the GPS upgrade is bought; it starts on reflectivity
		// and the switch button changes it to velocity.
		Play.Do("click ShopTabButton", "click UpgradeGPS_DISTANCEButton", "click MapTabButton");
		Assert.Equal("Reflectivity", Text("RadarTypeText"));
		Play.Do("click SwitchRadarTypeButton");
		Assert.Equal("Velocity", Text("RadarTypeText"));
		Assert.Equal(HeatmapRender.RadarType.VELOCITY, game.radarType);

		Play.Do("press Cancel");
		// Closing the laptop puts the map camera back to following.
		Assert.True(game.mapCamera.GetComponent<FollowObject>().enabled);
	}

	[Fact]
	public void TheGeneralStoreSellsTheUpgradesAndBringsTheCarBackToItsRespawner()
	{
		Play.Begin("Loading");
		// From the spawn, 2.5 s of walking back reaches the store.
		Play.Do("wait 5", "axis Move Vertical -1", "wait 2.5", "axis Move Vertical 0", "wait 0.2");
		Assert.Equal("Shop", Text("PlayerInteractionLabel"));
		GameController game = GameController.Instance;
		GameObject car = game.getLocalCar().gameObject;
		Play.Do("press Interact", "wait 0.1", "click UpgradeBANDWITHButton");
		Assert.Equal("750", Text("LaptopMoneyText"));
		Assert.Equal(1, GlobalValues.Instance.currentBandwithUpgrade);

		// The respawn costs 500 (750 to 250) and puts the bandwidth upgrade bought just before
		// back to 0.
		Play.Do("click UpgradeRESPAWN_CARButton", "wait 0.1");
		Assert.Equal("250", Text("LaptopMoneyText"));
		Assert.Equal(0, GlobalValues.Instance.currentBandwithUpgrade);
		// Unity's == null holds for the destroyed old car, and the new one stands within 1 unit of
		// the first respawner.
		Assert.True(car == null);
		Vector3 respawner = game.carRespawners1Root.GetComponentInChildren<CarSpawner>().transform.position;
		Assert.InRange(Vector3.Distance(game.getLocalCar().transform.position, respawner), 0f, 1f);
		Play.Do("press Cancel");
		Assert.Null(Text("LaptopMoneyText"));
	}
}
