/*
 * A cloud that drifts with GameController's wind and eases its scale toward a target that
 * updateCloudScale sets again every 20 seconds. Its collider is on only within fog distance of the
 * local player or tornado controller. It destroys itself once outside mapSize. initLocalScale sets
 * the base size that every target is scaled from.
 */
using UnityEngine;

public class SkyCloud : MonoBehaviour {

    private GameController gameController;
    private Collider cloudCollider;

    private float scaleTimer;
    private float playerDistance;
    /// <summary>
    /// initScale is the base from initLocalScale; actualScale and newScale are the two ends of the
    /// current scale lerp.
    /// </summary>
    private Vector3 initScale = Vector3.one;
    private Vector3 newScale = Vector3.one;
    private Vector3 actualScale = Vector3.one;

    /// <summary>
    /// In clear weather, a nearest tornado at or beyond this distance sets the target scale to
    /// zero.
    /// </summary>
    private float maxDistance = 5000;
    private Vector2 windDirection = Vector2.zero;
    private float scaleDurationTime = 60;
    private float nearestTornadoDistance = -1;
    public Vector3 mapSize = Vector3.zero;

    // Use this for initialization
    void Start () {
        cloudCollider = GetComponentInChildren<Collider>();
        if (GameController.Instance != null) {
            gameController = GameController.Instance;
            // A random first delay of 0 to 20 seconds spreads the clouds' rescans across time;
            // after that each cloud rescans every 20 seconds.
            InvokeRepeating("updateCloudScale", Random.Range(0f, 20f), 20);
        } else {
            this.enabled = false;
        }
	}

    public void initLocalScale() {
        initScale = actualScale = newScale = this.transform.localScale;
    }

    void Update()
    {
        if (gameController == null)
        {
            return;
        }

        scaleTimer += Time.deltaTime;
        // Drift per frame is wind direction times wind speed times 0.2 times frame time; the
        // wind's y component moves the cloud along world Z.
        windDirection = gameController.windDirection * Time.deltaTime * gameController.windSpeed * 0.2f;
        transform.position = new Vector3(transform.position.x + windDirection.x, transform.position.y, transform.position.z + windDirection.y);
        // Rescans every 20 seconds reset scaleTimer, so the lerp reaches at most 20/60, one third
        // of the way, before the target changes.
        transform.localScale = Vector3.Lerp(actualScale, newScale, (scaleTimer / scaleDurationTime));

        if (gameController.getLocalPlayer() != null)
        {
            // With neither a local player nor a controller, the last measured distance is kept.
            playerDistance = Vector3.Distance(gameController.getLocalPlayer().transform.position, transform.position);
        }
        else if (gameController.getLocalTornadoController() != null)
        {
            playerDistance = Vector3.Distance(gameController.getLocalTornadoController().transform.position, transform.position);
        }

        if (playerDistance > RenderSettings.fogEndDistance)
        {
            cloudCollider.enabled = false;
        }
        else
        {
            cloudCollider.enabled = true;
        }

        // Bounds are measured from the world origin, on X and Z only.
        if (Mathf.Abs(transform.position.x) > mapSize.x || Mathf.Abs(transform.position.z) > mapSize.z)
        {
            Destroy(this.gameObject);
        }
    }

    public void updateCloudScale () {
        // A cloud made during the match is rescanned by its generator before its own Start.
        gameController = GameController.Instance;
        if(gameController == null) {
            return;
        }

        nearestTornadoDistance = -1;
        // -1 means no tornado found yet; null entries are skipped.
        foreach(Tornado tornado in GameController.Instance.getTornados()) {
            if(tornado != null) {
                float tempDist = Vector3.Distance (transform.position, tornado.transform.position);
                if(nearestTornadoDistance == -1 || tempDist < nearestTornadoDistance) {
                    nearestTornadoDistance = tempDist;
                }
            }
        }
        scaleTimer = 0;
        // The current scale becomes the new lerp start, so changing the target causes no jump.
        actualScale = transform.localScale;
        if (gameController.weatherIndex == GlobalValues.WEATHER_CLEAR)
        {
            // The scale factor is 1 minus distance divided by 5000, capped at 5000, e.g. a tornado
            // at 1000 gives 0.8 of initScale and 5000 or more gives 0.
            newScale = initScale * (1 - (Mathf.Min(maxDistance, nearestTornadoDistance) / maxDistance));
        }
        else {
            newScale = initScale;
        }
    }
}
