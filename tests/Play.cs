using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game started through the host's own scene, with its PlayerPrefs in a temporary file.
/// </summary>
public class Play
{
    public Scene scene;

    public GameManager gm { get { return scene.gameManager; } }

    public Play(string mode = "challenge", int level = 0, bool newPrefs = true)
    {
        if (newPrefs)
        {
            // Each game gets its own prefs file, so no saved state passes between tests. Passing
            // newPrefs false reuses the previous file.
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        }
        EngineHost.Clear();
        scene = Scene.Start(mode, level);
    }

    public void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            scene.Command(command);
        }
    }

    public string Shown(int x, int y)
    {
        return scene.Tile(x, y).GetComponent<TextMesh>().text;
    }

    public string Answer(int x, int y)
    {
        return gm.currentSet.Tables["answerset"].Rows[x][y].ToString();
    }

    /// <summary>The first cell that the puzzle left blank.</summary>
    public (int x, int y) Blank(int skip = 0)
    {
        var cells = from x in Enumerable.Range(0, 9) from y in Enumerable.Range(0, 9)
                    where gm.playerSets[x, y] && gm.numberSets[x, y] == "" select (x, y);
        // Blanks are found in row-major order. skip = 1 gives the second blank.
        return cells.Skip(skip).First();
    }

    public (int x, int y) Question()
    {
        return (from x in Enumerable.Range(0, 9) from y in Enumerable.Range(0, 9) where !gm.playerSets[x, y] select (x, y)).First();
    }

    /// <summary>Taps the cell and the number button.</summary>
    public void Enter((int x, int y) cell, string digit)
    {
        Do("tap " + cell.x + "," + cell.y, "num " + digit);
    }

    public void Solve()
    {
        // Cast flattens the 9 × 9 array, so the loop ends only when no cell is empty.
        for ((int x, int y) cell; gm.numberSets.Cast<string>().Contains("");)
        {
            cell = Blank();
            Enter(cell, Answer(cell.x, cell.y));
        }
    }

    public static string Logged(Action action)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            // Console output is process-wide, so it is restored even if the action throws.
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
