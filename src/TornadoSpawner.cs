using UnityEngine;

/// <summary>
/// Keeps tornadoCount tornadoes of its prefab and type alive around itself, each with
/// surroundTornadoCount SURROUND tornadoes attached to it (linked by its photon view id).
/// Spawned tornadoes carry this spawner's instance id, so GameController calls
/// checkTornadoesCount when one of them is removed.
/// </summary>
public class TornadoSpawner : MonoBehaviour {

	public GameObject tornadoPrefab;
	public int tornadoCount = 1;
	public float spawnRadius = 0f;
	public Tornado.TornadoType tornadoType = Tornado.TornadoType.REAL;
	public int surroundTornadoCount = 0;
	public float surroundRadius = 300f;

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
			if (tornado != null && tornado.spawnerId == GetInstanceID() && tornado.tornadoType != Tornado.TornadoType.SURROUND) {
				count++;
			}
		}
		for (int i = count; i < tornadoCount; i++) {
			Tornado tornado = spawnTornado(transform.position, spawnRadius, tornadoType);
			for (int j = 0; j < surroundTornadoCount; j++) {
				Tornado surround = spawnTornado(tornado.transform.position, surroundRadius, Tornado.TornadoType.SURROUND);
				surround.attachedTornadoPhotonId = tornado.photonView.viewID;
				surround.surroundTornadoLayerIndex = j + 1;
			}
		}
	}

	private Tornado spawnTornado (Vector3 centre, float radius, Tornado.TornadoType type) {
		Vector2 offset = Random.insideUnitCircle * radius;
		Vector3 position = centre + new Vector3(offset.x, 0, offset.y);
		Tornado tornado = PhotonNetwork.Instantiate(tornadoPrefab.name, position, tornadoPrefab.transform.rotation, 0).GetComponent<Tornado>();
		// Set before the tornado's Start, which rolls its values by type.
		tornado.tornadoType = type;
		tornado.spawnerId = GetInstanceID();
		// Registered at once, so a second check before the tornado's Start counts it.
		GameController.Instance.addTornado(tornado);
		return tornado;
	}
}
