/*
 * Generates puzzles at each level through Sudoku and reads the puzzle and answer tables back as 81
 * cells, indexed row by row. A small brute-force solver checks that the blanks leave exactly one
 * solution. A second test checks that CheckForDuplicate sees a given digit from its row, column
 * and box.
 */
using System.Linq;
using Xunit;

/// <summary>The puzzle's rules, through Sudoku as GameManager uses it.</summary>
public class SudokuTests
{
    /// <summary>
    /// Fills the first empty cell with each digit that no related cell holds, and recurses. It
    /// restores the cell to 0 afterwards, so the grid is unchanged on return. It stops counting
    /// once limit solutions are found.
    /// </summary>
    static int Solutions(int[] grid, int limit = 2)
    {
        int cell = System.Array.IndexOf(grid, 0);
        if (cell < 0)
        {
            return 1;
        }
        int found = 0;
        for (int v = 1; v <= 9 && found < limit; v++)
        {
            if (Enumerable.Range(0, 81).All(i => grid[i] != v || !Related(i, cell)))
            {
                grid[cell] = v;
                found += Solutions(grid, limit - found);
                grid[cell] = 0;
            }
        }
        return found;
    }

    static bool Related(int a, int b)
    {
        // Box test: a / 27 gives the band of three rows and a % 9 / 3 gives the stack of three
        // columns. Cells 0 and 20 share band 0 and stack 0.
        return a / 9 == b / 9 || a % 9 == b % 9 || (a / 27 == b / 27 && a % 9 / 3 == b % 9 / 3);
    }

    [Theory]
    [InlineData(Sudoku.GameLevel.SIMPLE)]
    [InlineData(Sudoku.GameLevel.MEDIUM)]
    [InlineData(Sudoku.GameLevel.COMPLEX)]
    public void EachLevelHasItsBlanksAndOneSolution(Sudoku.GameLevel level)
    {
        var sudoku = new Sudoku();
        sudoku.GenerateGame(level);
        string[] puzzle = Enumerable.Range(0, 81).Select(i => sudoku.GameSet.Tables["numberset"].Rows[i / 9][i % 9].ToString()).ToArray();
        string[] answer = Enumerable.Range(0, 81).Select(i => sudoku.GameSet.Tables["answerset"].Rows[i / 9][i % 9].ToString()).ToArray();

        Assert.Equal(Sudoku.Blanks[(int)level], puzzle.Count(p => p == ""));
        Assert.All(Enumerable.Range(0, 81), i => Assert.True(puzzle[i] == "" || puzzle[i] == answer[i]));
        Assert.All(Enumerable.Range(0, 81), i => Assert.True("123456789".Contains(answer[i]) && answer[i].Length == 1
            && Enumerable.Range(0, 81).All(j => j == i || !Related(i, j) || answer[j] != answer[i])));
        // A limit of 2 is enough to tell one solution from several.
        Assert.Equal(1, Solutions(puzzle.Select(p => p == "" ? 0 : int.Parse(p)).ToArray()));
    }

    [Fact]
    public void CheckForDuplicateLooksAtRowColumnAndBox()
    {
        var sudoku = new Sudoku();
        sudoku.GenerateGame(Sudoku.GameLevel.SIMPLE);
        var puzzle = sudoku.GameSet.Tables["numberset"];
        int given = Enumerable.Range(0, 81).First(i => puzzle.Rows[i / 9][i % 9].ToString() != "");
        int x = given / 9, y = given % 9, value = int.Parse(puzzle.Rows[x][y].ToString());
        // (y + 3) % 9 picks another column in the same row, outside the box. x / 3 * 3 + (x + 1) %
        // 3 picks another row in the same box. For x = 4 that gives 5.
        int rowCell = (y + 3) % 9, columnCell = (x + 3) % 9, boxX = x / 3 * 3 + (x + 1) % 3, boxY = y / 3 * 3 + (y + 1) % 3;

        Assert.True(sudoku.CheckForDuplicate(x, rowCell, value));
        Assert.True(sudoku.CheckForDuplicate(columnCell, y, value));
        Assert.True(sudoku.CheckForDuplicate(boxX, boxY, value));
        // At the digit's own cell, no other cell holds it.
        Assert.False(sudoku.CheckForDuplicate(x, y, value));
    }
}
