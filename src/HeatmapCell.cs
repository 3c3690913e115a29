/*
 * Generates a square height grid with the diamond-square method, rescales it to 0..1, and fades it
 * toward zero away from the middle so that it forms a single central cell. The grid side should be
 * a power of two plus one, such as 5, 9 or 17, so that every split lands on whole cells. Generate
 * returns the grid together with the position of its highest value. Evolve lowers every value by a
 * fixed amount and clamps at zero. GetRadarArray turns grid values into colours from a stepped
 * table, and outputRadar writes an RGB array to an image file through System.Drawing.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Drawing;
using UnityEngine;

public class HeatmapCell
{

    /// <summary>
    /// One generator shared by all calls, so successive Generate calls do not repeat the same seed.
    /// </summary>
    static System.Random rnd = new System.Random();
    /// <summary>
    /// Grid position of the highest value: x is the first array index and y the second.
    /// </summary>
    public struct CellCentre
    {
        public int x;
        public int y;
    }
    public struct GeneratedCell
    {
        public float[,] grid;
        public CellCentre centre;
    }
    /// <summary>
    /// Each pass sets square centres with Diamond and then edge midpoints with Square, then halves
    /// the square side and multiplies the random range by damping. For size 5 the first pass sets
    /// (2,2) and the four edge midpoints, and the pass at size 3 fills the remaining cells. damping
    /// below 1 makes finer detail rougher by smaller amounts.
    /// </summary>
    public static GeneratedCell Generate(int size, float damping)
    {
        GeneratedCell generatedCell = new GeneratedCell();
        float[,] grid = new float[size, size];
        float randRange = 1;
        int origSize = size;
        //Set corners to random values
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                grid[i, j] = 0;
            }
        }
        // The four corners get random values in [-1, 1), since randRange starts at 1.
        int[,] corners = new int[,] { { 0, 0 }, { 0, size - 1 }, { size - 1, 0 }, { size - 1, size - 1 } };
        for (int i = 0; i < 4; i++)
        {
            grid[corners[i, 0], corners[i, 1]] = (float)(randRange - rnd.NextDouble() * 2 * randRange);
        }
        // Starts with one square at (0,0) that covers the whole grid.
        List<int[]> topLefts = new List<int[]>() { new int[2] };
        //this list contains top left corners of square grids to be used in next iteration
        while (size >= 3)
        {
            List<int[]> newTopLefts = new List<int[]>();
            foreach (int[] topLeft in topLefts)
            {
                newTopLefts.AddRange(Split4(topLeft, size));
                Diamond(grid, topLeft, size, randRange);
            }
            // Every diamond centre of the level is set before a square step averages them.
            foreach (int[] topLeft in topLefts)
            {
                Square(grid, topLeft, size, origSize, randRange);
            }
            topLefts = newTopLefts;
            // Sub-squares share their edge rows, so side 5 becomes 3, then 2, which ends the loop.
            size = (size + 1) / 2;
            randRange *= damping;
        }
        // The first call scales to 0..1 so that Mask's distance penalty is measured on the same
        // scale. The second rescales after masking and finds the peak for the centre.
        Normalise(grid, origSize);
        Mask(grid, origSize);
        CellCentre centre = Normalise(grid, origSize);
        generatedCell.centre = centre;
        generatedCell.grid = grid;
        return generatedCell;
    }
    /// <summary>
    /// Subtracts the distance from the middle divided by the middle-to-corner distance, then clamps
    /// at 0. For size 5 the centre is 2 and maxDist is about 2.83, so a corner loses 1 and becomes
    /// 0.
    /// </summary>
    public static void Mask(float[,] grid, int size)
    {
        int origCenter = size / 2;
        double maxDist = Math.Sqrt(2 * origCenter * origCenter);
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                grid[i, j] -= (float)(Math.Sqrt((i - origCenter) * (i - origCenter) + (j - origCenter) * (j - origCenter)) / maxDist);
                grid[i, j] = Math.Max(grid[i, j], 0);
            }
        }
    }
    /// <summary>
    /// Returns {min, max} over the first size by size cells.
    /// </summary>
    static float[] MinMax(float[,] grid, int size)
    {
        float min = float.MaxValue;
        float max = float.MinValue;
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                if (grid[i, j] < min)
                    min = grid[i, j];
                if (grid[i, j] > max)
                    max = grid[i, j];
            }
        }
        return new float[] { min, max };
    }
    /// <summary>
    /// Maps each value v to (v - min) / (max - min), so the minimum becomes 0 and the maximum 1. It
    /// records the first cell, in row-scan order, that holds the highest value.
    /// </summary>
    public static CellCentre Normalise(float[,] grid, int size)
    {
        CellCentre cellCentre = new CellCentre();
        float max = float.MinValue;
        float[] mM = MinMax(grid, size);
        float range = mM[1] - mM[0];
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                grid[i, j] = (grid[i, j] - mM[0]) / range;
                if (grid[i, j] > max)
                {
                    max = grid[i, j];
                    cellCentre.x = i;
                    cellCentre.y = j;
                }
            }
        }
        return cellCentre;
    }
    /// <summary>
    /// Sets the four edge midpoints of one square to the mean of four neighbours at half-side
    /// distance, plus a push in [-randRange, randRange). For origSize 5 and size 5, the north
    /// midpoint (2,0) reads (0,0), (4,0), and (2,2) twice, because row -2 wraps to 2.
    /// </summary>
    public static void Square(float[,] grid, int[] topLeft, int size, int origSize, float randRange)
    {
        int x = topLeft[0];
        int y = topLeft[1];
        //getting effect of wrap around here
        int[] NorthCenter = new int[] { x + (size - 1) / 2, y };
        int[] SouthCenter = new int[] { x + (size - 1) / 2, y + (size - 1) };
        int[] WestCenter = new int[] { x, y + (size - 1) / 2 };
        int[] EastCenter = new int[] { x + (size - 1), y + (size - 1) / 2 };
        List<int[]> centers = new List<int[]>() { NorthCenter, SouthCenter, WestCenter, EastCenter };
        foreach (int[] center in centers)
        {
            int i = center[0];
            int j = center[1];
            // Neighbour reads wrap so edge midpoints average cells from the opposite side; the
            // first and last rows (and columns) are the same edge, so the period is origSize - 1.
            float diamondAverage = grid[mod(i - (size - 1) / 2, origSize - 1), j];
            diamondAverage += grid[mod(i + (size - 1) / 2 - 1, origSize - 1) + 1, j];
            diamondAverage += grid[i, mod(j - (size - 1) / 2, origSize - 1)];
            diamondAverage += grid[i, mod(j + (size - 1) / 2 - 1, origSize - 1) + 1];
            diamondAverage /= 4;
            float randomPush = (float)(randRange - rnd.NextDouble() * 2 * randRange);
            grid[center[0], center[1]] = diamondAverage + randomPush;
        }
    }
    /// <summary>
    /// Sets a square's centre to the mean of its four corners.
    /// </summary>
    public static void Diamond(float[,] grid, int[] topLeft, int size, float randRange)
    {
        int x = topLeft[0];
        int y = topLeft[1];
        float sum = grid[x, y] + grid[x + (size - 1), y] + grid[x, y + (size - 1)] + grid[x + (size - 1), y + (size - 1)];
        sum /= 4;
        // Unlike Square, this push lies in (0, randRange], so centres are only raised.
        float randomPush = (float)(randRange - rnd.NextDouble() * randRange);
        grid[x + (size - 1) / 2, y + (size - 1) / 2] = sum + randomPush;
    }
    /// <summary>
    /// Top-left corners of the four quarter squares. They overlap by one cell; for size 5 at (0,0)
    /// they are (0,0), (2,0), (0,2) and (2,2).
    /// </summary>
    public static IEnumerable<int[]> Split4(int[] topLeft, int size)
    {
        int newSize = (size + 1) / 2;
        List<int[]> newTopLefts = new List<int[]>()
        {
            new int[]{topLeft[0],topLeft[1] },new int[]{topLeft[0]+( newSize-1),topLeft[1] },
            new int[]{topLeft[0],topLeft[1]+ (newSize-1) },new int[]{topLeft[0]+( newSize-1),topLeft[1]+( newSize-1)}
        };
        return newTopLefts;
    }
    /// <summary>
    /// Keeps results in [0, m) for negative x as well: mod(-2, 4) is 2, where -2 % 4 would be -2.
    /// </summary>
    private static int mod(int x, int m)
    {
        return (x % m + m) % m;
    }
    /// <summary>
    /// Returns a new grid and leaves the input unchanged. Each value drops by 1 - strength and is
    /// clamped at 0; for example, strength 0.8 turns 0.5 into 0.3 and 0.1 into 0.
    /// </summary>
    public static float[,] Evolve(float[,] grid, float strength, int size)
    {
        strength = 1 - strength;
        float[,] newGrid = new float[size, size];
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                newGrid[i, j] = Math.Max(0, grid[i, j] - strength);
            }
        }
        return newGrid;
    }
    /// <summary>
    /// Channel values must be 0..255 or Color.FromArgb throws. The bitmap is disposed by the using
    /// block after saving.
    /// </summary>
    public static void outputRadar(int[,,] radarArray,int width,int height, string name)
    {
        using (Bitmap bitmap = new Bitmap(width, height))
        {
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    bitmap.SetPixel(i, j, System.Drawing.Color.FromArgb(255, radarArray[i,j,0], radarArray[i, j, 1], radarArray[i, j, 2]));
                }
            }
            bitmap.Save(name);
        }
    }
    /// <summary>
    /// Clears the list, then appends width * height colours with i in the outer loop, so the colour
    /// for (i, j) is at index i * height + j.
    /// </summary>
    public static void GetRadarArray(List<UnityEngine.Color> radarColorsList, float[,] grid, int width, int height)
    {
        radarColorsList.Clear();
        Dictionary<int, int[]> colorLookup = new Dictionary<int, int[]>(){{0 , new int[]{60,60,90}},
            {5,new int[]{92,214,210}},{10,new int[]{47,149,244}},{15,new int[]{0,53,242}},{20 , new int[]{114,243,68}},
            {25,new int[]{92,196,55}},{30,new int[]{73,149,48}},{35,new int[]{253,246,71}},{40,new int[]{239,194,57}},
            {45,new int[]{238,156,57}},{50,new int[]{232,58,25} },{55,new int[]{232,58,25} },{60,new int[]{192,48,21} },{65,new int[]{201,91,224}},{70,new int[]{95,96,209} },
            {75,new int[]{240,238,229} }};
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                // Scales to percent, subtracts 21, clamps at 0 and rounds down to a multiple of 5
                // to pick a table key; 0.5 gives 50 - 21 = 29, which gives key 25. A value of 1
                // gives key 75, the largest key, and values up to about 0.25 all use key 0.
                int d = (int)(grid[i, j] * 100);
                d -= 21;
                d = Math.Max(d, 0);
                int[] colorDecode = colorLookup[5 * (d / 5)];
                radarColorsList.Add(new UnityEngine.Color((float)colorDecode[0]/255, (float)colorDecode[1] / 255, (float)colorDecode[2] / 255,1));
            }
        }
    }


}
