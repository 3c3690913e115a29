/*
 * Drives the Demo scene through one long test. The showroom camera eases between its stored
 * positions, and space swaps the first-person and car cameras. Throttle, Q and space then set the
 * car's flags, brake torque and exhaust particles. Finally the test counts the networked boxes and
 * checks their heights once they have settled.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DemoTests
{
	[Fact]
	public void TheDemoLeftoversEaseTheCameraSwapCamerasRunTheCarsInputsAndSmokeAndSpawnBoxesInARoom()
	{
		Play.Begin("Demo");
		Transform camera = GameObject.Find("Main Camera").transform;
		DemoCameraController showroom = Object.FindObjectOfType<DemoCameraController>();
		// Six seconds of play lets the camera's easing finish, and the check accepts up to 0.1
		// units from the target position.
		Play.Do("click NextPosition", "wait 6");
		Assert.InRange(Vector3.Distance(camera.position, showroom.Positions[1].position), 0f, 0.1f);
		// Position 1 stepped back twice must land on index 2, so stepping back from index 0 wraps
		// to a later entry rather than stopping.
		Play.Do("click PreviousPosition", "click PreviousPosition", "wait 6");
		Assert.InRange(Vector3.Distance(camera.position, showroom.Positions[2].position), 0f, 0.1f);

		Play.Do("press space");
		Assert.NotNull(GameObject.Find("FirstPersonCamera"));
		Assert.Null(GameObject.Find("CarCamera"));

		CarController car = Object.FindObjectOfType<CarController>();
		ParticleSystem exhaust = GameObject.Find("Exhaust").GetComponent<ParticleSystem>();
		// The throttle axis, Q and a held space run together for a tenth of a second before the
		// car's flags, torque and exhaust are read.
		Play.Do("axis Vertical 1", "press Q", "hold space", "wait 0.1");
		Assert.True(car.awd && car.brake && !car.abs);
		Assert.Equal(car.maxBrakeTorque, car.brakeTorque);
		Assert.Equal(5f, exhaust.main.startSpeed.constant, 3);
		Assert.Equal(25f, exhaust.emission.rate.constantMax, 3);
		Assert.NotNull(GameObject.Find("CarCamera"));
		Play.Do("release space", "wait 0.1");
		Assert.False(car.brake);

		// The scene joined a room at its start: the master client's boxes have fallen onto the ground.
		Assert.True(PhotonNetwork.inRoom);
		PhotonView[] boxes = Object.FindObjectsOfType<PhotonView>().Where(view => view.name.StartsWith("Physics Box")).ToArray();
		Assert.Equal(6, boxes.Length);
		// Each box's height must lie between 0.5 and 3.4, which places it near the ground.
		Assert.All(boxes, box => Assert.InRange(box.transform.position.y, 0.5f, 3.4f));
	}
}
