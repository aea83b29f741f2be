/*
 * Seeds default settings and progress values in PlayerPrefs on startup, writing each key only when
 * it is missing so saved values survive restarts, then flushes them with Save. InGame is the
 * exception: it is forced to 0 on every launch, so no game counts as in progress until a new one
 * sets it to 1.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;


public class PlayerManager : MonoBehaviour
{

		// Use this for initialization
		private void Start ()
		{
				InitPlayerPrefs ();
		}

        private void InitPlayerPrefs()
        {
            if (!PlayerPrefs.HasKey("Music"))
            {
                PlayerPrefs.SetInt("Music", 1);
            }

            if (!PlayerPrefs.HasKey("SFX"))
            {
                PlayerPrefs.SetInt("SFX", 1);
            }

            if (!PlayerPrefs.HasKey("Difficulty"))
            {
                // Difficulty starts at -1, and NewGame passes this stored value straight to
                // GameManager.NewGame.
                PlayerPrefs.SetInt("Difficulty", -1);
            }

            if (!PlayerPrefs.HasKey("Score"))
            {
                PlayerPrefs.SetInt("Score", 0);
            }

            if (!PlayerPrefs.HasKey("Multiplier"))
            {
                PlayerPrefs.SetInt("Multiplier", 0);
            }

            if (!PlayerPrefs.HasKey("Hints"))
            {
                // A new player begins with 9 hints.
                PlayerPrefs.SetInt("Hints", 9);
            }

            PlayerPrefs.SetInt("InGame", 0);

            if (!PlayerPrefs.HasKey("HighScore"))
            {
                PlayerPrefs.SetInt("HighScore", 0);
            }

            if (!PlayerPrefs.HasKey("GamesPlayed"))
            {
                PlayerPrefs.SetInt("GamesPlayed", 0);
            }

            if (!PlayerPrefs.HasKey("WinStreak"))
            {
                PlayerPrefs.SetInt("WinStreak", 0);
            }

            if (!PlayerPrefs.HasKey("HighestWinStreak"))
            {
                PlayerPrefs.SetInt("HighestWinStreak", 0);
            }

            if (!PlayerPrefs.HasKey("CorrectStreak"))
            {
                PlayerPrefs.SetInt("CorrectStreak", 0);
            }

            if (!PlayerPrefs.HasKey("HighestCorrectStreak"))
            {
                PlayerPrefs.SetInt("HighestCorrectStreak", 0);
            }

            if (!PlayerPrefs.HasKey("Colour Theme"))
                PlayerPrefs.SetInt("Colour Theme", 0);


            if (!PlayerPrefs.HasKey("PuzzleComplete"))
                PlayerPrefs.SetInt("PuzzleComplete", 0);

            // Writes all the keys above in one flush rather than waiting for the application to
            // quit.
            PlayerPrefs.Save();
        }
}
