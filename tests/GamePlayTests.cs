using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Plays the game through the host's scene and commands.</summary>
public class GamePlayTests
{
    [Fact]
    public void StartsAPuzzleInEitherMode()
    {
        var play = new Play("challenge", 2);
        // Cells run row-major: i = 40 is row 4, column 4. A fresh level 2 puzzle must leave
        // exactly Sudoku.Blanks[2] cells empty.
        int blanks = Enumerable.Range(0, 81).Count(i => play.Shown(i / 9, i % 9) == "");
        Assert.Equal(Sudoku.Blanks[2], blanks);
        // The streak is shown only in hint mode.
        Assert.False(play.scene.streak.gameObject.activeSelf);

        play = new Play("hint", 0);
        Assert.True(play.scene.streak.gameObject.activeSelf);
        Assert.True(play.gm.bottomMenu.transform.Find("Reset").GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void ContinuesTheSavedGameAfterQuit()
    {
        var play = new Play("challenge", 1);
        var cell = play.Blank();
        play.Enter(cell, "7");
        string[] board = Enumerable.Range(0, 81).Select(i => play.Shown(i / 9, i % 9)).ToArray();
        // "quit" is expected to return false, and the game must already be saved to the prefs
        // file.
        Assert.False(play.scene.Command("quit"));

        // Keeping the same prefs file makes the saved game load, and the level passed in is not
        // used: the board and the player cell must match.
        play = new Play("challenge", 3, newPrefs: false);
        Assert.Equal(board, Enumerable.Range(0, 81).Select(i => play.Shown(i / 9, i % 9)).ToArray());
        Assert.True(play.gm.playerSets[cell.x, cell.y]);

        // A fresh file with level 3 is expected to deal a Blanks[0] puzzle and store difficulty 0.
        play = new Play("challenge", 3);
        Assert.Equal(Sudoku.Blanks[0], Enumerable.Range(0, 81).Count(i => play.Shown(i / 9, i % 9) == ""));
        Assert.Equal(0, PlayerPrefs.GetInt("SaveDifficulty"));
    }

    [Fact]
    public void PauseAndNewGameSave()
    {
        var play = new Play();
        var cell = play.Blank();
        // NumberSet is flat with index x * 9 + y. A blank holds "" until pause saves the entered
        // digit.
        Assert.Equal("", PlayerPrefsX.GetStringArray("NumberSet")[cell.x * 9 + cell.y]);
        play.Enter(cell, "4");
        play.Do("pause");
        Assert.Equal("4", PlayerPrefsX.GetStringArray("NumberSet")[cell.x * 9 + cell.y]);
    }

    [Fact]
    public void SelectingACellHighlightsItsLinesAndGlows()
    {
        var play = new Play();
        play.Do("tap 4,6");
        Color highlight = play.gm.themeDB.Get(0).HighlightTile;
        for (int i = 0; i < 9; i++)
        {
            // Child 0 is the tile's background. All of row 4 and column 6 take the theme's
            // highlight colour.
            Assert.Equal(highlight, play.scene.Tile(4, i).GetChild(0).GetComponent<SpriteRenderer>().color);
            Assert.Equal(highlight, play.scene.Tile(i, 6).GetChild(0).GetComponent<SpriteRenderer>().color);
        }
        // Cell (3,5) is off both lines, so it keeps its plain colour.
        Assert.NotEqual(highlight, play.scene.Tile(3, 5).GetChild(0).GetComponent<SpriteRenderer>().color);
        Assert.True(play.gm.gridsSelected[4, 6]);
        Assert.True(play.scene.Tile(4, 6).Find("GlowFX").gameObject.activeSelf);
    }

    [Fact]
    public void EntersADigitInChallengeMode()
    {
        var play = new Play();
        var cell = play.Blank();
        play.Enter(cell, "8");
        // Challenge mode places any digit without checking it, then clears the selection.
        Assert.Equal("8", play.Shown(cell.x, cell.y));
        Assert.Equal("8", play.gm.numberSets[cell.x, cell.y]);
        Assert.False(play.gm.gridsSelected[cell.x, cell.y]);

        var first = play.Blank();
        var second = play.Blank(1);
        // Two selected cells take the same digit from one button press.
        play.gm.gridsSelected[first.x, first.y] = play.gm.gridsSelected[second.x, second.y] = true;
        play.Do("num 3");
        Assert.Equal("3", play.Shown(first.x, first.y));
        Assert.Equal("3", play.Shown(second.x, second.y));
        Assert.False(play.gm.gridsSelected[second.x, second.y]);
    }

    [Fact]
    public void EntersADigitInHintMode()
    {
        var play = new Play("hint");
        var cell = play.Blank();
        play.Enter(cell, play.Answer(cell.x, cell.y));
        Assert.Equal(play.Answer(cell.x, cell.y), play.Shown(cell.x, cell.y));
        // One correct entry scores 100 and sets the streak to x1.
        Assert.Equal("100", play.scene.score.text);
        Assert.Equal("x1", play.scene.streak.text);

        // This picks two blank cells with the same answer, so one press places two correct digits
        // and the streak goes from x1 to x3.
        var pair = Enumerable.Range(0, 81).Select(i => (x: i / 9, y: i % 9)).Where(c => play.gm.numberSets[c.x, c.y] == "")
            .GroupBy(c => play.Answer(c.x, c.y)).First(g => g.Count() > 1).Take(2).ToArray();
        play.gm.gridsSelected[pair[0].x, pair[0].y] = play.gm.gridsSelected[pair[1].x, pair[1].y] = true;
        play.Do("num " + play.Answer(pair[0].x, pair[0].y));
        Assert.Equal(play.Answer(pair[1].x, pair[1].y), play.Shown(pair[1].x, pair[1].y));
        Assert.Equal("x3", play.scene.streak.text);
    }

    [Fact]
    public void PencilNotesToggle()
    {
        var play = new Play();
        var cell = play.Blank();
        // Note mode toggles: 5 goes on and back off, and only 3 stays. The cell's digit stays
        // empty.
        play.Do("note", "tap " + cell.x + "," + cell.y, "num 5", "num 3", "num 5");
        Assert.Equal("", play.gm.numberSets[cell.x, cell.y]);
        Transform tile = play.scene.Tile(cell.x, cell.y);
        Assert.Equal(new[] { 3 }, Enumerable.Range(1, 9).Where(n => tile.Find("Dot " + n).GetComponent<SpriteRenderer>().enabled));
    }

    [Fact]
    public void ErasesTheSelectedPlayerTileOnly()
    {
        var play = new Play();
        var cell = play.Blank();
        play.Enter(cell, "2");
        play.Do("tap " + cell.x + "," + cell.y, "erase");
        Assert.Equal("", play.Shown(cell.x, cell.y));
        // Erasing a player tile counts once in ResetCount.
        Assert.Equal(1, play.gm.ResetCount);

        var question = play.Question();
        string digit = play.Shown(question.x, question.y);
        // A given digit survives erase and is not counted.
        play.Do("wait 1.6", "tap " + question.x + "," + question.y, "erase");
        Assert.Equal(digit, play.Shown(question.x, question.y));
        Assert.Equal(1, play.gm.ResetCount);
    }

    [Fact]
    public void ResetButtonAndClickClearPlayerCells()
    {
        var play = new Play();
        var first = play.Blank();
        var second = play.Blank(1);
        play.Enter(first, "1");
        play.Do("reset");
        Assert.Equal("", play.Shown(first.x, first.y));

        play.Enter(second, "2");
        // "eraseall" clears player cells the same way "reset" does, and leaves the givens showing
        // their answers.
        play.Do("eraseall");
        Assert.Equal("", play.Shown(second.x, second.y));
        var question = play.Question();
        Assert.Equal(play.Answer(question.x, question.y), play.Shown(question.x, question.y));
    }

    [Fact]
    public void ShowsAHintThatGoesAway()
    {
        var play = new Play();
        var cell = play.Blank();
        play.Do("tap " + cell.x + "," + cell.y, "hint");
        // A hint spawns exactly one self-destroying tile on the selected cell that shows its
        // answer. It is gone within 2 seconds.
        var tile = Object.FindObjectsOfType<DestroyAfterSeconds>().Single();
        Assert.Equal(play.Answer(cell.x, cell.y), tile.GetComponent<TextMesh>().text);
        Assert.Equal(play.scene.Tile(cell.x, cell.y).position, tile.transform.position);
        play.Do("wait 2");
        Assert.Empty(Object.FindObjectsOfType<DestroyAfterSeconds>());
    }

    [Fact]
    public void ShowsTheAnswerAndBack()
    {
        var play = new Play();
        var cell = play.Blank();
        // "answer" fills in the solution, and "mine" brings back the player's own board.
        play.Do("answer");
        Assert.Equal(play.Answer(cell.x, cell.y), play.Shown(cell.x, cell.y));
        play.Do("mine");
        Assert.Equal("", play.Shown(cell.x, cell.y));
    }

    [Fact]
    public void WinsThenStartsTheNextGame()
    {
        var play = new Play("challenge", 0);
        // Solve fills every blank, so the game is won.
        play.Solve();
        Assert.Equal(1, PlayerPrefs.GetInt("PuzzleComplete"));
        Assert.Equal(1, PlayerPrefs.GetInt("WinStreak"));
        Assert.Equal(PlayerPrefs.GetInt("Score"), PlayerPrefs.GetInt("HighScore"));
        Assert.Equal(PlayerPrefs.GetInt("Score"), GPGSManager.instance.scores["LEADERBOARD_ID_CHALLENGE_SCORE"]);
        Assert.Equal(play.scene.score.text, play.scene.winScore.text);
        // The win timer reads mm:ss. It is under a minute here but never 00:00.
        Assert.Matches(@"^00:[0-5]\d$", play.scene.winTimer.text);
        Assert.NotEqual("00:00", play.scene.winTimer.text);
        Assert.False(play.gm.bottomMenu.activeSelf);
        play.Do("wait 2.5");
        // The win popup reaches full scale by 2.5 seconds, and "next" shrinks it back to zero
        // within 0.5 seconds.
        Assert.Equal(Vector3.one, play.scene.winPopup.transform.localScale);

        var before = play.gm.currentSet;
        play.Do("next", "wait 0.5");
        Assert.True(play.scene.nextGameButton.activeSelf);
        Assert.NotSame(before, play.gm.currentSet);
        Assert.Equal(0, PlayerPrefs.GetInt("PuzzleComplete"));
        Assert.True(play.gm.bottomMenu.activeSelf);
        Assert.Equal(Vector3.zero, play.scene.winPopup.transform.localScale);
    }

    [Fact]
    public void LosesWithKeyB()
    {
        var play = new Play();
        PlayerPrefs.SetInt("Score", 700);
        play.Do("key B");
        Assert.True(play.scene.losePopup.activeSelf);
        // A loss sets the score back to 0 and the hints back to 9.
        Assert.Equal("0", play.scene.score.text);
        Assert.Equal("9", play.scene.hints.text);
        Assert.Equal(0, PlayerPrefs.GetInt("InGame"));
    }

    [Fact]
    public void DebugKeysWinAndAddScore()
    {
        var play = new Play("hint", 2);
        PlayerPrefs.SetInt("CorrectStreak", 3);
        // With a streak of 3 in a fresh file, key C must take the score from 0 to 90.
        play.Do("key C");
        Assert.Equal(90, PlayerPrefs.GetInt("Score"));
        play.Do("key A");
        Assert.Equal(1, PlayerPrefs.GetInt("PuzzleComplete"));
    }

    [Fact]
    public void AnAdGivesAHintUpToNine()
    {
        var play = new Play();
        // An ad adds one hint and caps the count at 9. A count already above 9 is brought down to
        // 9.
        play.Do("ad");
        Assert.Equal(9, PlayerPrefs.GetInt("Hints"));
        PlayerPrefs.SetInt("Hints", 4);
        play.Do("ad");
        Assert.Equal(5, PlayerPrefs.GetInt("Hints"));
        Assert.Equal("5", play.scene.hints.text);
        PlayerPrefs.SetInt("Hints", 12);
        play.Do("ad");
        Assert.Equal(9, PlayerPrefs.GetInt("Hints"));
    }

    [Fact]
    public void ChangesTheColourTheme()
    {
        var play = new Play();
        var cell = play.Blank();
        var question = play.Question();
        play.Do("theme 1");
        Theme theme = play.gm.themeDB.Get(1);
        Assert.Equal(theme.Background, play.gm.background.color);
        // Blank tiles take EmptyTile and given tiles take FillTile from the new theme.
        Assert.Equal(theme.EmptyTile, play.scene.Tile(cell.x, cell.y).GetChild(0).GetComponent<SpriteRenderer>().color);
        Assert.Equal(theme.FillTile, play.scene.Tile(question.x, question.y).GetChild(0).GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void DuplicateCheckTintsTheTile()
    {
        var play = new Play();
        var cell = play.Blank();
        // The digit is taken from the cell's own row, so entering it makes a duplicate.
        string taken = Enumerable.Range(0, 9).Select(y => play.gm.numberSets[cell.x, y]).First(d => d != "");
        play.Enter(cell, taken);
        play.Do("check " + taken + " " + cell.x + "," + cell.y);
        Assert.Equal(Color.red, play.scene.Tile(cell.x, cell.y).GetComponent<Renderer>().material.color);
        var question = play.Question();
        // A given cell is never reported as a duplicate.
        Assert.False(play.gm.CheckDupes(play.scene.numberButtons[0].transform, question.x, question.y));
    }

    [Fact]
    public void LeaderboardButtonAndEscape()
    {
        var play = new Play();
        GPGSManager.instance.UpdateLeaderboardScore(55, "LEADERBOARD_ID_WIN_STREAK");
        // Logged captures what is printed to the console.
        Assert.Contains("LEADERBOARD_ID_WIN_STREAK, 55", Play.Logged(() => play.Do("leaderboard")));
        Assert.Contains("Save successful.", Play.Logged(() => Assert.False(play.scene.Command("key Escape"))));
    }

    [Fact]
    public void PlayerDefaultsKeepSavedValues()
    {
        // The values are written before the game starts, so startup must keep them and add only
        // the keys that are missing.
        PlayerPrefs.FilePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid() + ".json");
        PlayerPrefs.SetInt("HighScore", 4200);
        PlayerPrefs.SetInt("InGame", 1);
        var play = new Play(newPrefs: false);
        Assert.Equal(4200, PlayerPrefs.GetInt("HighScore"));
        Assert.Equal(1, PlayerPrefs.GetInt("SFX"));
        Assert.Equal(9, PlayerPrefs.GetInt("Hints"));
        Assert.True(PlayerPrefs.HasKey("HighestCorrectStreak"));
    }

    [Fact]
    public void ParticleReplaysAfterItsDelay()
    {
        var play = new Play();
        var particle = play.scene.particle.GetComponent<ParticleSystem>();
        play.Do("wait 2");
        // The particle restarts between 2 and 3 seconds, so its time falls back below 1.
        Assert.True(particle.time > 2f);
        play.Do("wait 1");
        Assert.True(particle.time < 1f);
    }
}
