using UnityEngine;

/// <summary>
/// Places entityCount copies of its prefabs (animals and the like) around itself when the match
/// starts.
/// </summary>
public class EntitySpawner : MonoBehaviour {

	public GameObject[] entityPrefabs;
	public int entityCount = 1;
	public float spawnRadius = 0f;

	void Start () {
		GameController.Instance.addEntitySpawner(this);
	}

	public void spawnEntities () {
		for (int i = 0; i < entityCount; i++) {
			Vector2 offset = Random.insideUnitCircle * spawnRadius;
			Vector3 position = transform.position + new Vector3(offset.x, 0, offset.y);
			GameObject prefab = entityPrefabs[Random.Range(0, entityPrefabs.Length)];
			Instantiate(prefab, position, Quaternion.Euler(0, Random.Range(0f, 360f), 0));
		}
	}
}
