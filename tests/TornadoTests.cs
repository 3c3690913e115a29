/*
 * Checks the storm side of free roaming by running the Loading scene through Play. It covers a
 * spawned tornado's rolled settings, touchdown, drift, category change and replacement;
 * walkie-talkie calls and map warnings; discovery, also per team in versus; farm destruction, a
 * lifted player and probe scoring; and lightning, thunder delay, radar images, hail, clouds,
 * street lights and the fake tornado's end. StartFreeRoamingWithATornado holds back every tornado
 * but one, which forms quickly. The Put helpers move that tornado relative to the player's camera
 * or by its strong force zone, and WaitFor lets time run in one-second steps until a condition
 * holds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TornadoTests
{
	static string Text(string name)
	{
		// Returns the rest of the first screen line starting with "text name: ", or null, like
		// PhotoTests.Text but by prefix instead of a regex.
		string start = "text " + name + ": ";
		foreach (string line in Play.Screen().Split('\n'))
			if (line.StartsWith(start))
				return line.Substring(start.Length);
		return null;
	}

	/// <summary>Lets the game run a second at a time until the check passes (or the time is up).</summary>
	internal static bool WaitFor(float seconds, System.Func<bool> check)
	{
		// The loop counts whole seconds, so a fractional limit rounds up: WaitFor(10, ...) checks
		// up to eleven times across ten one-second waits, the last check coming after the final
		// wait.
		for (int i = 0; i < seconds; i++)
		{
			if (check())
				return true;
			Play.Do("wait 1");
		}
		return check();
	}

	/// <summary>Free roaming with the spawner's tornadoes; the first one is made to start at once and to come down fast.</summary>
	static Tornado StartFreeRoamingWithATornado()
	{
		Play.Begin("Loading");
		Play.Do("wait 5");
		// The first real tornado is taken, since the level also holds fake and surround ones.
		Tornado tornado = GameController.Instance.getTornados().First(t => t.tornadoType == Tornado.TornadoType.REAL);
		// Every tornado, the chosen one included, is held back first, so the chosen one's start
		// time must be set after the loop.
		foreach (Tornado other in GameController.Instance.getTornados())
			other.startTime = 1000f;
		tornado.startTime = 1f;
		tornado.columnFormationSpeed = 60f;
		return tornado;
	}

	[Fact]
	public void ASpawnedTornadoFormsTouchesDownMovesChangesCategoryFinishesAndIsReplaced()
	{
		Tornado tornado = StartFreeRoamingWithATornado();
		TornadoSpawner spawner = Object.FindObjectsOfType<TornadoSpawner>().Single(s => s.tornadoType == Tornado.TornadoType.REAL);
		// A spawner owns its tornadoes through spawnerId, its own instance ID, and keeps
		// tornadoCount of them.
		Assert.Equal(spawner.tornadoCount, GameController.Instance.getTornados().Count(t => t.spawnerId == spawner.GetInstanceID()));
		Assert.Equal(Tornado.TornadoType.REAL, tornado.tornadoType);
		Assert.InRange(tornado.durationTime, tornado.minDurationTime, tornado.maxDurationTime);
		Assert.InRange(tornado.rainAmount, 0.3f, 1f);
		int rolled = (int)tornado.category;
		// The rolled category, as an int, picks bounds from the two six-entry arrays: a category
		// worth 3 needs a thunderstorm amount from 0.1 to 0.8.
		Assert.InRange(tornado.thunderstormAmount, new[] { 0f, 0f, 0.1f, 0.1f, 0.15f, 0.2f }[rolled], new[] { 0.6f, 0.65f, 0.7f, 0.8f, 0.9f, 1f }[rolled]);
		// Hail only comes with the full rain amount.
		Assert.True(!tornado.emitHail || tornado.rainAmount == 1f);
		Assert.Equal(Tornado.TornadoState.GROWING, tornado.state);
		Vector3 start = tornado.transform.position;

		// The radio in the car announces it, with the side it formed on. The tornado's random warning threshold may fall
		// just before its touchdown, which is told right after, so the radio is heard every frame.
		for (int i = 0; i < 1200 && Text("WalkieTalkieLabel") == null; i++)
			Play.Do("wait 0.02");
		Vector3 away = tornado.transform.position - GameController.Instance.getLocalPlayer().transform.position;
		// The larger of the x and z offsets names the side: an offset of (300, 0, -100) is mostly
		// x and positive, so east; a mostly positive z would be north.
		string side = Mathf.Abs(away.x) > Mathf.Abs(away.z) ? (away.x > 0f ? "east" : "west") : (away.z > 0f ? "north" : "south");
		Assert.Equal("A tornado has formed to the " + side + "!", Text("WalkieTalkieLabel"));
		Assert.True(WaitFor(10, () => tornado.isTouchingGround()));
		Assert.Equal(Tornado.TornadoState.ENABLED, tornado.state);
		Assert.True(tornado.physicsRoot.activeSelf);

		Tornado.TornadoCategory category = tornado.category;
		int step = category == Tornado.TornadoCategory.EF5 ? -1 : 1;
		// Steps down from EF5 and up from any other category, so the new one stays in range.
		tornado.changeCategoryRPC(step);
		Play.Do("wait 11");
		Assert.Equal((int)category + step, (int)tornado.category);
		// After eleven seconds the change has been applied, and the object's name carries the new
		// category.
		Assert.Equal("Tornado(Clone)_" + tornado.category, tornado.name);
		Vector3 moved = tornado.transform.position - start;
		Vector2 wind = GameController.Instance.windDirection;
		// A positive dot product of the ground-plane move with the wind, whose y pairs with world
		// z, means the tornado drifted downwind.
		Assert.True(moved.x * wind.x + moved.z * wind.y > 0f);

		// With durationTime two seconds past its timer it ends within five seconds; with
		// deleteTime 3 its object is then destroyed, which Unity's == null detects.
		tornado.durationTime = tornado.timer + 2f;
		tornado.deleteTime = 3f;
		Assert.True(WaitFor(5, () => tornado.state == Tornado.TornadoState.DISABLED));
		Assert.False(tornado.physicsRoot.activeSelf);
		Assert.True(WaitFor(5, () => tornado == null));
		Play.Do("wait 1");
		// A second later the spawner is back to its full count, so the ended tornado has been
		// replaced.
		Assert.Equal(spawner.tornadoCount, GameController.Instance.getTornados().Count(t => t.spawnerId == spawner.GetInstanceID()));
	}

	[Fact]
	public void AFarTornadoTellsTheWalkieTalkieWhereItTouchedDownAndShowsItsWarningsOnTheMap()
	{
		Tornado tornado = StartFreeRoamingWithATornado();
		// Held back while it is moved 900 along +x from the player, so it forms there.
		tornado.startTime = 1000f;
		tornado.thunderstormAmount = 1f;
		tornado.transform.position = GameController.Instance.getLocalPlayer().transform.position + new Vector3(900f, 0f, 0f);
		Play.Do("wait 0.1");
		// Its map polygon already hangs under the warnings parent but stays hidden until
		// touchdown.
		Assert.Same(GameController.Instance.tornadoWarningsParent, tornado.tornadoMapPolygon.transform.parent);
		Assert.False(tornado.tornadoMapPolygon.activeSelf);
		tornado.startTime = 1f;
		Assert.True(WaitFor(20, () => tornado.isTouchingGround()));
		Play.Do("wait 0.1");
		// An offset of 900 along +x makes the side east.
		Assert.Equal("A tornado has touched down to the east!", Text("WalkieTalkieLabel"));
		Assert.True(tornado.tornadoMapPolygon.activeSelf);
		Assert.True(tornado.thunderstormMapPolygon.activeSelf);
		// The tornado warning is centred on it in x and the thunderstorm warning in z, each within
		// one unit.
		Assert.InRange(tornado.transform.position.x - tornado.tornadoMapPolygon.transform.position.x, -1f, 1f);
		Assert.InRange(tornado.transform.position.z - tornado.thunderstormMapPolygon.transform.position.z, -1f, 1f);
	}

	/// <summary>Puts the tornado this far ahead of the player's camera.</summary>
	static void PutInFrontOfThePlayer(Tornado tornado, float distance)
	{
		// Unlike the photo helpers, this keeps the camera's height instead of putting the tornado
		// at ground level.
		Transform camera = GameController.Instance.getLocalPlayer().mainCamera.transform;
		Vector3 ahead = new Vector3(camera.forward.x, 0f, camera.forward.z).normalized;
		tornado.transform.position = camera.position + ahead * distance;
	}

	[Fact]
	public void LookingAtATouchingTornadoDiscoversItShowsItsMarkerAndTellsItsCategoryChanges()
	{
		Tornado tornado = StartFreeRoamingWithATornado();
		PutInFrontOfThePlayer(tornado, 300f);
		Assert.False(tornado.discovered);
		// Not discovered while forming; two seconds after it touches down in view, it is.
		Assert.True(WaitFor(15, () => tornado.isTouchingGround()));
		Play.Do("wait 2");
		Assert.True(tornado.discovered);
		Assert.True(tornado.mapMarker.activeSelf);

		tornado.changeCategoryRPC(tornado.category == Tornado.TornadoCategory.EF5 ? -1 : 1);
		Play.Do("wait 1");
		// The thought depends on which way the category moved, so either one is accepted.
		Assert.Contains(Text("PlayerThoughtLabel"), new[] { "It's getting stronger!", "It's getting weaker." });
	}

	[Fact]
	public void InVersusATornadoIsDiscoveredOnlyForTheTeamThatFoundIt()
	{
		Tornado tornado = StartFreeRoamingWithATornado();
		PutInFrontOfThePlayer(tornado, 600f);
		GlobalValues.Instance.gameType = GlobalValues.GameType.ONLINE_VERSUS;
		PhotonNetwork.player.SetTeam(PunTeams.Team.blue);
		PhotonPlayer rival = new PhotonPlayer(2, "Rival");
		rival.SetTeam(PunTeams.Team.red);
		// A discovery by the red rival, sent through the RPC, leaves the tornado undiscovered for
		// the blue local player.
		GameController.Instance.photonView.RPC("discoverTornado", PhotonTargets.All, tornado.photonView.viewID, rival);
		Play.Do("wait 1");
		Assert.False(tornado.discovered);

		// A discovery made from this client marks it discovered.
		GameController.Instance.discoverTornado();
		Play.Do("wait 1");
		Assert.True(tornado.discovered);
	}

	/// <summary>Moves the tornado so that its strong force zone stands over the point.</summary>
	static void PutTheStrongZoneOver(Tornado tornado, Vector3 point)
	{
		Vector3 off = point - tornado.forceInStrong.transform.position;
		// Only the horizontal offset is applied, so the whole tornado moves and keeps its height.
		tornado.transform.position += new Vector3(off.x, 0f, off.z);
	}

	/// <summary>An EF0 tornado coming down 200 m south of the farm, out of its reach.</summary>
	static Tornado StartWithATornadoBesideTheFarm()
	{
		Tornado tornado = StartFreeRoamingWithATornado();
		// Both category fields are set, so they agree, and updateTornadoSettings is called after
		// the change.
		tornado.category = tornado.newCategory = Tornado.TornadoCategory.EF0;
		tornado.updateTornadoSettings();
		// 200 along -z, south of the farm.
		tornado.transform.position = Host.Scenes.FarmPosition + new Vector3(0f, 0f, -200f);
		return tornado;
	}

	[Fact]
	public void ATouchingTornadoPicksUpTheFarmFlashesThePowerPoleBlowsUpTheFuelPumpStripsTheTreeAndSpinsTheTurbine()
	{
		Tornado tornado = StartWithATornadoBesideTheFarm();
		CircularGravityForce.RotateAround rotor = Object.FindObjectOfType<WindTurbine>().GetComponent<CircularGravityForce.RotateAround>();
		// Rotor speed before the tornado comes, the base for the spin-up check of more than 50
		// above it.
		float idle = rotor.Speed;
		StaticTornadoObject[] barrels = Object.FindObjectsOfType<StaticTornadoObject>().Where(o => o.name.StartsWith("Barrel")).ToArray();
		Assert.True(WaitFor(15, () => tornado.isTouchingGround()));

		// The turbine's blades spin up in the weak force zone, so the strong one (which turns about the column) is first
		// kept 44 m west of them: out of the strong zone's reach, in the weak one's, whichever way the blades point. An
		// object flashes only if it is still inside the tornado when it is torn off, up to 9 s after it went in, so the
		// strong zone is then kept on the first farm object still standing, the pole first. A flash lasts a second, so
		// the farm is watched every tenth of a second.
		StaticTornadoObject turbine = rotor.GetComponent<StaticTornadoObject>();
		// Sorted by the index of the first prefix the name starts with, so PowerPole objects come
		// first and WindTurbine last; a name that matches none gets -1 and sorts ahead of all.
		StaticTornadoObject[] farm = Object.FindObjectsOfType<StaticTornadoObject>().Where(o => o.transform.parent != null && o.transform.parent.name == "Farm")
			.OrderBy(o => new[] { "PowerPole", "Barrel", "FuelPump", "Tree", "WindTurbine" }.ToList().FindIndex(o.name.StartsWith)).ToArray();
		bool flashed = false;
		float fastest = idle;
		Dictionary<string, float> barrelMasses = new Dictionary<string, float>();
		// Runs until the flash, the turbine spin-up, one blown-up gas station, a mass for every
		// barrel and a tree branch have all been seen, or until 1000 steps pass.
		for (int i = 0; i < 1000 && !(flashed && fastest > idle + 50f && GameController.Instance.blownUpGasStations == 1 && barrelMasses.Count == barrels.Length
			&& Object.FindObjectsOfType<StaticTornadoObject>().Any(o => o.name.StartsWith("TreeBranch"))); i++)
		{
			// The spin-up phase lasts until the rotor has been seen above idle plus 50, or the
			// turbine itself is torn off.
			bool spinning = fastest <= idle + 50f && !turbine.isActivated();
			// Destroyed farm objects compare equal to null in Unity and are skipped, together with
			// the activated ones.
			StaticTornadoObject standing = spinning ? turbine : farm.FirstOrDefault(o => o != null && !o.isActivated());
			if (standing != null)
				PutTheStrongZoneOver(tornado, standing.transform.position + (spinning ? new Vector3(-44f, 0f, 0f) : Vector3.zero));
			Play.Do(spinning ? "wait 0.02" : "wait 0.1");
			// Any PowerFlash present at this step counts as the flash.
			flashed |= Object.FindObjectOfType<PowerFlash>() != null;
			fastest = Mathf.Max(fastest, rotor.Speed);
			// Each activated barrel that has a Rigidbody records its latest mass, and every
			// recorded mass must end between 65 and 100.
			foreach (StaticTornadoObject barrel in barrels.Where(b => b.isActivated() && b.GetComponent<Rigidbody>() != null))
				barrelMasses[barrel.name] = barrel.GetComponent<Rigidbody>().mass;
		}
		Assert.True(flashed);
		Assert.Equal(barrels.Length, barrelMasses.Count);
		Assert.All(barrelMasses.Values, mass => Assert.InRange(mass, 65f, 100f));
		Assert.Equal(1, GameController.Instance.blownUpGasStations);
		Assert.NotEmpty(Object.FindObjectsOfType<StaticTornadoObject>().Where(o => o.name.StartsWith("TreeBranch")));
		Assert.True(fastest > idle + 50f);
	}

	[Fact]
	public void APlayerInsideATouchingTornadoIsLiftedAndDiesWhenHeHitsTheGround()
	{
		Tornado tornado = StartFreeRoamingWithATornado();
		Player player = GameController.Instance.getLocalPlayer();
		// The strong force zone (which turns about the column) is kept on the player until he is lifted.
		for (int i = 0; i < 300 && player.GetComponent<Rigidbody>() == null; i++)
		{
			// Repositioned every tenth of a second, up to 300 times (about 30 seconds), since both
			// the player and the zone move.
			PutTheStrongZoneOver(tornado, player.transform.position);
			Play.Do("wait 0.1");
		}
		Assert.NotNull(player.GetComponent<Rigidbody>());
		// highest is raised inside the check, so WaitFor samples his height once a second until
		// his death is counted.
		float highest = 0f;
		Assert.True(WaitFor(30, () => {
			highest = Mathf.Max(highest, player.transform.position.y);
			return PhotonNetwork.player.GetDeathCount() == 1;
		}));
		// He must have gone above 2 before he died.
		Assert.True(highest > 2f);
	}

	[Fact]
	public void AProbePlacedInFrontOfATornadoActivatesAndScoresPodPointsAndProbeMoneyEveryInterval()
	{
		Tornado tornado = StartFreeRoamingWithATornado();
		PutInFrontOfThePlayer(tornado, 150f);
		Player player = GameController.Instance.getLocalPlayer();
		// The transporting state is set through the game's own RPC, so Interact places a pod; the
		// pod nearest the player is taken to be that one.
		player.photonView.RPC("changeTransportingState", PhotonTargets.All, true);
		Assert.True(WaitFor(15, () => tornado.isTouchingGround()));

		Play.Do("press Interact", "wait 6");
		TornadoPod pod = Object.FindObjectsOfType<TornadoPod>().OrderBy(p => Vector3.Distance(p.transform.position, player.transform.position)).First();
		Assert.True(pod.mapIcon.activeSelf);
		Assert.True(pod.helix.GetComponent<CircularGravityForce.RotateAround>().enabled);
		float distance = Vector3.Distance(pod.transform.position, tornado.tornadoColumn.transform.position);
		// Lower bound from the pod's distance to the column: at 145, 20 × (500 − 145 − 5) / 500 =
		// 14, and the upper bound becomes (14 + 2) × 1.5 = 24.
		int atLeast = (int)(20f * (500f - distance - 5f) / 500f);

		Play.Do("wait 10");
		int score = PhotonNetwork.player.GetPodScore();
		Assert.InRange(score, atLeast, (int)((atLeast + 2) * 1.5f));
		// The pod score equals the summed probe data money.
		Assert.Equal(score, (int)GlobalValues.Instance.savedProbeDataMoney.Sum(m => m.GetValue()));
		Play.Do("wait 2");
		// After two seconds the neutral label shows the whole score.
		Assert.Equal(PhotonNetwork.player.GetScore().ToString(), Text("NeutralScoreLabel"));
	}

	static Vector3[] LightningStrikes()
	{
		// Strikes are found by position, as the particle systems of spawned LightningExplosion
		// clones.
		return Object.FindObjectsOfType<ParticleSystem>().Where(p => p.name == "LightningExplosion(Clone)").Select(p => p.transform.position).ToArray();
	}

	[Fact]
	public void AStormStrikesTheGroundWithAFlashAndTheThunderFollowsBySecondsPerKilometre()
	{
		Tornado tornado = StartFreeRoamingWithATornado();
		tornado.thunderstormAmount = 1f;
		PutInFrontOfThePlayer(tornado, 1500f);
		Thunderstorm storm = tornado.thunderstorm;
		// The storm's amount has to reach 1 within 30 seconds.
		Assert.True(WaitFor(30, () => tornado.currentThunderstormAmount == 1f));

		// The storm's own lightning is stopped and its last thunder dies away; then the master's strike comes down ahead.
		storm.CancelInvoke("updateLightnings");
		// These waits leave the strike checked below as the only light and sound.
		Play.Do("wait 3");
		Assert.True(WaitFor(30, () => !storm.audioSource.isPlaying && !storm.cloudLight.activeSelf));
		Vector2 ahead = new Vector2(tornado.transform.position.x, tornado.transform.position.z);
		storm.calculateLightningStrike(ahead, -10f, false);
		Play.Do("wait 0.1");
		// Exactly one strike lands within 0.1 of the aimed ground point, at height 0 and at the
		// end of the storm's last bolt.
		Vector3 strike = Assert.Single(LightningStrikes(), s => new Vector2(s.x - ahead.x, s.z - ahead.y).magnitude < 0.1f);
		Assert.Equal(0f, strike.y, 1);
		Assert.InRange(Vector3.Distance(strike, storm.LastBolt.End), 0f, 0.1f);
		Assert.True(storm.cloudLight.activeSelf);
		// The flash comes at once, but the thunder has not yet.
		Assert.False(storm.audioSource.isPlaying);

		// One second per 1000 units from the player. For a strike 1500 away the thunder is silent
		// 1.4 s after the strike and playing by 1.8 s, counting the earlier 0.1 s wait.
		float delay = Vector3.Distance(strike, GameController.Instance.getLocalPlayer().transform.position) / 1000f;
		// The invariant culture writes the wait with a dot as decimal point, whatever the
		// machine's culture.
		Play.Do("wait " + (delay - 0.2f).ToString(System.Globalization.CultureInfo.InvariantCulture));
		Assert.False(storm.audioSource.isPlaying);
		Play.Do("wait 0.4");
		Assert.True(storm.audioSource.isPlaying);

		// A strike the master decided comes down on every client, however weak the storm is there.
		tornado.currentThunderstormAmount = 0.5f;
		// Half storm strength, and 50 units east so it is kept apart from the first strike.
		Vector2 aside = ahead + new Vector2(50f, 0f);
		storm.calculateLightningStrike(aside, -10f, true);
		Play.Do("wait 0.1");
		Assert.Contains(LightningStrikes(), s => new Vector2(s.x - aside.x, s.z - aside.y).magnitude < 0.1f);
	}

	[Fact]
	public void DebrisActivatedAgainLosesItsRigidbodyTenSecondsAfterComingToRest()
	{
		Play.Begin("Loading");
		Play.Do("wait 5");
		StaticTornadoObject barrel = Object.FindObjectsOfType<StaticTornadoObject>().First(o => o.name.StartsWith("Barrel"));
		barrel.activatePhysic();
		Play.Do("wait 2");
		// Activated again two seconds in; the Rigidbody is still there seven seconds after that
		// and gone twelve seconds after it.
		barrel.activatePhysic();
		Play.Do("wait 7");
		Assert.True(barrel.GetComponent<Rigidbody>() != null);
		Play.Do("wait 5");
		Assert.True(barrel.GetComponent<Rigidbody>() == null);
	}

	[Fact]
	public void DebrisFlungToInfinityIsRemoved()
	{
		Play.Begin("Main Menu");
		GameObject debris = new GameObject("Debris");
		// A bare object in the menu scene with only PositionBounds is removed within a tenth of a
		// second once its position is infinite.
		debris.AddComponent<PositionBounds>();
		debris.transform.position = Vector3.positiveInfinity;
		Play.Do("wait 0.1");
		Assert.True(debris == null);
	}

	[Fact]
	public void LightningStrikesOnEverySideOfTheStorm()
	{
		Tornado tornado = StartFreeRoamingWithATornado();
		tornado.thunderstormAmount = 1f;
		Play.Do("wait 2");
		// 200 direct calls through SendMessage, without waiting for its scheduled calls, give
		// enough strikes to find some east and some north of the tornado.
		for (int i = 0; i < 200; i++)
			tornado.thunderstorm.SendMessage("updateLightnings");
		Vector3 centre = tornado.transform.position;
		Assert.Contains(LightningStrikes(), s => s.x > centre.x + 1f);
		Assert.Contains(LightningStrikes(), s => s.z > centre.z + 1f);
	}

	static int Coloured(HeatmapRender radar)
	{
		// Pixels with alpha above 0 count as drawn.
		return radar.radarTexture.GetPixels().Count(c => c.a > 0f);
	}

	[Fact]
	public void TheRadarDrawsTheStormsReflectivityWithTheFirstGpsUpgradeAndTheirVelocityWithTheSecond()
	{
		Tornado tornado = StartFreeRoamingWithATornado();
		// Made EF5 and applied, so there is a storm to draw.
		tornado.category = tornado.newCategory = Tornado.TornadoCategory.EF5;
		tornado.updateTornadoSettings();
		HeatmapRender reflectivity = GameController.Instance.heatmapRenders.Single(r => r.radarType == HeatmapRender.RadarType.REFLECTIVITY);
		HeatmapRender velocity = GameController.Instance.heatmapRenders.Single(r => r.radarType == HeatmapRender.RadarType.VELOCITY);
		// Before any GPS upgrade, nothing is drawn.
		Assert.Equal(0, Coloured(reflectivity));
		GlobalValues.Instance.currentGPSUpgrade = 1;
		Play.Do("wait 10");
		Assert.True(Coloured(reflectivity) > 0);
		Assert.Equal(0, Coloured(velocity));
		// The reflectivity mesh shows this very texture.
		Assert.Same(reflectivity.radarTexture, GameController.Instance.RadarReflectivityMesh.material.mainTexture);

		GlobalValues.Instance.currentGPSUpgrade = 2;
		Play.Do("wait 10");
		Color[] pixels = velocity.radarTexture.GetPixels();
		// The velocity image holds both red-only and green-only pixels.
		Assert.Contains(pixels, c => c.r > 0f && c.g == 0f);
		Assert.Contains(pixels, c => c.g > 0f && c.r == 0f);
	}

	[Fact]
	public void RadarValuesFallInFiveStepColourBucketsAndARadarArrayIsWrittenAsAPng()
	{
		List<Color> colours = new List<Color>();
		// The values 0, 0.27, 0.63 and 1 in a 2 by 2 grid give four list entries, each compared as
		// an exact colour and each different.
		HeatmapCell.GetRadarArray(colours, new float[,] { { 0f, 0.27f }, { 0.63f, 1f } }, 2, 2);
		Assert.Equal(new Color(60f / 255, 60f / 255, 90f / 255, 1f), colours[0]);
		Assert.Equal(new Color(92f / 255, 214f / 255, 210f / 255, 1f), colours[1]);
		Assert.Equal(new Color(239f / 255, 194f / 255, 57f / 255, 1f), colours[2]);
		Assert.Equal(new Color(240f / 255, 238f / 255, 229f / 255, 1f), colours[3]);

		string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "radar-" + System.Guid.NewGuid().ToString("N") + ".png");
		// A 3 by 2 image given as integer RGB triples, written to a temporary file that is deleted
		// after reading.
		HeatmapCell.outputRadar(new int[3, 2, 3] { { { 255, 0, 0 }, { 0, 255, 0 } }, { { 0, 0, 255 }, { 9, 9, 9 } }, { { 1, 2, 3 }, { 4, 5, 6 } } }, 3, 2, path);
		byte[] png = System.IO.File.ReadAllBytes(path);
		System.IO.File.Delete(path);
		// By the PNG standard, the first bytes are the signature, and bytes 16 to 23 are the
		// header's width and height as big-endian 32-bit numbers: 3 and 2.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
		Assert.Equal(new byte[] { 0, 0, 0, 3, 0, 0, 0, 2 }, png.Skip(16).Take(8));
	}

	static int Health()
	{
		// The health label ends in a percent sign.
		return int.Parse(Text("HealthLabel").TrimEnd('%'));
	}

	[Fact]
	public void HailAroundATornadoHurtsThePlayerInTheOpenButNotUnderARoof()
	{
		Tornado tornado = StartFreeRoamingWithATornado();
		tornado.emitHail = true;
		tornado.rainAmount = 1f;
		PutInFrontOfThePlayer(tornado, 400f);
		Player player = GameController.Instance.getLocalPlayer();
		// Hail brings health below 100 within ten seconds.
		Assert.True(WaitFor(10, () => Health() < 100));
		Assert.True(player.isInsideHail);

		GameObject roof = new GameObject("Roof");
		roof.AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);
		// A 10 by 10 roof, 1 thick and 5 above the player. After a second to settle, health must
		// not drop over six more seconds, though he is still inside the hail.
		roof.transform.position = player.transform.position + Vector3.up * 5f;
		Play.Do("wait 1");
		int health = Health();
		Play.Do("wait 6");
		Assert.True(player.isInsideHail);
		Assert.True(Health() >= health);
	}

	[Fact]
	public void SkyCloudsDriftWithTheWindAndANewCloudGrowsFromNothing()
	{
		Play.Begin("Loading");
		Play.Do("wait 5");
		SkyCloud[] clouds = Object.FindObjectsOfType<SkyCloud>();
		Vector3 start = clouds[0].transform.position;
		Object.Destroy(clouds[1].gameObject);
		Play.Do("wait 3");
		// The remaining cloud must have moved downwind, by the same dot-product check as the
		// tornado drift.
		Vector3 moved = clouds[0].transform.position - start;
		Vector2 wind = GameController.Instance.windDirection;
		Assert.True(moved.x * wind.x + moved.z * wind.y > 0f);
		// The smallest cloud not in the first list is the new one; it starts between 0.1 and 100
		// in scale and must grow.
		SkyCloud grown = Object.FindObjectsOfType<SkyCloud>().Except(clouds).OrderBy(c => c.transform.localScale.x).First();
		Vector3 size = grown.transform.localScale;
		Assert.InRange(size.x, 0.1f, 500f * 0.2f);
		Play.Do("wait 3");
		Assert.True(grown.transform.localScale.x > size.x);
	}

	[Fact]
	public void NightLightsSwitchOnAtNightAndOffByDay()
	{
		Play.Begin("Loading");
		Play.Do("wait 5");
		Light lamp = GameObject.Find("StreetLamp").GetComponent<Light>();
		// At 23:00 the lamp is on after 2.5 seconds, and at noon it is off again.
		GameController.Instance.unistorm.SetTime(23, 0);
		Play.Do("wait 2.5");
		Assert.True(lamp.enabled);
		GameController.Instance.unistorm.SetTime(12, 0);
		Play.Do("wait 2.5");
		Assert.False(lamp.enabled);
	}

	[Fact]
	public void AFakeTornadoStopsInTheAirAndEndsWithTheSurroundTornadoesAttachedToIt()
	{
		Play.Begin("Loading");
		Play.Do("wait 5");
		Tornado fake = GameController.Instance.getTornados().Single(t => t.tornadoType == Tornado.TornadoType.FAKE);
		Tornado surround = GameController.Instance.getTornados().Single(t => t.tornadoType == Tornado.TornadoType.SURROUND);
		// The surround tornado points to the fake one by photon view ID and forms in between half
		// and all of the fake's time.
		Assert.Equal(fake.photonView.viewID, surround.attachedTornadoPhotonId);
		Assert.InRange(surround.fullFormationTime, fake.fullFormationTime * 0.5f, fake.fullFormationTime);
		Assert.True(surround.cloudUp.activeSelf && !surround.cloudAnvil.activeSelf);
		// The fake shows the anvil cloud and the surround one the rising cloud; the fake has no
		// ground marks.
		Assert.True(fake.cloudAnvil.activeSelf && !fake.cloudUp.activeSelf);
		Assert.True(fake.groundMarksRenderer == null);

		fake.startTime = 1f;
		fake.columnFormationSpeed = 60f;
		// Started fast, the fake ends disabled without touching ground, with its column still
		// above ground height.
		Assert.True(WaitFor(15, () => fake.state == Tornado.TornadoState.DISABLED));
		Assert.False(fake.isTouchingGround());
		Assert.True(fake.tornadoColumn.transform.localPosition.z > fake.groundHeight);
		Play.Do("wait 1");
		// One second later the attached surround tornado has ended too.
		Assert.Equal(Tornado.TornadoState.DISABLED, surround.state);
	}
}
