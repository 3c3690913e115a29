/*
 * Moves the tornado's object along the last direction given by input, easing its speed up or down
 * and keeping it inside the game's playable rectangle and on the terrain. inputDirection picks the
 * target speed, choosing the category-scaled deployed speed when the tornado is enabled and the
 * undeployed speed otherwise. updateSpeed recomputes the deployed value from the tornado's
 * category. Each frame the resulting speed is also copied to the tornado's NoiseMove.
 */
using UnityEngine;
using Rewired;

public class TornadoMove : MonoBehaviour
{
    private TornadoController tornadoController;

    public float undeployedSpeed = 1;
    public float deployedSpeed = 1;
    /// <summary>
    /// Deployed speed scaled by category, written only by updateSpeed.
    /// </summary>
    private float categoryeployedSpeed = 1;
    public float currentSpeed;

    /// <summary>
    /// Kept after input stops, so the tornado coasts in that direction while its speed decays.
    /// </summary>
    private Vector3 targetDirection = Vector3.zero;
    private bool decreaseSpeed = true;
    public float targetMaxSpeed = 1f;
    /// <summary>
    /// Per-frame step as a fraction of targetMaxSpeed: with 0.002 it takes 500 frames to go from 0
    /// to full, so the ramp depends on frame rate.
    /// </summary>
    public float acceleration = 0.002f;

    void Start()
    {
        tornadoController = GetComponent<TornadoController>();
        updateSpeed();
    }
    
    void Update()
    {
        transform.position += targetDirection * Time.deltaTime * currentSpeed;

        // Rect x is compared with world x and rect y with world z. Leaving the rectangle undoes
        // the whole step, so the tornado stops at the edge instead of sliding along it.
        if (transform.position.x > GameController.Instance.getPlayableSquare().xMax || transform.position.x < GameController.Instance.getPlayableSquare().xMin ||
            transform.position.z > GameController.Instance.getPlayableSquare().yMax || transform.position.z < GameController.Instance.getPlayableSquare().yMin)
        {
            transform.position -= targetDirection * Time.deltaTime * currentSpeed;
        }

        if (decreaseSpeed == true)
            currentSpeed = Mathf.Max(0, currentSpeed - targetMaxSpeed * acceleration);
        else
            currentSpeed = Mathf.Min(targetMaxSpeed, currentSpeed + targetMaxSpeed * acceleration);

        tornadoController.tornado.GetComponent<NoiseMove>().currentSpeed = currentSpeed;

        // SampleHeight is relative to the terrain, so the terrain's own y is added to get a world
        // height under the column.
        transform.position = new Vector3(transform.position.x, Terrain.activeTerrain.SampleHeight(tornadoController.tornado.tornadoColumn.transform.position) + Terrain.activeTerrain.transform.position.y, transform.position.z);

    }

    public void inputDirection(Vector2 direction)
    {
        // Inputs of 0.5 or less count as released and start deceleration; a full diagonal reaches
        // about 1.41.
        if (direction.magnitude > 0.5f)
        {
            decreaseSpeed = false;
            // A null tornado falls to the undeployed speed.
            if (tornadoController.tornado != null && tornadoController.tornado.state == Tornado.TornadoState.ENABLED)
                targetMaxSpeed = categoryeployedSpeed;
            else
                targetMaxSpeed = undeployedSpeed;

            // The direction is used unnormalized, so its length also scales the movement.
            targetDirection = new Vector3(direction.x, 0, direction.y);
        }
        else
            decreaseSpeed = true;
    }

    public void updateSpeed()
    {
        // Scales from the full deployedSpeed at EF0 down by 0.1 per category to half at EF5
        // (deployedSpeed 10 at EF3 gives 7). Any other value leaves the previous speed in place.
        switch (tornadoController.tornado.newCategory)
        {
            case Tornado.TornadoCategory.EF0:
                categoryeployedSpeed = deployedSpeed * 1;
                break;
            case Tornado.TornadoCategory.EF1:
                categoryeployedSpeed = deployedSpeed * 0.9f;
                break;
            case Tornado.TornadoCategory.EF2:
                categoryeployedSpeed = deployedSpeed * 0.8f;
                break;
            case Tornado.TornadoCategory.EF3:
                categoryeployedSpeed = deployedSpeed * 0.7f;
                break;
            case Tornado.TornadoCategory.EF4:
                categoryeployedSpeed = deployedSpeed * 0.6f;
                break;
            case Tornado.TornadoCategory.EF5:
                categoryeployedSpeed = deployedSpeed * 0.5f;
                break;
        }
    }
}
