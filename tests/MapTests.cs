/*
 * Tests the procedurally built city, the CSV and JSON forms of its grid, and terrain tile
 * streaming and the map display in the free roaming level. The city test seeds Unity's random
 * generator and reads the generated cells under cellsRoot. It checks each cell's position, its
 * plane colour by name, and the names and numbers of the road cells. Shown looks a terrain tile up
 * by its x and z in the object name, which the streaming tests use to see which tiles exist around
 * the player.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

public class MapTests
{
	/// <summary>
	/// Expected plane colour for each cell name; any cell whose name is not listed has its colour
	/// left unchecked.
	/// </summary>
	static readonly Dictionary<string, Color> cellColours = new Dictionary<string, Color> {
		{ "Road", Color.cyan }, { "Urban", Color.red }, { "Suburban", Color.grey }, { "CBD", Color.black }, { "Park", Color.green },
		{ "Parking", Color.yellow }, { "Barn", Color.white }, { "Monument", Color.blue }, { "Water", new Color(0.2f, 0.2f, 0.7f) }
	};

	[Fact]
	public void TheCityIsBuiltCellByCellWithItsRoadsNamedAndNumberedOnTheirCells()
	{
		// The fixed seed makes the same city on each run, so the cell count and road checks see
		// the same layout.
		Random.InitState(15);
		Play.Begin(Scenes.ProceduralCity);
		ProceduralMap map = Object.FindObjectOfType<ProceduralMap>();
		int size = map.getInitialRows();
		Assert.Equal(size, map.getInitialColumns());
		// The root sits at -size*6 on x and z, half of size cells of 12 units, which centres the
		// square city on the origin.
		Assert.Equal(new Vector3(-size * 6f, 0f, -size * 6f), map.cellsRoot.position);

		Play.Do("wait 4");
		Transform cells = map.cellsRoot;
		Assert.False(cells.gameObject.activeSelf);
		Assert.InRange(cells.childCount, 100, 130);
		int roads = 0;
		for (int i = 0; i < cells.childCount; i++)
		{
			Transform cell = cells.GetChild(i);
			// Cells line up at x = -size*6 and step 12 units in z from one cell in: with size 120,
			// child 0 sits at z = -720 + 12 = -708.
			Assert.Equal(new Vector3(-size * 6f, 0f, -size * 6f + 12f * (i + 1)), cell.position);
			Color colour;
			if (cellColours.TryGetValue(cell.name, out colour))
				Assert.Equal(colour, cell.Find("Plane").GetComponent<Renderer>().material.color);
			if (cell.name != "Road")
				continue;
			roads++;
			ProceduralCellObject road = cell.GetComponent<ProceduralCellObject>();
			// A road name is one or two capitalised words followed by "Street", and its number
			// lies from 1 to the city size.
			Assert.Matches("^([A-Z][a-z]+ )?[A-Z][a-z]+ Street$", road.roadName);
			Assert.InRange(road.roadNumber, 1, size);
		}
		Assert.NotEqual(0, roads);
	}

	[Fact]
	public void EachMapSizeGivesASquareCityOfItsRange()
	{
		Play.Begin(Scenes.ProceduralCity);
		var sizes = new[] { ProceduralMap.MapSize.Small, ProceduralMap.MapSize.Medium, ProceduralMap.MapSize.Big };
		var maps = new List<ProceduralMap>();
		foreach (ProceduralMap.MapSize size in sizes)
		{
			ProceduralMap map = new GameObject("Map" + size).AddComponent<ProceduralMap>();
			map.mapSize = size;
			map.cellsRoot = new GameObject("Cells" + size).transform;
			maps.Add(map);
		}
		// The wait lets the added components run before their sizes are read.
		Play.Do("wait 0.1");
		// Inclusive row ranges for Small, Medium and Big, matched to the sizes by index.
		int[] min = { 110, 140, 170 }, max = { 139, 169, 189 };
		for (int i = 0; i < maps.Count; i++)
		{
			Assert.InRange(maps[i].getInitialRows(), min[i], max[i]);
			Assert.Equal(maps[i].getInitialRows(), maps[i].getInitialColumns());
		}
	}

	[Fact]
	public void TheGridGoesThroughCsvAndJsonWithItsLinesAndFieldsInPlace()
	{
		// The text ends in a bare \n and a blank line: only two rows result, and the longer row
		// sets three columns. The short row gets an empty third field, and the empty field between
		// commas stays empty.
		string[,] csv = CSVReader.SplitCsvGrid("Oak Street,,Elm Street\r\n4,5\n\n");
		Assert.Equal(2, csv.GetLength(0));
		Assert.Equal(3, csv.GetLength(1));
		Assert.Equal("Elm Street", csv[0, 2]);
		Assert.Equal("", csv[0, 1]);
		Assert.Equal("5", csv[1, 1]);
		Assert.Equal("", csv[1, 2]);

		ProceduralCell[,] grid = new ProceduralCell[2, 3];
		for (int i = 0; i < 2; i++)
			for (int j = 0; j < 3; j++)
				grid[i, j] = new ProceduralCell { construction = (ProceduralMap.MapConstruction)(i * 3 + j), isWater = j == 1 };
		// JsonUtility does not serialise multidimensional arrays, so the grid goes through
		// ProceduralCellsArray and getCellsArray rebuilds it with the same 2 by 3 shape.
		string json = JsonUtility.ToJson(new ProceduralCellsArray(grid, 2, 3));
		ProceduralCell[,] back = JsonUtility.FromJson<ProceduralCellsArray>(json).getCellsArray(2, 3);
		for (int i = 0; i < 2; i++)
			for (int j = 0; j < 3; j++)
			{
				Assert.Equal(grid[i, j].construction, back[i, j].construction);
				Assert.Equal(grid[i, j].isWater, back[i, j].isWater);
			}
	}

	static bool Shown(int x, int z)
	{
		return GameObject.Find("Test Terrain_x" + x + "_z" + z) != null;
	}

	[Fact]
	public void TerrainTilesNearThePlayerShowAndFarOnesHideAsHeMovesAndTheBarnStandsOnTheGround()
	{
		Play.Begin("Loading");
		Play.Do("wait 5");
		// At the spawn, the tiles around (0,0) are present and tiles two away are not.
		Assert.True(Shown(0, 0) && Shown(-1, 1) && Shown(1, -1));
		Assert.False(Shown(2, 0) || Shown(0, -2));
		Transform barn = GameObject.Find("Barn").transform;
		// The barn stands at height 0 with exactly one child variant active, and it carries no
		// RandomChildActivation.
		Assert.Equal(0f, barn.position.y);
		Assert.Null(barn.GetComponent<RandomChildActivation>());
		int variants = 0;
		for (int i = 0; i < barn.childCount; i++)
			variants += barn.GetChild(i).gameObject.activeSelf ? 1 : 0;
		Assert.Equal(1, variants);

		// Moving to (1800, -600) brings in the tiles around the new spot and removes those around
		// the start.
		GameController.Instance.getLocalPlayer().transform.position = new Vector3(1800f, 0f, -600f);
		Play.Do("wait 3");
		Assert.True(Shown(2, -1) && Shown(1, 0) && Shown(2, -2));
		Assert.False(Shown(0, 0) || Shown(-1, -1) || Shown(1, 1));
	}

	[Fact]
	public void TilesMissingFromTheSceneLeaveTheOthersShownAndHiddenAsThePlayerMoves()
	{
		Play.Begin("Loading");
		Play.Do("wait 5");
		// The level's streamer is replaced by a fresh one with maxAxisValue 3. Tiles it names that
		// the scene lacks must not stop it showing and hiding the others.
		Object.Destroy(Object.FindObjectOfType<TerrainStreamer>().gameObject);
		TerrainStreamer streamer = new GameObject("Streamer").AddComponent<TerrainStreamer>();
		streamer.player = GameController.Instance.getLocalPlayer().transform;
		streamer.maxAxisValue = 3;
		Play.Do("wait 3");
		streamer.player.position = new Vector3(1800f, 0f, -600f);
		Play.Do("wait 3");
		Assert.True(Shown(1, 0) && Shown(1, -1));
		Assert.False(Shown(0, 0) || Shown(-1, -1));
	}

	[Fact]
	public void TheMapShowsThePlayersMarkerNamesFadingWithZoomAndTheLimitGlowingNearTheEdge()
	{
		Play.Begin("Loading");
		Play.Do("wait 5");
		GameController game = GameController.Instance;
		Player player = game.getLocalPlayer();
		// 2048 - 5 puts the player 5 m inside the north edge.
		player.transform.position = new Vector3(100f, 0f, 2048f - 5f);
		Play.Do("wait 1");
		// The marker follows the player's x and z and sits at height 200.
		Assert.Equal(new Vector3(100f, 200f, 2043f), player.mapMarker.transform.position);

		TextMesh placeName = GameObject.Find("FarmMapName").GetComponent<TextMesh>();
		Assert.Equal(1f, placeName.color.a);
		// An orthographic size of 50 fades the place name to half alpha.
		game.changeMapOrthographicSize(50f);
		Assert.Equal(0.5f, placeName.color.a, 3);

		// The fade band is a hundredth of the map's 2048 m, 20 m: 5 m from the north edge glows at 0.75.
		Assert.Equal(0.75f, game.northLimit.GetComponent<Renderer>().material.GetColor("_TintColor").a, 3);
		Assert.Equal(0f, game.southLimit.GetComponent<Renderer>().material.GetColor("_TintColor").a);
	}
}
