using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Renders one kind of GPS radar image. GameController starts every heatmap when the match begins;
/// the laptop map shows its loading state for the radar type in use. Every updateTime seconds the
/// storms of GameController.getRadarTornados are drawn on a texture of the playable square, each as
/// its own rain cell (grown once by HeatmapCell and evolved by the storm's strength), and the
/// texture goes on the radar mesh of this type. Reflectivity shows the rain in the radar colours;
/// velocity shows the wind of the rotating storms, toward the radar (green) on one side and away
/// (red) on the other. Reflectivity needs the first GPS upgrade, velocity the second.
/// </summary>
public class HeatmapRender : MonoBehaviour {

	public enum RadarType {
		REFLECTIVITY,
		VELOCITY
	}

	public RadarType radarType;
	public int textureSize = 256;
	public int cellSize = 65;
	public float cellWorldSize = 1500f;
	public float updateTime = 10f;

	[HideInInspector]
	public bool isLoading = false;
	[HideInInspector]
	public Texture2D radarTexture;

	private Dictionary<int, float[,]> cells = new Dictionary<int, float[,]>();
	private List<Color> cellColors = new List<Color>();

	public void startHeatmap () {
		enabled = true;
		StopAllCoroutines();
		StartCoroutine(updateRadar());
	}

	private IEnumerator updateRadar () {
		while (true) {
			isLoading = true;
			yield return null;
			renderRadar();
			isLoading = false;
			yield return new WaitForSeconds(updateTime);
		}
	}

	private void renderRadar () {
		GameController gameController = GameController.Instance;
		MeshRenderer mesh = radarType == RadarType.REFLECTIVITY ? gameController.RadarReflectivityMesh : gameController.RadarVelocityMesh;
		if (radarTexture == null) {
			radarTexture = new Texture2D(textureSize, textureSize);
		}
		Color[] pixels = new Color[textureSize * textureSize];
		int neededUpgrade = radarType == RadarType.REFLECTIVITY ? 1 : 2;
		if (GlobalValues.Instance.currentGPSUpgrade >= neededUpgrade) {
			foreach (Tornado.TornadoRadar tornado in gameController.getRadarTornados()) {
				drawCell(pixels, tornado, gameController.getPlayableSquare());
			}
		}
		radarTexture.SetPixels(pixels);
		radarTexture.Apply();
		mesh.material.mainTexture = radarTexture;
	}

	private void drawCell (Color[] pixels, Tornado.TornadoRadar tornado, Rect map) {
		float strength = radarType == RadarType.REFLECTIVITY ? tornado.currentRainAmount
			: tornado.columnTouchingGroundPercent * tornado.tornadoCategoryForce / tornado.maxCategoryForce;
		if (strength <= 0) {
			return;
		}
		float[,] cell;
		if (!cells.TryGetValue(tornado.instanceId, out cell)) {
			cell = HeatmapCell.Generate(cellSize, 0.5f).grid;
			cells[tornado.instanceId] = cell;
		}
		float[,] grid = HeatmapCell.Evolve(cell, strength, cellSize);
		HeatmapCell.GetRadarArray(cellColors, grid, cellSize, cellSize);

		// Every texture pixel under the cell's square takes the colour of the cell point below it.
		float pixelSize = map.width / textureSize;
		float half = cellWorldSize * 0.5f;
		int minX = Mathf.Max(0, (int)((tornado.position.x - half - map.xMin) / pixelSize));
		int maxX = Mathf.Min(textureSize - 1, (int)((tornado.position.x + half - map.xMin) / pixelSize));
		int minY = Mathf.Max(0, (int)((tornado.position.y - half - map.yMin) / pixelSize));
		int maxY = Mathf.Min(textureSize - 1, (int)((tornado.position.y + half - map.yMin) / pixelSize));
		for (int x = minX; x <= maxX; x++) {
			for (int y = minY; y <= maxY; y++) {
				int i = (int)(((map.xMin + (x + 0.5f) * pixelSize) - (tornado.position.x - half)) / cellWorldSize * cellSize);
				int j = (int)(((map.yMin + (y + 0.5f) * pixelSize) - (tornado.position.y - half)) / cellWorldSize * cellSize);
				if (i < 0 || j < 0 || i >= cellSize || j >= cellSize || grid[i, j] <= 0) {
					continue;
				}
				if (radarType == RadarType.REFLECTIVITY) {
					pixels[y * textureSize + x] = cellColors[i * cellSize + j];
				} else {
					float speed = Mathf.Min(1, grid[i, j] * 2);
					pixels[y * textureSize + x] = i < cellSize / 2 ? new Color(0, speed, 0, 1) : new Color(speed, 0, 0, 1);
				}
			}
		}
	}
}
