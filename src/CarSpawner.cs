using UnityEngine;

/// <summary>
/// Creates the networked car once per spawn point, or every time for a respawn point.
/// </summary>
public class CarSpawner : MonoBehaviour {

    public GameObject carPrefab;
    public PunTeams.Team team;

    public bool isRespawner = false;
    // If it's not a respawn point, has the car already been spawned?
    private bool hasSpawn = false;

    // Used for spawn positions
    public int playerIndex = 1;

    // Use this for initialization
    void Start () {
        if (!isRespawner)
        {
            // Only first-spawn points register with GameController; respawners are called some
            // other way.
            GameController.Instance.addCarSpawner(this);
        }
    }
	
	public void spawnCar () {
            if (carPrefab != null)
            {
                // A spawn point creates at most one car; a respawner creates one on every call.
                if (isRespawner || !hasSpawn)
                {
                    hasSpawn = true;
                    // PhotonNetwork.Instantiate finds the prefab by name, and this client owns the
                    // new car.
                    CarTornado newCar = PhotonNetwork.Instantiate(carPrefab.name, transform.position, transform.rotation, 0).GetComponent<CarTornado>();
                    GameController.Instance.setCar(newCar);
                }
            }
    }

}
