using System;

/// <summary>
/// JsonUtility cannot serialize a 2-D array, so the grid is kept flat, row after row.
/// </summary>
[Serializable]
public class ProceduralCellsArray {

	public ProceduralCell[] cells;

	public ProceduralCellsArray () {
	}

	public ProceduralCellsArray (ProceduralCell[,] grid, int rows, int columns) {
		cells = new ProceduralCell[rows * columns];
		for (int i = 0; i < rows; i++) {
			for (int j = 0; j < columns; j++) {
				cells[i * columns + j] = grid[i, j];
			}
		}
	}

	public ProceduralCell[,] getCellsArray (int rows, int columns) {
		ProceduralCell[,] grid = new ProceduralCell[rows, columns];
		for (int i = 0; i < rows; i++) {
			for (int j = 0; j < columns; j++) {
				grid[i, j] = cells[i * columns + j];
			}
		}
		return grid;
	}
}
