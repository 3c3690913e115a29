/*
 * Drives the game through Play to check the photo camera: its exposures, battery, saved file and
 * score, and how getPhotoScore values tornadoes by distance, direction, category, state, cows and
 * walls in the way. BeginWithCamera clears the snapshot folder and holds back the level's
 * tornadoes, so a photo only holds the tornadoes a test puts in. PlaceTornado builds a bare,
 * inactive tornado in front of the camera and registers it. Score photographs the scene and
 * unregisters the placed tornadoes again, so each case starts from the same scene. Text and Texts
 * read labels from the printed screen and are also used by ScoreTests.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PhotoTests
{
	internal static string Text(string name)
	{
		string[] texts = Texts(name);
		// Only the first of several same-named labels is returned, and null when none is on the
		// screen, which is how a hidden label is asserted.
		return texts.Length > 0 ? texts[0] : null;
	}

	internal static string[] Texts(string name)
	{
		// The name goes into the pattern as given, and Multiline lets ^ and $ match at each screen
		// line, so the line "text ExposuresLabel: 19/20" yields "19/20"; every matching line is
		// kept, in screen order.
		return Regex.Matches(Play.Screen(), "^text " + name + ": (.*)$", RegexOptions.Multiline).Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
	}

	/// <summary>The game in free roaming with the player standing; the snapshot folder starts empty.</summary>
	internal static Snapshot BeginWithCamera()
	{
		// Deleted with its contents before the scene starts, so the single saved photo found later
		// is this test's own.
		if (Directory.Exists(GlobalValues.getSnapshotPath()))
			Directory.Delete(GlobalValues.getSnapshotPath(), true);
		Play.Begin("Loading");
		// The Loading scene gets five seconds of play before its tornadoes are read and held back.
		Play.Do("wait 5");
		KeepTornadoesUnformed();
		return GameController.Instance.snapshotScript;
	}

	/// <summary>The level's own tornadoes stay unformed, out of the photos.</summary>
	internal static void KeepTornadoesUnformed()
	{
		// Covers only the tornadoes the controller lists at call time; tornadoes added later, as
		// PlaceTornado does, keep their own start time.
		foreach (Tornado tornado in GameController.Instance.getTornados())
			tornado.startTime = 1000f;
	}

	/// <summary>A tornado at distance in front of the camera (turned by angle degrees), registered as the game does.</summary>
	internal static Tornado PlaceTornado(Snapshot snapshot, float distance, float angle, Tornado.TornadoCategory category)
	{
		Transform camera = snapshot.snapshotCamera.transform;
		// The camera's forward is flattened onto the ground plane, normalised, then turned about
		// the vertical axis, so an angle of 180 puts the tornado behind the camera.
		Vector3 forward = Quaternion.Euler(0f, angle, 0f) * new Vector3(camera.forward.x, 0f, camera.forward.z).normalized;
		GameObject tornadoObject = new GameObject("TestTornado");
		// Deactivated before the component is added, so Unity runs none of the Tornado's Awake,
		// OnEnable or Update; only the fields set here describe it.
		tornadoObject.SetActive(false);
		// The base stands at height 0 at the given horizontal distance, whatever the camera's
		// height.
		tornadoObject.transform.position = new Vector3(camera.position.x, 0f, camera.position.z) + forward * distance;
		Tornado tornado = tornadoObject.AddComponent<Tornado>();
		tornado.tornadoType = Tornado.TornadoType.REAL;
		tornado.state = Tornado.TornadoState.ENABLED;
		tornado.category = category;
		// Three child points at heights 5, 100 and 200 above the base; at 100 away only the bottom
		// one is in frame.
		tornado.bottomCameraTarget = Target(tornadoObject, 5f);
		tornado.centerCameraTarget = Target(tornadoObject, 100f);
		tornado.topCameraTarget = Target(tornadoObject, 200f);
		// Registering lets getPhotoScore see it and lets Score remove it afterwards.
		GameController.Instance.addTornado(tornado);
		return tornado;
	}

	/// <summary>The first tornado of the level's spawner, started at once, moved to distance ahead of the camera, and come down.</summary>
	static Tornado FormedTornadoAhead(Snapshot snapshot, float distance)
	{
		// Takes the first listed tornado whatever its type, unlike the TornadoTests helper that
		// picks the first real one.
		Tornado tornado = GameController.Instance.getTornados()[0];
		tornado.startTime = 1f;
		tornado.columnFormationSpeed = 60f;
		Transform camera = snapshot.snapshotCamera.transform;
		// Put at ground level straight ahead along the flattened camera forward.
		tornado.transform.position = new Vector3(camera.position.x, 0f, camera.position.z) + new Vector3(camera.forward.x, 0f, camera.forward.z).normalized * distance;
		// Up to 20 one-second waits; a tornado that never touches down is not failed here, only
		// the state check below is asserted.
		for (int i = 0; i < 20 && !tornado.isTouchingGround(); i++)
			Play.Do("wait 1");
		Assert.Equal(Tornado.TornadoState.ENABLED, tornado.state);
		return tornado;
	}

	static GameObject Target(GameObject tornado, float height)
	{
		GameObject target = new GameObject("CameraTarget");
		// Parented without keeping its world position, so the local offset sets the point straight
		// above the tornado's base.
		target.transform.SetParent(tornado.transform, false);
		target.transform.localPosition = new Vector3(0f, height, 0f);
		return target;
	}

	[Fact]
	public void ThePhotoOfATornadoScoresIsSavedAndUsesAnExposureUntilNoneAreLeft()
	{
		Snapshot snapshot = BeginWithCamera();
		FormedTornadoAhead(snapshot, 400f);
		Play.Do("press ToggleCamera");
		Assert.True(snapshot.isCameraUp());
		// A fresh camera shows all 20 exposures.
		Assert.Equal("20/20", Text("ExposuresLabel"));

		Play.Do("press Snap");
		int score = int.Parse(Text("PhotoScoreLabel"));
		Assert.True(score > 0);
		// One photo costs one exposure and one unit of camera battery, and its score joins the
		// player's photo score at once.
		Assert.Equal("19/20", Text("ExposuresLabel"));
		Assert.Equal(99, GameController.Instance.cameraBattery.Value);
		Assert.Equal(score, PhotonNetwork.player.GetPhotoScore());
		Play.Do("wait 2");
		// The neutral score label shows the score only after two seconds of play, and the saved
		// photo money matches it.
		Assert.Equal(score.ToString(), Text("NeutralScoreLabel"));
		Assert.Equal(score, GlobalValues.Instance.getTotalSavedPhotosMoney());
		string photo = Directory.GetFiles(GlobalValues.getSnapshotPath()).Single();
		// The file name holds digit groups shaped like a date and time and ends with the score, so
		// a score of 54 gives a name ending in _54.png.
		Assert.Matches(@"Snapshot_\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d_" + score + @"\.png$", photo);

		// With no exposures left, a snap saves no file and adds no score.
		snapshot.exposuresRemaining = 0;
		Play.Do("wait 5", "press Snap");
		Assert.Single(Directory.GetFiles(GlobalValues.getSnapshotPath()));
		Assert.Equal(score, PhotonNetwork.player.GetPhotoScore());

		Play.Do("press ToggleCamera");
		Assert.False(snapshot.isCameraUp());
		// Putting the camera away hides the exposures label, so Text finds none and returns null.
		Assert.Null(Text("ExposuresLabel"));

		// Without its battery (taken out to charge it) the camera comes down and stays down.
		Play.Do("press ToggleCamera");
		// Started on the controller directly rather than by a key press.
		GameController.Instance.startCameraOperation(GameController.CameraInventoryOperation.REMOVING_BATTERY, 0);
		Play.Do("wait 0.1");
		Assert.False(snapshot.isCameraUp());
		Play.Do("wait 5", "press ToggleCamera");
		Assert.False(snapshot.isCameraUp());
	}

	/// <summary>The photo's score with the given tornadoes placed, which are taken away again.</summary>
	static int Score(Snapshot snapshot, out int tornadoes, out int cows, params Tornado[] placed)
	{
		// The placed tornadoes are removed after scoring, so each case in the scoring test is
		// photographed with only its own tornadoes added.
		int score = snapshot.getPhotoScore(out tornadoes, out cows);
		foreach (Tornado tornado in placed)
			GameController.Instance.removeTornado(tornado);
		return score;
	}

	static int Score(Snapshot snapshot, params Tornado[] placed)
	{
		// The tornado and cow counts are discarded.
		int tornadoes, cows;
		return Score(snapshot, out tornadoes, out cows, placed);
	}

	[Fact]
	public void APhotoScoresTheRealTornadoesInViewByFramingNearnessAndCategoryAndCountsThemAndFlyingCows()
	{
		Snapshot snapshot = BeginWithCamera();
		int tornadoes, cows;
		// An EF2 straight ahead at 400 scores 54 and is counted as one tornado.
		Assert.Equal(54, Score(snapshot, out tornadoes, out cows, PlaceTornado(snapshot, 400f, 0f, Tornado.TornadoCategory.EF2)));
		Assert.Equal(1, tornadoes);
		// At the same spot an EF5 scores 108, twice the EF2, so category scales the score.
		Assert.Equal(108, Score(snapshot, PlaceTornado(snapshot, 400f, 0f, Tornado.TornadoCategory.EF5)));
		// An EF3 at 250 scores 60; at 1000 away, or behind the camera, the same EF5 scores
		// nothing.
		Assert.Equal(60, Score(snapshot, PlaceTornado(snapshot, 250f, 0f, Tornado.TornadoCategory.EF3)));
		Assert.Equal(0, Score(snapshot, PlaceTornado(snapshot, 1000f, 0f, Tornado.TornadoCategory.EF5)));
		Assert.Equal(0, Score(snapshot, PlaceTornado(snapshot, 400f, 180f, Tornado.TornadoCategory.EF5)));

		// Close up, only its bottom is in the frame.
		Assert.Equal(18, Score(snapshot, PlaceTornado(snapshot, 100f, 0f, Tornado.TornadoCategory.EF1)));

		// Only a real, enabled tornado scores: a fake one and a growing one, otherwise like the
		// EF5 that scored 108, both score 0.
		Tornado fake = PlaceTornado(snapshot, 400f, 0f, Tornado.TornadoCategory.EF5);
		fake.tornadoType = Tornado.TornadoType.FAKE;
		Assert.Equal(0, Score(snapshot, fake));
		Tornado growing = PlaceTornado(snapshot, 400f, 0f, Tornado.TornadoCategory.EF5);
		growing.state = Tornado.TornadoState.GROWING;
		Assert.Equal(0, Score(snapshot, growing));

		// Two tornadoes in one photo, one with a cow flying around it.
		Tornado first = PlaceTornado(snapshot, 400f, -10f, Tornado.TornadoCategory.EF2);
		// Both stand at 400, ten degrees either side of straight ahead, so both are in the frame.
		Tornado second = PlaceTornado(snapshot, 400f, 10f, Tornado.TornadoCategory.EF2);
		// The cow hangs 50 above the first tornado's base, carries an Animal and a Rigidbody, and
		// is listed among its camera targets; the photo counts it as one cow.
		GameObject cow = Target(first.gameObject, 50f);
		cow.AddComponent<Animal>();
		first.cameraTargets.Add(cow);
		cow.AddComponent<Rigidbody>();
		Assert.Equal(118, Score(snapshot, out tornadoes, out cows, first, second));
		Assert.Equal(2, tornadoes);
		Assert.Equal(1, cows);

		// A wall between the camera and the tornado hides it.
		Transform camera = snapshot.snapshotCamera.transform;
		GameObject wall = new GameObject("Wall");
		// The wall stands 20 ahead and is 100 wide, 500 tall and 1 thick, turned to face the
		// flattened forward, so it stands across the line of sight to a tornado at 400.
		wall.transform.position = camera.position + new Vector3(camera.forward.x, 0f, camera.forward.z).normalized * 20f;
		wall.AddComponent<BoxCollider>().size = new Vector3(100f, 500f, 1f);
		wall.transform.rotation = Quaternion.LookRotation(new Vector3(camera.forward.x, 0f, camera.forward.z));
		Assert.Equal(0, Score(snapshot, PlaceTornado(snapshot, 400f, 0f, Tornado.TornadoCategory.EF5)));
	}
}
