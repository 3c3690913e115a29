/*
 * Moves the object onto the active terrain's surface plus terrainOffset in Awake and, unless
 * destroyAtStart removes the component, again every frame in Update.
 */
using UnityEngine;

public class SnapToTerrain : MonoBehaviour
{
    public float terrainOffset;
    public bool destroyAtStart = true;

    private void Awake()
    {
        // SampleHeight returns a height relative to the terrain, so the terrain's own world y is
        // added to get a world position.
        transform.position = new Vector3(transform.position.x, Terrain.activeTerrain.SampleHeight(transform.position) + Terrain.activeTerrain.transform.position.y + terrainOffset, transform.position.z);
        if (destroyAtStart)
        {
            Destroy(this);
        }
    }

    void Update()
    {
        transform.position = new Vector3(transform.position.x, Terrain.activeTerrain.SampleHeight(transform.position) + Terrain.activeTerrain.transform.position.y + terrainOffset, transform.position.z);
    }
}
