using System;

/// <summary>
/// One cell of the procedural map grid. Serialized with JsonUtility inside ProceduralCellsArray.
/// </summary>
[Serializable]
public class ProceduralCell {

	public ProceduralMap.MapConstruction construction;
	public ProceduralMap.MapRoad road;
	public ProceduralMap.MapBiome biome;
	public bool isWater;
	public bool isBridge;
}
