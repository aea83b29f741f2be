using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game's rules.</summary>
public class GameRuleTests
{
    [Fact]
    public void HintModeScoring()
    {
        var play = new Play("hint");
        var cell = play.Blank();
        string wrong = Enumerable.Range(1, 9).Select(n => n.ToString()).First(d => d != play.Answer(cell.x, cell.y));
        PlayerPrefs.SetInt("Score", 30);
        PlayerPrefs.SetInt("CorrectStreak", 4);
        // A wrong digit in hint mode is not placed, and it sets both the score and the streak to
        // 0.
        play.Enter(cell, wrong);
        Assert.Equal(0, PlayerPrefs.GetInt("Score"));
        Assert.Equal(0, PlayerPrefs.GetInt("CorrectStreak"));
        Assert.Equal("", play.gm.numberSets[cell.x, cell.y]);

        PlayerPrefs.SetInt("Score", 1000);
        PlayerPrefs.SetInt("CorrectStreak", 2);
        // A correct digit raises the streak from 2 to 3 and adds 100 per step: 1000 + 3 × 100 =
        // 1300.
        play.Enter(cell, play.Answer(cell.x, cell.y));
        Assert.Equal(1300, PlayerPrefs.GetInt("Score"));
        Assert.Equal(3, PlayerPrefs.GetInt("HighestCorrectStreak"));
    }

    [Fact]
    public void ScoreAtAWinInEachMode()
    {
        var play = new Play("challenge", 1);
        play.gm.ResetCount = 2;
        play.gm.HintUsed = 1;
        play.scene.Command("key A");
        int seconds = (int)play.gm.GetComponent<Timer>().elapsedTime;
        // Challenge: 3600 − seconds − 40 and 20 for ResetCount 2 and HintUsed 1, plus 100 for each
        // blank.
        Assert.Equal(3600 - seconds - 40 + Sudoku.Blanks[1] * 100 - 20, PlayerPrefs.GetInt("Score"));

        play = new Play("hint", 1);
        PlayerPrefs.SetInt("Score", 500);
        play.gm.ResetCount = 2;
        play.gm.HintUsed = 3;
        play.scene.Command("key A");
        seconds = (int)play.gm.GetComponent<Timer>().elapsedTime;
        // Hint mode adds to the existing score, with 60 taken off for 2 resets and 3 hints and no
        // bonus for blanks.
        Assert.Equal(500 + 3600 - seconds - 60, PlayerPrefs.GetInt("Score"));
        Assert.Equal(PlayerPrefs.GetInt("CorrectStreak"), GPGSManager.instance.scores["LEADERBOARD_ID_HINT_MULTIPLIER"]);
    }

    [Fact]
    public void StreakAndHighScoreBookkeeping()
    {
        var play = new Play();
        PlayerPrefs.SetInt("WinStreak", 4);
        PlayerPrefs.SetInt("HighestWinStreak", 4);
        PlayerPrefs.SetInt("HighScore", 1000000);
        play.Do("key A");
        // A win lifts the highest win streak from 4 to 5, and a lower score leaves HighScore
        // alone.
        Assert.Equal(5, PlayerPrefs.GetInt("HighestWinStreak"));
        Assert.Equal(1000000, PlayerPrefs.GetInt("HighScore"));
        Assert.Equal(5, GPGSManager.instance.scores["LEADERBOARD_ID_WIN_STREAK"]);
        play.Do("next", "wait 0.5");
        Assert.Equal(5, PlayerPrefs.GetInt("WinStreak"));
    }

    [Fact]
    public void ResetIsBlockedByCooldownHintModeAndAWin()
    {
        var play = new Play();
        var first = play.Blank();
        play.Do("reset");
        play.Enter(first, "3");
        // Reset is refused within 1.5 seconds of the last one, after a win, and for a correct
        // hint-mode digit.
        play.Do("reset");
        Assert.Equal("3", play.gm.numberSets[first.x, first.y]);
        play.Do("wait 1.5", "reset");
        Assert.Equal("", play.gm.numberSets[first.x, first.y]);

        play.Enter(first, "3");
        play.Do("wait 1.6", "key A", "mine", "reset");
        Assert.Equal("3", play.gm.numberSets[first.x, first.y]);

        play = new Play("hint");
        first = play.Blank();
        play.Enter(first, play.Answer(first.x, first.y));
        play.Do("reset");
        Assert.Equal(play.Answer(first.x, first.y), play.gm.numberSets[first.x, first.y]);
    }

    [Fact]
    public void ResetClickWaitsBetweenClicksAndNeedsAGame()
    {
        var play = new Play();
        var cell = play.Blank();
        play.Do("eraseall");
        play.Enter(cell, "6");
        // "eraseall" waits 1 second between uses and does nothing while InGame is 0.
        play.Do("eraseall");
        Assert.Equal("6", play.gm.numberSets[cell.x, cell.y]);
        play.Do("wait 1", "eraseall");
        Assert.Equal("", play.gm.numberSets[cell.x, cell.y]);

        play.Enter(cell, "6");
        PlayerPrefs.SetInt("InGame", 0);
        play.Do("wait 1", "eraseall");
        Assert.Equal("6", play.gm.numberSets[cell.x, cell.y]);
    }

    [Fact]
    public void HighlightMovesWithTheSelection()
    {
        var play = new Play();
        play.Do("tap 1,1", "tap 5,7");
        Theme theme = play.gm.themeDB.Get(0);
        for (int i = 0; i < 9; i++)
        {
            // Moving the selection clears the old row's highlight. Only column 7, the new
            // selection's column, stays highlighted in row 1.
            Color expected = i == 7 ? theme.HighlightTile : play.gm.numberSets[1, i] == "" ? theme.EmptyTile : theme.FillTile;
            Assert.Equal(expected, play.scene.Tile(1, i).GetChild(0).GetComponent<SpriteRenderer>().color);
        }
        Assert.False(play.scene.Tile(1, 1).Find("GlowFX").gameObject.activeSelf);
        Assert.False(play.gm.gridsSelected[1, 1]);
    }

    [Fact]
    public void AFinishedDigitDimsItsButtonUntilTheNextGame()
    {
        var play = new Play("hint");
        string digit = play.Answer(play.Blank().x, play.Blank().y);
        for ((int x, int y) cell = play.Blank(); ; cell = play.Blank())
        {
            var open = Enumerable.Range(0, 81).Where(i => play.gm.numberSets[i / 9, i % 9] == "" && play.Answer(i / 9, i % 9) == digit);
            if (!open.Any())
            {
                break;
            }
            play.Enter((open.First() / 9, open.First() % 9), digit);
        }
        GameObject button = play.scene.numberButtons[int.Parse(digit) - 1];
        // Once all nine of a digit are placed, its button is dimmed and stops taking taps until
        // the next game.
        Assert.False(button.GetComponent<Collider>().enabled);
        Assert.Equal(play.gm.dimmedBtnColor, button.GetComponent<SpriteRenderer>().color);
        Assert.True(play.scene.numberButtons.Count(b => b.GetComponent<Collider>().enabled) == 8);

        play.Do("key A", "next", "wait 0.5");
        Assert.True(button.GetComponent<Collider>().enabled);
    }
}
