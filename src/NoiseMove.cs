/*
 * Drifts a tornado across the terrain with the wind. Each frame it either follows the global wind
 * at 80% of its speed, or pushes its own target direction and speed into the global wind. It then
 * eases direction and speed toward those targets, moves in x/z and snaps its height to the terrain
 * under the tornado column. A real tornado that leaves the playable square is brought to its end.
 */
using UnityEngine;

public class NoiseMove : MonoBehaviour
{
    public Vector2 targetDirection = Vector2.zero;
    public float targetMaxSpeed, currentSpeed;
    public Vector2 currentDirection = Vector2.zero;
    /// <summary>
    /// Blend rate per second for speed; direction blends at a quarter of this rate.
    /// </summary>
    public float acceleration = 0.002f;
    public bool useGeneralWindDirection = true;

    private Tornado tornado;

    void Start()
    {
        tornado = GetComponent<Tornado>();
        if (useGeneralWindDirection)
        {
            currentDirection = GameController.Instance.windDirection;
        }
        else
        {
            currentDirection = targetDirection;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (useGeneralWindDirection)
        {
            targetDirection = GameController.Instance.windDirection;
            targetMaxSpeed = GameController.Instance.windSpeed * 0.8f;
        }
        else
        {
            GameController.Instance.windDirection = targetDirection;
            GameController.Instance.windSpeed = targetMaxSpeed;
        }

        // The blend factor is rate times frame time: with 0.002 at 60 fps, direction moves 0.002 *
        // 0.25 / 60, about 0.0008%, of the gap per frame.
        currentDirection = Vector3.Lerp(currentDirection, targetDirection, acceleration * 0.25f * Time.deltaTime);
        // The move uses currentSpeed from the previous frame, since speed is blended further down.
        updatePosition(currentDirection, true);

        if (GetComponent<Tornado>().tornadoType == Tornado.TornadoType.REAL)
        {
            // The rectangle's y bounds are compared against world z.
            if (transform.position.x > GameController.Instance.getPlayableSquare().xMax || transform.position.x < GameController.Instance.getPlayableSquare().xMin
                || transform.position.z > GameController.Instance.getPlayableSquare().yMax || transform.position.z < GameController.Instance.getPlayableSquare().yMin)
            {
                if (GetComponent<Tornado>().state == Tornado.TornadoState.ENABLED)
                {
                    // An enabled tornado is pushed to at least 80% of its duration; one still
                    // growing is disabled outright.
                    GetComponent<Tornado>().timer = Mathf.Max(GetComponent<Tornado>().timer, GetComponent<Tornado>().durationTime * 0.8f);
                }
                else if (GetComponent<Tornado>().state == Tornado.TornadoState.GROWING)
                {
                    GetComponent<Tornado>().disableTornadoRPC();
                }
            }
        }

        currentSpeed = Mathf.Lerp(currentSpeed, targetMaxSpeed, acceleration * Time.deltaTime);
        // SampleHeight is relative to the terrain, so the terrain's own y is added to get world
        // height.
        transform.position = new Vector3(transform.position.x,
                                                (Terrain.activeTerrain.SampleHeight(tornado.tornadoColumn.transform.position) + Terrain.activeTerrain.transform.position.y),
                                                transform.position.z);
    }

    private void updatePosition(Vector2 direction, bool positiveDirection)
    {
        if (positiveDirection)
        {
            transform.position += new Vector3(direction.x, 0, direction.y) * Time.deltaTime * currentSpeed;
        }
        else
        {
            transform.position -= new Vector3(direction.x, 0, direction.y) * Time.deltaTime * GameController.Instance.maxWindSpeed;
        }
    }

    public void generateRandomProperties()
    {
        targetMaxSpeed = UnityEngine.Random.Range(GameController.Instance.minWindSpeed, GameController.Instance.maxWindSpeed);
        // Each component is drawn from -1 to 1 with no normalising, so length scales drift speed:
        // (1, 1) moves about 1.41 times currentSpeed.
        targetDirection = new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
    }

    public Vector3 getCurrentDirectionInVector3()
    {
        return new Vector3(currentDirection.x, 0, currentDirection.y);
    }
}
