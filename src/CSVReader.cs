/// <summary>
/// Splits CSV text into a grid indexed [line, field]. Lines end with '\n' (a '\r' before it is
/// dropped), fields are separated by ','; empty lines at the end are ignored and short lines are
/// padded with empty strings.
/// </summary>
public static class CSVReader
{
	public static string[,] SplitCsvGrid(string csv)
	{
		string[] lines = csv.Split('\n');
		int lineCount = lines.Length;
		while (lineCount > 0 && lines[lineCount - 1].Trim('\r').Length == 0)
		{
			lineCount--;
		}

		string[][] fields = new string[lineCount][];
		int width = 0;
		for (int i = 0; i < lineCount; i++)
		{
			fields[i] = lines[i].TrimEnd('\r').Split(',');
			if (fields[i].Length > width)
			{
				width = fields[i].Length;
			}
		}

		string[,] grid = new string[lineCount, width];
		for (int i = 0; i < lineCount; i++)
		{
			for (int j = 0; j < width; j++)
			{
				grid[i, j] = j < fields[i].Length ? fields[i][j] : string.Empty;
			}
		}
		return grid;
	}
}
