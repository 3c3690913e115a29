/*
 * Fades a boundary object's tint in as the local player nears one edge of the playable square.
 * Start takes the material, sets the fade range from the map size and schedules UpdateAlpha every
 * half second. UpdateAlpha measures the player's distance to the edge named by direction and
 * writes the resulting alpha into the material's _TintColor. While the snapshot camera is up, the
 * edge is hidden.
 */
using UnityEngine;

public class MapLimit : MonoBehaviour {

    public enum Direction
    {
        NORTH, EAST, SOUTH, WEST
    }

    public GameController gameController;
    public Direction direction;
    private Material material;
    private float alphaDistance = 100f;
    /// <summary>
    /// Starts large so the edge stays transparent until a local player exists to measure from.
    /// </summary>
    private float distance = 1000f;

    void Start () {
        material = GetComponent<Renderer>().material;
        alphaDistance = gameController.mapSquareSize / 100;
        InvokeRepeating("UpdateAlpha", 1f, 0.5f);
	}

    void UpdateAlpha()
    {
        if (gameController.getLocalPlayer() != null)
        {
            switch (direction)
            {
                case Direction.NORTH:
                    // The playable rectangle's y axis holds world z, so north and south compare
                    // against position.z.
                    distance = Mathf.Abs(gameController.getPlayableSquare().yMax - gameController.getLocalPlayer().transform.position.z);
                    break;
                case Direction.EAST:
                    distance = Mathf.Abs(gameController.getPlayableSquare().xMax - gameController.getLocalPlayer().transform.position.x);
                    break;
                case Direction.SOUTH:
                    distance = Mathf.Abs(gameController.getPlayableSquare().yMin - gameController.getLocalPlayer().transform.position.z);
                    break;
                case Direction.WEST:
                    distance = Mathf.Abs(gameController.getPlayableSquare().xMin - gameController.getLocalPlayer().transform.position.x);
                    break;
            }
        }
        Color alphaColor = material.GetColor("_TintColor");
        // Alpha rises linearly from 0 at alphaDistance away to 1 at the edge: with alphaDistance
        // 20 and distance 5, (20 - 5) / 20 = 0.75; beyond 20 units it clamps to 0.
        alphaColor.a = Mathf.Max(0f, Mathf.Min(1f, (alphaDistance - distance) / alphaDistance));
        if (gameController.snapshotScript.isCameraUp())
            alphaColor.a = 0f;
        material.SetColor("_TintColor", alphaColor);
    }
}
