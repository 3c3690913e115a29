/*
 * Keeps only the terrain tiles near the player active. Start finds tiles named with the prefix
 * plus "x{x}_z{z}" for x and z from -maxAxisValue to maxAxisValue and stores them by "x_z". A
 * coroutine then maps the player position to a tile index every two seconds and calls loadTerrains
 * only when that index changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TerrainStreamer : MonoBehaviour 
{
	public Transform player;

	public int xIndex;
	public int zIndex;
	public int maxAxisValue = 2;

	public int terrainSize = 1024;
	public string terrainNamePrefix = "Test Terrain_";
	public int axisActiveOffset = 1;
	private int lastXIndex = 1024;
	private int lastZIndex = 1024;

	private Dictionary<string, GameObject> terrainDictionary = new Dictionary<string, GameObject>();

	void Start ()
	{
		for (int x = -maxAxisValue; x <= maxAxisValue; x++)
		{
			for (int z = -maxAxisValue; z <= maxAxisValue; z++)
			{
				// Keys are "x_z"; a tile GameObject.Find cannot locate is left out.
				GameObject terrain = GameObject.Find (terrainNamePrefix + "x" + x + "_z" + z);
				if (terrain != null)
					terrainDictionary[x + "_" + z] = terrain;
			}
		}

		StartCoroutine ("updatePosition");
	}
	
	IEnumerator updatePosition ()
	{
		while (true)
		{
			// terrainSize marks "no tile found yet". For example, with size 1024 and x = 1600, i =
			// 0 and i = 1 fail (512, 1536) and i = 2 passes (2560), giving xIndex 2. If the player
			// is beyond every ring, the index stays at terrainSize. With no player, the index is
			// 0.
			xIndex = terrainSize;
			zIndex = terrainSize;

			Vector3 position = Vector3.zero;

			if (player != null)
			{
				position = player.position;
			}
			
			for (int i = 0; i <= maxAxisValue; i++)
			{
				if (xIndex == terrainSize && Mathf.Abs (position.x) < terrainSize * (i + 0.5f))
				{
					if (position.x < 0)
						xIndex = -i;
					else
						xIndex = i;
				} 

				if (zIndex == terrainSize && Mathf.Abs (position.z) < terrainSize * (i + 0.5f))
				{
					if (position.z < 0)
						zIndex = -i;
					else
						zIndex = i;
				}
			}

			if (lastXIndex != xIndex || lastZIndex != zIndex)
			{
				loadTerrains ();
			}

			yield return new WaitForSeconds (2.0f);
		}
	}

	private void loadTerrains ()
	{
		lastXIndex = xIndex;
		lastZIndex = zIndex;

		for (int x = -maxAxisValue; x <= maxAxisValue; x++)
		{
			for (int z = -maxAxisValue; z <= maxAxisValue; z++)
			{
				if (terrainDictionary.ContainsKey (x + "_" + z))
				{
					// A tile stays active when it lies within axisActiveOffset of the player's
					// tile on both axes. With offset 1 and player tile (2, 0), tile (1, 1) is
					// active and tile (0, 0) is not.
					if (Mathf.Abs (x - xIndex) > axisActiveOffset || Mathf.Abs (z - zIndex) > axisActiveOffset)
					{
						terrainDictionary[x + "_" + z].SetActive (false);
					}
					else
					{
						terrainDictionary[x + "_" + z].SetActive (true);
					}
				}
			}
		}
	}
}
