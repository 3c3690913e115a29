using UnityEngine;

// This script applies a backup terrain data to the terrain. Needed because terrains are static assets

public class TerrainBackup : MonoBehaviour
{
	public TerrainData backupTerrainData;
	
	void Awake ()
	{		
		if (GetComponent<Terrain>() == null) { Debug.LogError ("No terrain on GameObject: " + gameObject); return; }

		// Instantiate a copy so runtime height edits land on the copy, never on the backup asset.
		TerrainData terrainData = Instantiate(backupTerrainData);
		GetComponent<Terrain>().terrainData = terrainData;
		// Terrain and collider must share one data object or collisions drift from the visible
		// heights.
		GetComponent<TerrainCollider>().terrainData = terrainData;
	}
}
