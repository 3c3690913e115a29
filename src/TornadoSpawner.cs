using UnityEngine;

/// <summary>
/// Keeps tornadoCount tornadoes of its prefab alive around itself. Spawned tornadoes carry this
/// spawner's instance id, so GameController calls checkTornadoesCount when one of them is removed.
/// </summary>
public class TornadoSpawner : MonoBehaviour {

	public GameObject tornadoPrefab;
	public int tornadoCount = 1;
	public float spawnRadius = 0f;

	void Start () {
		GameController.Instance.addTornadoSpawner(this);
	}

	public void spawnTornados () {
		checkTornadoesCount();
	}

	public void checkTornadoesCount () {
		// Tornadoes are networked objects, so only the master client creates them.
		if (!PhotonNetwork.isMasterClient) {
			return;
		}
		int count = 0;
		foreach (Tornado tornado in GameController.Instance.getTornados()) {
			if (tornado != null && tornado.spawnerId == GetInstanceID()) {
				count++;
			}
		}
		for (int i = count; i < tornadoCount; i++) {
			spawnTornado();
		}
	}

	private void spawnTornado () {
		Vector2 offset = Random.insideUnitCircle * spawnRadius;
		Vector3 position = transform.position + new Vector3(offset.x, 0, offset.y);
		Tornado tornado = PhotonNetwork.Instantiate(tornadoPrefab.name, position, Quaternion.identity, 0).GetComponent<Tornado>();
		tornado.spawnerId = GetInstanceID();
		// Registered at once, so a second check before the tornado's Start counts it.
		GameController.Instance.addTornado(tornado);
	}
}
