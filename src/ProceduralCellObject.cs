using UnityEngine;

/// <summary>
/// The cell prefab of the procedural map. It holds its cell's data and, once the finished map is
/// shown, reports itself loaded to the ProceduralMap.
/// </summary>
public class ProceduralCellObject : MonoBehaviour {

	public string roadName;
	public int roadNumber;

	private ProceduralCell cell;

	public void setValues (ProceduralCell cell) {
		this.cell = cell;
	}

	void Start () {
		ProceduralMap map = FindObjectOfType<ProceduralMap>();
		// The same kinds that ProceduralMap counts as totals.
		if (cell.road != ProceduralMap.MapRoad.None) {
			map.roadLoaded();
		} else if (cell.construction == ProceduralMap.MapConstruction.Urban) {
			map.buildingLoaded();
		} else if (cell.construction == ProceduralMap.MapConstruction.Park) {
			map.parkLoaded();
		} else if (cell.construction == ProceduralMap.MapConstruction.Parking) {
			map.parkingLoaded();
		}
	}
}
