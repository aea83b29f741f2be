using System;
using System.Data;
using System.Linq;

/// <summary>
/// Generates a random solved grid and a puzzle from it that has exactly one solution. Both are
/// kept in GameSet as the tables "numberset" (blanks as "") and "answerset", 9 rows of 9 strings.
/// </summary>
public class Sudoku
{
    public enum GameLevel { SIMPLE, MEDIUM, COMPLEX }

    /// <summary>
    /// Blank cells for each level, in GameLevel order.
    /// </summary>
    public static readonly int[] Blanks = { 36, 45, 52 };

    private readonly Random random = new Random();

    public DataSet GameSet { get; private set; } = new DataSet();

    public void GenerateGame(GameLevel level)
    {
        int[,] answer;
        int[,] puzzle;
        do
        {
            answer = new int[9, 9];
            Solve(answer, true, 1);
            puzzle = (int[,])answer.Clone();
        }
        while (!RemoveCells(puzzle, Blanks[(int)level]));

        GameSet = new DataSet();
        GameSet.Tables.Add(ToTable("numberset", puzzle));
        GameSet.Tables.Add(ToTable("answerset", answer));
    }

    /// <summary>
    /// True when value already stands in the puzzle at another cell of row x, column y or the 3×3
    /// box of (x, y).
    /// </summary>
    public bool CheckForDuplicate(int x, int y, int value)
    {
        DataTable puzzle = GameSet.Tables["numberset"];
        string text = value.ToString();
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                bool related = i == x || j == y || (i / 3 == x / 3 && j / 3 == y / 3);
                if (related && !(i == x && j == y) && puzzle.Rows[i][j].ToString() == text)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Blanks cells in random order while the puzzle keeps one solution; false when fewer than
    /// blanks could be removed.
    /// </summary>
    private bool RemoveCells(int[,] puzzle, int blanks)
    {
        int removed = 0;
        foreach (int cell in Enumerable.Range(0, 81).OrderBy(c => random.Next()))
        {
            int x = cell / 9, y = cell % 9;
            int kept = puzzle[x, y];
            puzzle[x, y] = 0;
            if (Solve((int[,])puzzle.Clone(), false, 2) == 1)
            {
                if (++removed == blanks)
                {
                    return true;
                }
            }
            else
            {
                puzzle[x, y] = kept;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts the solutions of grid, up to limit, filling grid with the first one found. Digits
    /// are tried in random order when shuffle is set.
    /// </summary>
    private int Solve(int[,] grid, bool shuffle, int limit)
    {
        int bestX = -1, bestY = -1, bestCount = 10;
        for (int x = 0; x < 9 && bestCount > 1; x++)
        {
            for (int y = 0; y < 9; y++)
            {
                if (grid[x, y] == 0)
                {
                    int count = Enumerable.Range(1, 9).Count(v => Allowed(grid, x, y, v));
                    if (count < bestCount)
                    {
                        bestX = x;
                        bestY = y;
                        bestCount = count;
                    }
                }
            }
        }
        if (bestX < 0)
        {
            return 1;
        }

        int found = 0;
        var digits = Enumerable.Range(1, 9);
        foreach (int v in shuffle ? digits.OrderBy(d => random.Next()).ToList() : digits.ToList())
        {
            if (Allowed(grid, bestX, bestY, v))
            {
                grid[bestX, bestY] = v;
                found += Solve(grid, shuffle, limit - found);
                if (found >= limit)
                {
                    return found;
                }
                grid[bestX, bestY] = 0;
            }
        }
        return found;
    }

    private static bool Allowed(int[,] grid, int x, int y, int v)
    {
        for (int i = 0; i < 9; i++)
        {
            if (grid[x, i] == v || grid[i, y] == v || grid[x / 3 * 3 + i / 3, y / 3 * 3 + i % 3] == v)
            {
                return false;
            }
        }
        return true;
    }

    private static DataTable ToTable(string name, int[,] grid)
    {
        var table = new DataTable(name);
        for (int j = 0; j < 9; j++)
        {
            table.Columns.Add("c" + j, typeof(string));
        }
        for (int i = 0; i < 9; i++)
        {
            table.Rows.Add(Enumerable.Range(0, 9).Select(j => grid[i, j] == 0 ? string.Empty : grid[i, j].ToString()).ToArray<object>());
        }
        return table;
    }
}
