/*
 * Drives a loaded game through Play's scripted input (axis values, button presses, waits) and
 * checks the car, the player and the screen text that result. Most tests load the Loading scene,
 * wait five seconds, walk to the driver door and press Interact to take the wheel; the helpers
 * here do that start and read labels back from Play.Screen. LocalPlayer and LocalCar are looked up
 * from GameController on every access, so they follow a reload or a destroyed car. Movement is
 * timed: each wait is seconds of play, and distances and headings come from how long an axis is
 * held.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class CarTests
{
	/// <summary>
	/// Finds the screen line "text &lt;name&gt;: &lt;value&gt;" and returns the value, or null when
	/// no such line is shown; Multiline makes ^ and $ match at each line, so the value is the rest
	/// of that one line. For "text PlayerInteractionLabel: Drive" it returns "Drive".
	/// </summary>
	internal static string Text(string name)
	{
		Match line = Regex.Match(Play.Screen(), "^text " + name + ": (.*)$", RegexOptions.Multiline);
		return line.Success ? line.Groups[1].Value : null;
	}

	/// <summary>
	/// Both are fetched anew on every access, so after a reload they give the new scene's objects,
	/// and after the car is destroyed LocalCar compares equal to null.
	/// </summary>
	internal static Player LocalPlayer { get { return GameController.Instance.getLocalPlayer(); } }
	internal static CarTornado LocalCar { get { return GameController.Instance.getLocalCar(); } }

	// From the free roaming start: turn right, walk to the car's driver door and look at it.
	internal static void WalkToTheDriverDoor()
	{
		Play.Do("axis Look Horizontal 1.5", "wait 1", "axis Look Horizontal 0", "axis Move Vertical 1", "wait 0.9", "axis Move Vertical 0", "wait 0.2");
	}

	/// <summary>
	/// Loads a fresh match, lets it settle for 5 s, walks to the driver door and presses Interact,
	/// leaving the player at the wheel of a stopped car; most driving tests build on this start.
	/// </summary>
	internal static void StartInTheDriverSeat()
	{
		Play.Begin("Loading");
		Play.Do("wait 5");
		WalkToTheDriverDoor();
		Play.Do("press Interact", "wait 1.5");
	}

	// A tornado that wanders near brings its rain and hail: the spawned ones keep the weather away.
	static void KeepTheTornadoesWeatherAway()
	{
		// Touches only the tornadoes already registered, so it is called after the scene has
		// loaded; a hail distance of 0 keeps their weather from reaching the car for the rest of
		// the test.
		foreach (Tornado tornado in GameController.Instance.getTornados())
			tornado.maxHailDistance = 0f;
	}

	static Color GearColor(string gear)
	{
		// Reads the colour of the gear letter in the UI object GearBoxD, GearBoxN or GearBoxR; the
		// tests compare it with the car's enabled and disabled icon colours to tell which gear is
		// lit.
		return GameObject.Find("GearBox" + gear).GetComponent<UnityEngine.UI.Text>().color;
	}

	[Fact]
	public void ThePlayerIsOfferedEachPartOfTheCarEntersAsDriverChangesSeatAndGetsOut()
	{
		Play.Begin("Loading");
		Play.Do("wait 5");
		// Walked round the car (along each side, across the front and the back), the player stands in one zone at a
		// time and is offered that one.
		CarPlayerTrigger[] triggers = LocalCar.GetComponentsInChildren<CarPlayerTrigger>();
		// The expected offer is worked out from collider bounds, separately from the player's own
		// state, so the assert below can check one against the other.
		Collider body = LocalPlayer.GetComponent<Collider>();
		// One bit per TriggerType value seen, at bit (int)type; the final check needs every value
		// from 0 to 10, NONE among them, to be offered somewhere on the walk.
		int offered = 0;
		// The four lines run 1.9 m out from each side and 3.6 m out from the front and back; each
		// is walked from -4.45 to 4.45 in 0.1 steps, about 90 places a line.
		foreach (Vector3 side in new[] { new Vector3(-1.9f, 0f, 0f), new Vector3(1.9f, 0f, 0f), new Vector3(0f, 0f, 3.6f), new Vector3(0f, 0f, -3.6f) })
		{
			for (float along = -4.45f; along <= 4.45f; along += 0.1f)
			{
				Vector3 place = side.x != 0f ? new Vector3(side.x, 0f, along) : new Vector3(along, 0f, side.z);
				// Dividing by localScale.x cancels the scale TransformPoint applies, so place is
				// in metres: with a scale of 2, x = 1.9 becomes 0.95 local and lands 1.9 m from
				// the car's origin.
				LocalPlayer.transform.position = LocalCar.transform.TransformPoint(place / LocalCar.transform.localScale.x);
				// The short wait lets a physics step run the triggers' enter and exit before the
				// player's offer is read.
				Play.Do("wait 0.05");
				CarPlayerTrigger[] inside = triggers.Where(t => t.GetComponent<Collider>().bounds.Intersects(body.bounds)).ToArray();
				// No two zones may overlap anywhere on the walk; the message names the place and
				// the zones found there.
				Assert.True(inside.Length <= 1, "at " + place + ": " + string.Join(", ", inside.Select(t => t.triggerType)));
				// The offer must match the one zone found, or be NONE where the player stands in
				// none.
				Assert.Equal(inside.Length == 1 ? inside[0].triggerType : CarPlayerTrigger.TriggerType.NONE, LocalPlayer.carInteractionType);
				offered |= 1 << (int)LocalPlayer.carInteractionType;
			}
		}
		// (1 << 11) - 1 is 2047, bits 0 to 10 set: exactly eleven values were offered, no more and
		// no fewer.
		Assert.Equal((1 << 11) - 1, offered);
		// Back at the origin, away from every zone, the offer must clear to NONE.
		LocalPlayer.transform.position = Vector3.zero;
		Play.Do("wait 0.1");
		Assert.Equal(CarPlayerTrigger.TriggerType.NONE, LocalPlayer.carInteractionType);

		WalkToTheDriverDoor();
		Assert.Equal("Drive", Text("PlayerInteractionLabel"));
		Play.Do("press Interact", "wait 1.5");
		// Taking the wheel makes the player the driver and enables the vehicle's input component;
		// changing seat below disables it again.
		Assert.True(LocalPlayer.isInsideCar && LocalPlayer.isCarDriver);
		Assert.True(LocalCar.GetComponent<EVP.VehicleInput>().enabled);

		// look at the passenger door
		Play.Do("axis Look Horizontal 2", "wait 0.97", "axis Look Horizontal 0", "axis Look Vertical -1", "wait 1.13", "axis Look Vertical 0", "wait 0.5");
		Assert.Equal("Change seat", Text("PlayerInteractionLabel"));
		Play.Do("press Interact", "wait 1.5");
		Assert.False(LocalPlayer.isCarDriver);
		Assert.False(LocalCar.GetComponent<EVP.VehicleInput>().enabled);

		// A similar turn from the passenger seat brings the door's Get out prompt into view.
		Play.Do("axis Look Horizontal 2", "wait 1", "axis Look Horizontal 0", "axis Look Vertical -1", "wait 1", "axis Look Vertical 0", "wait 0.5");
		Assert.Equal("Get out", Text("PlayerInteractionLabel"));
		Play.Do("press Interact", "wait 1.5");
		Assert.False(LocalPlayer.isInsideCar);
		// Getting out unparents the player from the car and sets them down between x 6.5 and 10.
		Assert.Null(LocalPlayer.transform.parent);
		Assert.InRange(LocalPlayer.transform.position.x, 6.5f, 10f);
	}

	[Fact]
	public void TheEngineStartsFromTheThrottleTheCarDrivesSteersBrakesReversesAndTheEngineStops()
	{
		StartInTheDriverSeat();
		// Holding the throttle starts the engine: not yet after 0.3 s, but within 2.3 s; the car
		// then passes speed 8 and z 15 within the next 3 s.
		Play.Do("axis Vertical 1", "wait 0.3");
		Assert.False(LocalCar.isEngineStarted);
		Play.Do("wait 2");
		Assert.True(LocalCar.isEngineStarted);
		Play.Do("wait 3");
		Assert.True(LocalCar.getSpeed() > 8f);
		Assert.True(LocalCar.transform.position.z > 15f);
		// D lit and N unlit: the gearbox selected drive once the throttle started the car.
		Assert.Equal(LocalCar.enabledIconColor, GearColor("D"));
		Assert.Equal(LocalCar.disabledIconColor, GearColor("N"));

		// A second of full right steer must bring the heading to between 10 and 180 degrees;
		// Unity's yaw grows clockwise seen from above, so that is a right turn.
		Play.Do("axis Horizontal 1", "wait 1", "axis Horizontal 0");
		Assert.InRange(LocalCar.transform.eulerAngles.y, 10f, 180f);

		// Holding -1 first brakes and then reverses; after 8 s the speed is negative and R is lit.
		Play.Do("axis Vertical -1", "wait 8");
		Assert.True(LocalCar.getSpeed() < -1f);
		Assert.Equal(LocalCar.enabledIconColor, GearColor("R"));

		// With ShowCarCommands held, QuickChat1 stops the engine; with the pedals released the car
		// comes to rest in neutral.
		Play.Do("axis Vertical 0", "hold ShowCarCommands", "press QuickChat1", "release ShowCarCommands", "wait 2");
		Assert.False(LocalCar.isEngineStarted);
		Assert.InRange(LocalCar.getSpeed(), -0.1f, 0.1f);
		Assert.Equal(LocalCar.enabledIconColor, GearColor("N"));
	}

	[Fact]
	public void ACarWreckedWhileItsEngineStartsStaysOffAndWontStart()
	{
		StartInTheDriverSeat();
		// 0.8 s of throttle begins the engine start; the two hits, 600 and 500, are each below the
		// single 1001 hit that smashes the car in another test, so here it is wrecked but not
		// destroyed.
		Play.Do("axis Vertical 1", "wait 0.8", "axis Vertical 0");
		LocalCar.damage(600f);
		LocalCar.damage(500f);
		Play.Do("wait 3");
		Assert.True(LocalCar.isWrecked());
		Assert.False(LocalCar.isEngineStarted);
		// Three more seconds of throttle, longer than the start took in the driving test, still
		// leave the engine off.
		Play.Do("axis Vertical 1", "wait 3", "axis Vertical 0");
		Assert.False(LocalCar.isEngineStarted);
	}

	[Fact]
	public void LightsSirenOnPoliceCarsLockTurnSignalsAndHazards()
	{
		Play.Begin("Main Menu");
		// XP for level 15 unlocks the police pickup, so the stored car type is kept rather than
		// falling back as a locked one does in CustomizeTests; the prefs are written in the menu
		// and the match is then begun with true.
		PlayerPrefs.SetInt(PlayerPrefsManager.PLAYER_XP, OnlineLevel.getXPNeededForLevel(15));
		PlayerPrefs.SetInt(PlayerPrefsManager.CAR_TYPE, (int)CarTornado.VehicleType.PICKUP_POLICE_RED_BLUE);
		Play.Begin("Loading", true);
		Play.Do("wait 5");
		WalkToTheDriverDoor();
		Play.Do("press Interact", "wait 1.5");
		// The headlight state is read first and only its change is checked, so the test doesn't
		// depend on how the lights start.
		bool lights = LocalCar.frontLight.activeSelf;
		Play.Do("press ToggleCarLight", "press ToggleSirenLight", "wait 0.1");
		Assert.NotEqual(lights, LocalCar.frontLight.activeSelf);
		Assert.True(LocalCar.sirenLight.activeSelf);

		// With ShowCarCommands held, QuickChat3 locks the car and the lock icon takes the enabled
		// colour.
		Play.Do("hold ShowCarCommands", "press QuickChat3", "release ShowCarCommands");
		Assert.True(LocalCar.onlineLock);
		Assert.Equal(LocalCar.enabledIconColor, LocalCar.lockIcon.color);

		// After 0.25 s the left icon is away from the disabled colour while the right stays off.
		Play.Do("press CarLeftTurnSignal", "wait 0.25");
		Assert.NotEqual(LocalCar.disabledIconColor, LocalCar.leftTurnIcon.color);
		Assert.Equal(LocalCar.disabledIconColor, LocalCar.rightTurnIcon.color);
		// Pressing right while left is held turns on both signals, which blink in step and so show
		// the same colour.
		Play.Do("hold CarLeftTurnSignal", "press CarRightTurnSignal", "release CarLeftTurnSignal", "wait 0.25");
		Assert.NotEqual(LocalCar.disabledIconColor, LocalCar.rightTurnIcon.color);
		Assert.Equal(LocalCar.leftTurnIcon.color, LocalCar.rightTurnIcon.color);
		// Two more presses of left end with both icons back at the disabled colour.
		Play.Do("press CarLeftTurnSignal", "press CarLeftTurnSignal", "wait 0.25");
		Assert.Equal(LocalCar.disabledIconColor, LocalCar.leftTurnIcon.color);
		Assert.Equal(LocalCar.disabledIconColor, LocalCar.rightTurnIcon.color);
	}

	[Fact]
	public void TheSirenStaysOffOnAPlainPickup()
	{
		StartInTheDriverSeat();
		// The car StartInTheDriverSeat gives is a plain pickup, whose siren must ignore the
		// toggle.
		Play.Do("press ToggleSirenLight", "wait 0.1");
		Assert.False(LocalCar.sirenLight.activeSelf);
	}

	[Fact]
	public void WithTheRadioDisabledTheTurnSignalsStillWork()
	{
		StartInTheDriverSeat();
		// The radio setting is turned off after the car is taken, and the left signal must still
		// light on its own.
		GlobalValues.Instance.carFMRadio = false;
		Play.Do("press CarLeftTurnSignal", "wait 0.25");
		Assert.NotEqual(LocalCar.disabledIconColor, LocalCar.leftTurnIcon.color);
		Assert.Equal(LocalCar.disabledIconColor, LocalCar.rightTurnIcon.color);
	}

	[Fact]
	public void DrivingOnEarthDustsEveryWheelAlike()
	{
		StartInTheDriverSeat();
		Play.Do("axis Vertical 1", "wait 8");
		// Wheel 0's dust amount is the reference: it must be above zero after 8 s on earth, and
		// every wheel's shared material must hold exactly the same value.
		float dust = LocalCar.truckController.Wheels[0].GetComponent<Renderer>().sharedMaterial.GetFloat("_DustAmount");
		Assert.True(dust > 0f);
		foreach (GameObject wheel in LocalCar.truckController.Wheels)
			Assert.Equal(dust, wheel.GetComponent<Renderer>().sharedMaterial.GetFloat("_DustAmount"));
	}

	[Fact]
	public void AHeadWindNearATornadoGivesNoSideGust()
	{
		StartInTheDriverSeat();
		// The car drives along z, into a wind blowing along -z, with an EF5 tornado 150 m to the side.
		GameController.Instance.windDirection = GameController.Instance.targetWindDirection = Vector2.down;
		// The GameObject is deactivated before the Tornado component is added, so Unity holds back
		// the component's Awake until activation; its state, category and position are set first.
		GameObject tornadoObject = new GameObject("Tornado");
		tornadoObject.SetActive(false);
		Tornado tornado = tornadoObject.AddComponent<Tornado>();
		tornado.state = Tornado.TornadoState.ENABLED;
		tornado.category = Tornado.TornadoCategory.EF5;
		tornado.transform.position = LocalCar.transform.position + new Vector3(150f, 0f, 0f);
		GameController.Instance.addTornado(tornado);
		// gust keeps the largest absolute side force among 80 samples taken every 0.1 s, 8 s of
		// driving after 4 s of acceleration.
		float gust = 0f;
		Play.Do("axis Vertical 1", "wait 4");
		for (int i = 0; i < 80; i++)
		{
			Play.Do("wait 0.1");
			gust = Mathf.Max(gust, Mathf.Abs(LocalCar.gustsOfWindForce));
		}
		Assert.True(LocalCar.getSpeed() > 10f);
		// Even the strongest sample must stay within 0.05 while the car holds over speed 10.
		Assert.InRange(gust, 0f, 0.05f);
	}

	// From the driver seat of a stopped car: get out by the driver door, step back to the fuel cap and look at it.
	internal static void GetOutAndGoToTheFuelCap()
	{
		// Turning left and down brings the driver door's Get out prompt into view; the assert
		// stops the walk early if the turn misses.
		Play.Do("axis Look Horizontal -2", "wait 1", "axis Look Horizontal 0", "axis Look Vertical -1", "wait 1", "axis Look Vertical 0", "wait 0.5");
		Assert.Equal("Get out", Text("PlayerInteractionLabel"));
		Play.Do("press Interact", "wait 1.5");
		// Outside, the player turns round, takes 0.3 s of steps and turns to face the cap; the
		// fuel zone must then be the one offered.
		Play.Do("axis Look Horizontal 3", "wait 1", "axis Look Horizontal 0", "axis Move Vertical 1", "wait 0.3", "axis Move Vertical 0",
			"axis Look Horizontal -1.5", "wait 1", "axis Look Horizontal 0", "wait 0.3");
		Assert.Equal(CarPlayerTrigger.TriggerType.CAR_FUEL, LocalPlayer.carInteractionType);
	}

	[Fact]
	public void FuelBurnsWhileDrivingAndAnEmptyTankStopsTheCar()
	{
		StartInTheDriverSeat();
		// After 6 s to reach speed, 4 s at full throttle must burn between 1.5 and 2.5 fuel, about
		// half a unit a second, with no thought shown yet.
		Play.Do("axis Vertical 1", "wait 6");
		float fuel = LocalCar.fuel;
		Play.Do("wait 4");
		Assert.InRange(fuel - LocalCar.fuel, 1.5f, 2.5f);
		Assert.Null(Text("PlayerThoughtLabel"));

		// Set to 1, the tank empties within 3 s, the low-fuel thought shows and the car loses
		// speed over the next second.
		LocalCar.fuel = 1f;
		Play.Do("wait 3");
		Assert.Equal(0f, LocalCar.fuel);
		Assert.Equal("We are running low on fuel.", Text("PlayerThoughtLabel"));
		float speed = LocalCar.getSpeed();
		Play.Do("wait 1");
		Assert.True(LocalCar.getSpeed() < speed);
		// With no fuel neither reverse nor throttle moves the car: after 7 s of both, its speed is
		// within 0.1 of zero.
		Play.Do("axis Vertical -1", "wait 5", "axis Vertical 1", "wait 2");
		Assert.InRange(LocalCar.getSpeed(), -0.1f, 0.1f);
	}

	[Fact]
	public void TheCarIsRefuelledForMoneyAtTheGasStation()
	{
		StartInTheDriverSeat();
		// 340 m down the road, braking into the forecourt
		Play.Do("axis Vertical 1", "wait 17", "axis Vertical -1", "wait 3.4", "axis Vertical 0", "wait 1");
		// The brake timing must leave the car inside the fuel zone, with 5 to 10 fuel burnt on the
		// way.
		Assert.True(LocalCar.insideFuelZone);
		Assert.InRange(LocalCar.fuel, 90f, 95f);
		GetOutAndGoToTheFuelCap();
		Assert.False(LocalCar.isEngineStarted);
		Assert.Equal("Refuel", Text("PlayerInteractionLabel"));
		// The label reads 3/G and the charge below matches it: 3 money for every whole 5 fuel
		// added.
		Assert.Equal("3/G", Text("MoneyCostLabel"));
		float fuel = LocalCar.fuel;
		Play.Do("press Interact", "wait 0.3");
		Assert.Equal("Refuelling...", Text("PlayerActionProgressLabel"));
		Play.Do("wait 2");
		Assert.Equal(100f, LocalCar.fuel);
		// Money starts at 1000; with 92 fuel left, (100 - 92) / 5 = 1.6 truncates to 1, the charge
		// is 3 and 997 remains.
		Assert.Equal(1000 - 3 * (int)((100f - fuel) / 5f), GlobalValues.Instance.currentMoney.GetValue());
	}

	[Fact]
	public void AGasCanGivesAtMostAQuarterTankAndIsUsedUp()
	{
		StartInTheDriverSeat();
		// One gas can is added and the tank set to 40, so the quarter tank of 25 fits without
		// reaching the full 100.
		LocalCar.changePortableGas(1);
		LocalCar.fuel = 40f;
		Assert.True(LocalCar.portableGasPositions[0].gameObject.activeSelf);
		GetOutAndGoToTheFuelCap();
		Assert.Equal("Use the gas can", Text("PlayerInteractionLabel"));
		Assert.Null(Text("MoneyCostLabel"));
		// 4 s of using the can adds exactly 25 (40 to 65), uses up the one can, hides its mount
		// and costs no money.
		Play.Do("press Interact", "wait 4");
		Assert.Equal(65f, LocalCar.fuel);
		Assert.Equal(0, LocalCar.portableGasCount);
		Assert.False(LocalCar.portableGasPositions[0].gameObject.activeSelf);
		Assert.Equal(1000f, GlobalValues.Instance.currentMoney.GetValue());
	}

	[Fact]
	public void ACrashIntoTheWorkshopDamagesTheCarWhichIsRepairedInTheYardAtTheHoodForMoney()
	{
		StartInTheDriverSeat();
		// no spawned tornado's hail comes to dent the mended car
		foreach (Tornado tornado in GameController.Instance.getTornados())
			tornado.startTime = 1000f;
		// 25 s of throttle from the start runs the car into the workshop, bringing health down to
		// between 550 and 700.
		Play.Do("axis Vertical 1", "wait 25");
		Assert.InRange(LocalCar.health, 550f, 700f);
		// back into the workshop's yard, then get out and go round to the hood
		Play.Do("axis Vertical -1", "wait 5", "axis Vertical 1", "wait 1.2", "axis Vertical 0", "wait 2");
		Assert.True(LocalCar.insideRepairZone);
		// The same turn to the driver door as the other get-out moves, then 0.8 s forward and a
		// turn to face the hood.
		Play.Do("axis Look Horizontal -2", "wait 1", "axis Look Horizontal 0", "axis Look Vertical -1", "wait 1", "axis Look Vertical 0", "wait 0.5",
			"press Interact", "wait 1.5", "axis Move Vertical 1", "wait 0.8", "axis Move Vertical 0", "axis Look Horizontal 2", "wait 1", "axis Look Horizontal 0", "wait 0.3");
		Assert.False(LocalCar.isEngineStarted);
		Assert.Equal("Repair the car", Text("PlayerInteractionLabel"));
		// The cost is a quarter of the missing health, truncated: 390 missing health gives 97.5,
		// so 97.
		int cost = LocalCar.getDamagesMoneyCost();
		Assert.Equal((int)((LocalCar.maxHealth - LocalCar.health) / 4f), cost);
		Assert.Equal(cost.ToString(), Text("MoneyCostLabel"));
		// The money is taken within the first 2 s, while the repair label shows; full health comes
		// only 4 s later.
		Play.Do("press Interact", "wait 2");
		Assert.Equal("Repairing the car...", Text("PlayerActionProgressLabel"));
		Assert.Equal(1000 - cost, GlobalValues.Instance.currentMoney.GetValue());
		Play.Do("wait 4");
		Assert.Equal(LocalCar.maxHealth, LocalCar.health);
		// A car at full health offers no repair, so the interaction label is gone.
		Assert.Null(Text("PlayerInteractionLabel"));
	}

	[Fact]
	public void OnlyAHitOver600BreaksTheWindowsAndTheRepairMendsThemAll()
	{
		StartInTheDriverSeat();
		// Tornado weather is kept away so only the two hits below damage the car.
		KeepTheTornadoesWeatherAway();
		// A hit of exactly 600 leaves the windows whole; 601 breaks them, and after 0.1 s every
		// car destructible is hidden and the car, hit for 1201 in all, is wrecked.
		LocalCar.damage(600f);
		Assert.False(LocalCar.windowsAreBroken);
		LocalCar.damage(601f);
		Play.Do("wait 0.1");
		Assert.True(LocalCar.windowsAreBroken);
		Assert.All(LocalCar.carDestructibles, d => Assert.False(d.gameObject.activeSelf));
		Assert.True(LocalCar.isWrecked());

		// The repair zone is set directly instead of driving there; 6 s after repairCar the
		// windows, body and windshield pieces are all back and health is full.
		LocalCar.setInsideRepairZone();
		LocalCar.repairCar();
		Play.Do("wait 6");
		Assert.False(LocalCar.windowsAreBroken);
		Assert.All(LocalCar.carDestructibles.Concat(LocalCar.windshieldDestructibles), d => Assert.True(d.gameObject.activeSelf));
		Assert.Equal(LocalCar.maxHealth, LocalCar.health);
	}

	[Fact]
	public void AHitOver1000SmashesTheCarAndItsDriverIsThrownOutAndDies()
	{
		StartInTheDriverSeat();
		// One hit of 1001 destroys the car within 0.5 s; LocalCar then compares equal to null, as
		// Unity does for a destroyed object, and the driver is out and dead.
		LocalCar.damage(1001f);
		Play.Do("wait 0.5");
		Assert.True(LocalCar == null);
		Assert.False(LocalPlayer.isInsideCar);
		Assert.True(LocalPlayer.GetComponent<vp_FPPlayerEventHandler>().Dead.Active);
	}

	[Fact]
	public void BrakingHardInATurnWearsATyreFlatWhichIsChangedWithTheSpare()
	{
		StartInTheDriverSeat();
		// After 10 s of throttle, steering right while braking hard for 1 s must flatten only tyre
		// 0, and that wheel loses its steering.
		Play.Do("axis Vertical 1", "wait 10", "axis Horizontal 1", "axis Vertical -1", "wait 1", "axis Horizontal 0", "axis Vertical 0");
		Assert.True(LocalCar.hasFlatTires);
		Assert.True(LocalCar.flatTires[0]);
		Assert.False(LocalCar.flatTires[1] || LocalCar.flatTires[2] || LocalCar.flatTires[3]);
		Assert.False(LocalCar.GetComponent<EVP.VehicleController>().wheels[0].steer);

		// stop with the handbrake, get out and go to the front left wheel
		Play.Do("axis Jump 1", "wait 4", "axis Jump 0", "wait 0.5",
			"axis Look Horizontal -2", "wait 1", "axis Look Horizontal 0", "axis Look Vertical -1", "wait 1", "axis Look Vertical 0", "wait 0.5", "press Interact", "wait 1.5",
			"axis Move Vertical 1", "wait 0.4", "axis Move Vertical 0", "axis Look Horizontal 1.5", "wait 1", "axis Look Horizontal 0", "axis Look Vertical -0.5", "wait 0.5", "axis Look Vertical 0");
		// After the -1 change of spares, facing the flat wheel shows No spare tire instead of the
		// change prompt.
		LocalCar.changeReplacementTire(-1);
		Play.Do("wait 0.3");
		Assert.Equal("No spare tire", Text("PlayerActionProgressLabel"));

		// Adding one spare shows it on its mount and turns the prompt into Change the flat tire.
		LocalCar.changeReplacementTire(1);
		Assert.True(LocalCar.replacementTirePositions[0].gameObject.activeSelf);
		Play.Do("wait 0.1");
		Assert.Equal("Change the flat tire", Text("PlayerInteractionLabel"));
		// The change takes over 5 s: the tyre is still flat then and mended by 11 s, the front
		// wheel steers again and the spare is used up.
		Play.Do("press Interact", "wait 5");
		Assert.Equal("Changing the tire...", Text("PlayerActionProgressLabel"));
		Assert.True(LocalCar.hasFlatTires);
		Play.Do("wait 6");
		Assert.False(LocalCar.hasFlatTires);
		Assert.True(LocalCar.GetComponent<EVP.VehicleController>().wheels[0].steer);
		Assert.Equal(0, LocalCar.replacementTireCount);
		Assert.False(LocalCar.replacementTirePositions[0].gameObject.activeSelf);
	}

	[Fact]
	public void InHeavyRainTheCarStuckInTheMudIsPushedFreeFromBehind()
	{
		Play.Begin("Loading");
		GlobalValues.Instance.weather = GlobalValues.Weather.HEAVY_RAIN;
		Play.Do("wait 5");
		WalkToTheDriverDoor();
		Play.Do("press Interact", "wait 1.5", "axis Vertical 1", "wait 2", "axis Vertical 0", "wait 2");
		// The engine must be running before the mud tries, since the loop below only taps the
		// throttle.
		Assert.True(LocalCar.isEngineStarted);
		// on the terrain's earth, a gear engaged after 5 s in neutral sticks the car one time in four
		for (int i = 0; i < 30 && !LocalCar.isStuckInMud(); i++)
			Play.Do("wait 5.2", "axis Vertical 1", "wait 0.1", "axis Vertical 0", "wait 0.5");
		// The loop stops at the first stick; at one chance in four, all 30 tries failing has odds
		// of 0.75^30, about 0.0002.
		Assert.True(LocalCar.isStuckInMud());
		Play.Do("wait 1");
		Assert.Equal("The car is stuck in the mud! I need to push it.", Text("PlayerThoughtLabel"));
		// Once stuck, 2 s of throttle may move the car less than 0.1 m.
		Vector3 stuck = LocalCar.transform.position;
		Play.Do("axis Vertical 1", "wait 2", "axis Vertical 0");
		Assert.True(Vector3.Distance(stuck, LocalCar.transform.position) < 0.1f);

		// get out, go behind the car and push it
		Play.Do("axis Look Horizontal -2", "wait 1", "axis Look Horizontal 0", "axis Look Vertical -1", "wait 1", "axis Look Vertical 0", "wait 0.5", "press Interact", "wait 1.5",
			"axis Look Horizontal 3", "wait 1", "axis Look Horizontal 0", "axis Move Vertical 1", "wait 1", "axis Move Vertical 0", "axis Look Horizontal -1.9", "wait 1", "axis Look Horizontal 0", "wait 0.2");
		Assert.Equal("Push the car", Text("PlayerInteractionLabel"));
		// Pushing is still under way at 4 s; by 9 s the car is free, the relief thought shows and
		// the car sits over 0.2 m further along z.
		Play.Do("press Interact", "wait 4");
		Assert.Equal("Pushing the car...", Text("PlayerActionProgressLabel"));
		Play.Do("wait 5");
		Assert.False(LocalCar.isStuckInMud());
		Assert.Equal("Finally, the car is free!", Text("PlayerThoughtLabel"));
		Assert.True(LocalCar.transform.position.z > stuck.z + 0.2f);
	}

	[Fact]
	public void InClearWeatherTheCarNeverSticksInTheMud()
	{
		Play.Begin("Loading");
		GlobalValues.Instance.weather = GlobalValues.Weather.CLEAR;
		Play.Do("wait 5");
		// Tornado weather is kept away so the clear weather holds for the whole test.
		KeepTheTornadoesWeatherAway();
		WalkToTheDriverDoor();
		Play.Do("press Interact", "wait 1.5", "axis Vertical 1", "wait 2", "axis Vertical 0", "wait 2");
		// Eight of the same tries as in heavy rain; with a one-in-four chance of sticking, all
		// eight would miss with odds of 0.75^8, about 0.1.
		for (int i = 0; i < 8; i++)
			Play.Do("wait 5.2", "axis Vertical 1", "wait 0.1", "axis Vertical 0", "wait 0.5");
		Assert.False(LocalCar.isStuckInMud());
	}

	static int PodsInTheTrunk()
	{
		// Counts the trunk mounts holding a TornadoPod child, so the pods shown can be checked
		// against the count the car keeps.
		return LocalCar.tornadoPodsPositions.Count(mount => mount.GetComponentInChildren<TornadoPod>() != null);
	}

	[Fact]
	public void APodIsTakenFromTheOpenTrunkAndPutBackAndTheTrunkShowsWhatItHolds()
	{
		Play.Begin("Loading");
		Play.Do("wait 5");
		// The match starts with pods in the trunk, each shown on a mount.
		int pods = LocalCar.tornadoPodsCount;
		Assert.True(pods > 0);
		Assert.Equal(pods, PodsInTheTrunk());
		// round the back of the car to the right side of the truck bed
		Play.Do("axis Look Horizontal 3", "wait 1", "axis Look Horizontal 0", "axis Move Vertical 1", "wait 1", "axis Move Vertical 0",
			"axis Look Horizontal -1.5", "wait 1", "axis Look Horizontal 0", "axis Move Vertical 1", "wait 2", "axis Move Vertical 0",
			"axis Look Horizontal -1.5", "wait 1", "axis Look Horizontal 0", "axis Move Vertical 1", "wait 0.75", "axis Move Vertical 0",
			"axis Look Horizontal -1.87", "wait 1", "axis Look Horizontal 0", "wait 0.2");
		Assert.Equal("Open/close the trunk", Text("PlayerInteractionLabel"));
		Play.Do("press Interact", "wait 0.5");
		Assert.True(LocalCar.isTrunkOpen());
		Assert.Equal("Take a probe", Text("PlayerInteractionLabel"));
		// Taking a probe needs 2.5 s; the player then carries it, and the count and the shown pods
		// both drop by one.
		Play.Do("press Interact", "wait 2.5");
		Assert.True(LocalPlayer.isTransportingPod());
		Assert.Equal(pods - 1, LocalCar.tornadoPodsCount);
		Assert.Equal(pods - 1, PodsInTheTrunk());
		Assert.Equal("Put the probe in the car", Text("PlayerInteractionLabel"));
		// Putting it back restores the shown pods to the starting number.
		Play.Do("press Interact", "wait 2.5");
		Assert.False(LocalPlayer.isTransportingPod());
		Assert.Equal(pods, PodsInTheTrunk());

		// more than one pod at once leaves no pod behind; gas cans and spare tyres show as many as there are mounts for
		LocalCar.changePod(-2);
		// Removing two at once must hide two pods.
		Play.Do("wait 0.1");
		Assert.Equal(pods - 2, PodsInTheTrunk());
		// Adding 5 cans stops at one per mount: the count equals the number of mounts and every
		// mount shows a can.
		LocalCar.changePortableGas(5);
		Assert.Equal(LocalCar.portableGasPositions.Length, LocalCar.portableGasCount);
		Assert.All(LocalCar.portableGasPositions, mount => Assert.True(mount.gameObject.activeSelf));
		// One can fewer leaves a single can shown, and the gas upgrade level reads 1.
		LocalCar.changePortableGas(-1);
		Assert.Equal(1, LocalCar.portableGasPositions.Count(mount => mount.gameObject.activeSelf));
		Assert.Equal(1, GlobalValues.Instance.currentPortableGasUpgrade);
	}

	[Fact]
	public void TheStoreZoneOffersItsShopWhenMoneyIsOn()
	{
		Play.Begin("Loading");
		// From the start, turning round and walking 2.5 s reaches the store zone.
		Play.Do("wait 5", "axis Look Horizontal 3", "wait 1", "axis Look Horizontal 0", "axis Move Vertical 1", "wait 2.5", "axis Move Vertical 0", "wait 0.2");
		Assert.Equal("Shop", Text("PlayerInteractionLabel"));
		Play.Do("press Interact");
		Assert.True(GameController.Instance.generalStoreUIObject.activeSelf);
		// The Shop prompt opens the general store UI on shop index 1; offline, no CarForbiddenZone
		// exists.
		Assert.Equal(1, GameController.Instance.generalStoreUIObject.GetComponent<LaptopUIMenu>().shopIndex);
		Assert.True(Object.FindObjectOfType<CarForbiddenZone>() == null);

		// A second load with useMoney set false right after Begin, before the 5 s wait; the same
		// walk then shows no prompt and no StoreZone exists.
		Play.Begin("Loading");
		GlobalValues.Instance.useMoney = false;
		Play.Do("wait 5", "axis Look Horizontal 3", "wait 1", "axis Look Horizontal 0", "axis Move Vertical 1", "wait 2.5", "axis Move Vertical 0", "wait 0.2");
		Assert.Null(Text("PlayerInteractionLabel"));
		Assert.True(Object.FindObjectOfType<StoreZone>() == null);
	}

	[Fact]
	public void OnlineACarStoppedInTheForbiddenFieldIsTowedOnceForMoney()
	{
		Play.Begin("Main Menu");
		// Steam is marked initialized before the menu clicks; the first NetworkButton click is
		// expected to bring up an error dialog, dismissed before the second click.
		SteamManager.Initialized = true;
		Play.Do("press Cancel", "click NetworkButton", "click ErrorDialogButton", "wait 0.5", "click NetworkButton", "click OnlineFreeRoamingButton", "click CreatePrivateGameButton", "wait 0.1",
			"type RoomNameInputField storm", "type RoomPasswordInputField secret", "click ConnectButton", "wait 8", "click TutorialButton", "wait 0.5");
		Assert.Equal(GlobalValues.GameType.ONLINE_FREE_ROAMING, GlobalValues.Instance.gameType);
		WalkToTheDriverDoor();
		// 4.5 s of reverse from the driver seat heads toward the forbidden field without yet
		// entering it.
		Play.Do("press Interact", "wait 1.5", "axis Vertical -1", "wait 4.5");
		Assert.True(LocalCar.getSpeed() < -5f);
		Assert.False(LocalPlayer.isCarInForbiddenZone);
		// A second of throttle then stops the car inside the field, where the tow warning appears.
		Play.Do("axis Vertical 1", "wait 1", "axis Vertical 0", "wait 1");
		Assert.True(LocalPlayer.isCarInForbiddenZone);
		Assert.Equal("Out of bounds: the car will be towed", Text("PlayerActionProgressLabel"));
		// After 31 s the tow charges 500 once and clears the flag; 2 s more must not charge again.
		float money = GlobalValues.Instance.currentMoney.GetValue();
		Play.Do("wait 31");
		Assert.Equal(money - 500, GlobalValues.Instance.currentMoney.GetValue());
		Assert.False(LocalPlayer.isCarInForbiddenZone);
		Play.Do("wait 2");
		Assert.Equal(money - 500, GlobalValues.Instance.currentMoney.GetValue());
	}
}
