/*
 * Fills the area around this object with cloudCount clouds at Start, then adds one per frame while
 * its child count is below cloudCount. Each cloud gets a random prefab, position, size and yaw,
 * becomes a child of this object, and gets a SkyCloud with the same mapSize. Its random size is
 * recorded as the base scale.
 */
using UnityEngine;

public class SkyCloudsGenerator : MonoBehaviour {

    public float cloudMinHeight = 100f;
    public float cloudMaxHeight = 300f;
    public float cloudMinWidth = 100f;
    public float cloudMaxWidth = 500f;
    public int cloudCount = 500;

    public GameObject[] cloudPrefabs = new GameObject[0];
    public Vector3 mapSize = Vector3.zero;

    void Start () {
		for (int i = 0; i < cloudCount; i++) {
			// Passing -1 skips the extra scaling, so the first clouds appear at their full random
			// size.
			generateNewCloud (-1, Vector3.zero);
		}
	}

    void Update()
    {
        if(transform.childCount < cloudCount)
        {
            // Replacements pass 0, which scales the new cloud to zero; updateCloudScale then
            // starts it growing from nothing toward its target.
            generateNewCloud(0, Vector3.zero);
        }
    }

    private void generateNewCloud(float initScale, Vector3 initposition)
    {
        // Both callers pass zero, so the position is always random, within plus or minus mapSize
        // on each axis around this object.
        if (initposition == Vector3.zero)
        {
            initposition = new Vector3(transform.position.x + Random.Range(-mapSize.x, mapSize.x), transform.position.y + Random.Range(-mapSize.y, mapSize.y), transform.position.z + Random.Range(-mapSize.z, mapSize.z));
        }
        GameObject cloudObject = GameObject.Instantiate(cloudPrefabs[Random.Range(0, cloudPrefabs.Length)], initposition, Quaternion.identity);
        cloudObject.transform.localScale = new Vector3(Random.Range(cloudMinWidth, cloudMaxWidth), Random.Range(cloudMinHeight, cloudMaxHeight), Random.Range(cloudMinWidth, cloudMaxWidth));
        // Height is capped at the smallest of the three sizes, e.g. 300×250×200 becomes
        // 300×200×200.
        cloudObject.transform.localScale = new Vector3(cloudObject.transform.localScale.x, Mathf.Min(cloudObject.transform.localScale.x, cloudObject.transform.localScale.y, cloudObject.transform.localScale.z), cloudObject.transform.localScale.z);
        cloudObject.transform.eulerAngles = new Vector3(cloudObject.transform.eulerAngles.x, Random.Range(0, 360), cloudObject.transform.eulerAngles.z);
        cloudObject.transform.parent = transform;
        SkyCloud skyCloudScript = cloudObject.AddComponent<SkyCloud>();
        skyCloudScript.mapSize = mapSize;
        // Called after the random size is set and before the optional scaling, so the full size
        // becomes the cloud's base scale.
        skyCloudScript.initLocalScale();
        if (initScale != -1)
        {
            cloudObject.transform.localScale *= initScale;
            skyCloudScript.updateCloudScale();
        }
    }
}
