/*
 * Drives the tornado controller mode, picked in the free roaming menu, with the same axis and key
 * commands a player types. StartAsTheTornado selects the mode and returns the local controller.
 * The tests then check movement over raised ground, the edge of the playable square, turning and
 * zooming the orbiting camera, forming and dissolving the column, stepping its category, hiding
 * the UI and picking up the farm.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TornadoControllerTests
{
	/// <summary>Free roaming as the tornado, picked in the free roaming menu; the local player is the tornado controller.</summary>
	static TornadoController StartAsTheTornado()
	{
		Play.Begin("Main Menu");
		SteamManager.Initialized = true;
		// Dropdown option 1 is the mode asserted below; the waits let the scene load before the
		// tutorial button is clicked.
		Play.Do("press Cancel", "click SinglePlayerButton", "click FreeRoamingButton", "select GameModeDropdown 1", "click StartFreeRoamingButton", "wait 8",
			"click TutorialButton", "wait 1");
		Assert.Equal(GlobalValues.GameMode.TORNADO_CONTROLLER, GlobalValues.Instance.getGameMode());
		// In this mode there is no player character, only the controller.
		Assert.Null(GameController.Instance.getLocalPlayer());
		return GameController.Instance.getLocalTornadoController();
	}

	static Vector3 Flat(Vector3 v)
	{
		// Drops the height, so distances and headings are measured on the ground plane.
		return new Vector3(v.x, 0f, v.z);
	}

	[Fact]
	public void TheTornadoMovesWithTheCameraStaysInThePlayableSquareFollowsTheGroundAndTheCameraLooksAndZooms()
	{
		TornadoController controller = StartAsTheTornado();
		Assert.True(controller.tornado.isControlled);
		Assert.Same(controller.transform, controller.tornado.transform.parent);
		TerrainData ground = Terrain.activeTerrain.terrainData;
		// The whole heightmap is set to 0.1, a tenth of the terrain's height, so the ground is
		// flat but raised; over it the controller is expected to sit at y 60.
		float[,] raised = new float[ground.heightmapResolution, ground.heightmapResolution];
		for (int y = 0; y < raised.GetLength(0); y++)
			for (int x = 0; x < raised.GetLength(1); x++)
				raised[y, x] = 0.1f;
		ground.SetHeights(0, 0, raised);

		// Three seconds of forward input move it along +z only.
		Play.Do("axis Move Vertical 1", "wait 3");
		Vector3 moved = controller.transform.position;
		Assert.True(moved.z > 5f);
		Assert.Equal(0f, moved.x, 3);
		Assert.Equal(60f, moved.y, 2);

		Play.Do("axis Move Vertical 0", "axis Move Horizontal 1");
		// Placed near x 2045 and pushed right, it must creep past 2045.1 but go no further than
		// 2048.
		controller.transform.position = new Vector3(2045f, 60f, moved.z);
		Play.Do("wait 3");
		Assert.InRange(controller.transform.position.x, 2045.1f, 2048f);

		// Looking sideways turns the tornado and its camera at the saved sensitivity; forward is then the camera's.
		PlayerPrefs.SetFloat("GameName.InputSensitivity", 0.5f);
		Play.Do("axis Move Horizontal 0", "axis Look Horizontal 1", "wait 1", "axis Look Horizontal 0");
		float yaw = controller.transform.eulerAngles.y;
		// One second of full look input at sensitivity 0.5 turns it about 30 degrees.
		Assert.InRange(yaw, 29f, 32f);
		// Starting from the origin makes the new position the heading itself, so its flat
		// direction must be (sin yaw, cos yaw), Unity's forward for that yaw.
		controller.transform.position = new Vector3(0f, 60f, 0f);
		Play.Do("axis Move Vertical 1", "wait 2", "axis Move Vertical 0");
		Vector3 heading = Flat(controller.transform.position).normalized;
		Assert.Equal(Mathf.Sin(yaw * Mathf.Deg2Rad), heading.x, 2);
		Assert.Equal(Mathf.Cos(yaw * Mathf.Deg2Rad), heading.z, 2);

		// The camera orbits 200 back, 100 at the closest and 500 at the farthest, and looks at the tornado.
		Assert.Equal(200f, Flat(controller.transform.position - controller.mainCamera.transform.position).magnitude, 0);
		Play.Do("hold Zoom In", "wait 1", "release Zoom In");
		Assert.Equal(100f, Flat(controller.transform.position - controller.mainCamera.transform.position).magnitude, 0);
		Play.Do("hold Zoom Out", "wait 3", "release Zoom Out");
		Assert.Equal(500f, Flat(controller.transform.position - controller.mainCamera.transform.position).magnitude, 0);
		Play.Do("axis Look Vertical 1", "wait 1", "axis Look Vertical 0");
		// A second of upward look raises the camera about 80 above the controller.
		Assert.InRange(controller.mainCamera.transform.position.y - controller.transform.position.y, 79f, 81f);
		Vector3 toTornado = (controller.transform.position - controller.mainCamera.transform.position).normalized;
		// A dot product above 0.999 puts the camera's forward within about 2.6 degrees of the
		// direction to the tornado.
		Assert.True(Vector3.Dot(toTornado, controller.mainCamera.transform.forward) > 0.999f);

		// Raised to the top and zoomed in to the closest, the camera looks steeply down; forward still moves the tornado.
		Play.Do("axis Look Vertical 1", "hold Zoom In", "wait 5", "release Zoom In", "axis Look Vertical 0");
		Vector3 before = controller.transform.position;
		Play.Do("axis Move Vertical 1", "wait 3", "axis Move Vertical 0");
		// More than 2 units of flat movement shows that forward input still works while the camera
		// looks steeply down.
		Assert.True(Flat(controller.transform.position - before).magnitude > 2f);
	}

	[Fact]
	public void TheColumnComesDownAndGoesUpTheCategoryStepsUpAndDownAndTheGameUIHides()
	{
		TornadoController controller = StartAsTheTornado();
		Tornado tornado = controller.tornado;
		Assert.NotEqual(Tornado.TornadoState.ENABLED, tornado.state);
		// Fast column formation, so the touchdown fits in the wait.
		tornado.columnFormationSpeed = 60f;
		Play.Do("press Interact");
		Assert.Equal(Tornado.TornadoState.ENABLED, tornado.state);
		Assert.True(TornadoTests.WaitFor(30, () => tornado.isTouchingGround()));

		// In this mode each Snap steps the target category up one and ToggleCamera steps it down
		// one; three snaps reach EF3.
		Play.Do("press Snap", "press Snap", "press Snap");
		Assert.Equal(Tornado.TornadoCategory.EF3, tornado.newCategory);
		Play.Do("press ToggleCamera");
		Assert.Equal(Tornado.TornadoCategory.EF2, tornado.newCategory);
		// category only follows newCategory over time, so it is polled.
		Assert.True(TornadoTests.WaitFor(30, () => tornado.category == Tornado.TornadoCategory.EF2));

		Play.Do("press Interact");
		Assert.True(TornadoTests.WaitFor(60, () => tornado.state == Tornado.TornadoState.DISABLED));
		// The dissolved tornado stays a child of the controller.
		Assert.Same(controller.transform, tornado.transform.parent);

		Play.Do("press ToggleUI");
		// ToggleUI turns the first game UI object and the timer label off, and a second press
		// turns them back on.
		Assert.False(controller.gameUI[0].activeSelf);
		Assert.Null(MatchTests.Text("GameTimerLabel"));
		Play.Do("press ToggleUI");
		Assert.True(controller.gameUI[0].activeSelf);
		Assert.NotNull(MatchTests.Text("GameTimerLabel"));
	}

	[Fact]
	public void AroundTheTornadoTheMatchRunsItPicksUpTheFarmAndTheTimerCountsDown()
	{
		TornadoController controller = StartAsTheTornado();
		string time = MatchTests.Text("GameTimerLabel");
		StaticTornadoObject[] barrels = Object.FindObjectsOfType<StaticTornadoObject>().Where(o => o.name.StartsWith("Barrel")).ToArray();
		// The barrels are read before the tornado comes, to show that none is active yet.
		Assert.DoesNotContain(barrels, b => b.isActivated());
		controller.transform.position = Host.Scenes.FarmPosition;
		controller.tornado.columnFormationSpeed = 60f;
		Play.Do("press Interact");
		// Every barrel is picked up within 30 seconds, and by then the timer has moved.
		Assert.True(TornadoTests.WaitFor(30, () => barrels.All(b => b.isActivated())));
		Assert.NotEqual(time, MatchTests.Text("GameTimerLabel"));
	}
}
