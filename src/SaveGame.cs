/*
 * Writes the current game state to PlayerPrefs: the difficulty, the timer's elapsed time, and
 * three 9x9 grids from GameManager flattened into 81-element arrays. Each grid is walked row by
 * row, so cell (i, j) lands at index i * 9 + j; cell (2, 4) goes to index 22. LoadGame reads the
 * same keys in the same order.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveGame : MonoBehaviour
{	
    GameObject gm;

    // Use this for initialization
    void Start()
    {
        gm = GameObject.Find("GameManager");
    }

    public void SaveDifficulty()
    {
        // Kept under its own key, apart from the Difficulty setting that new games read.
        PlayerPrefs.SetInt("SaveDifficulty", PlayerPrefs.GetInt("Difficulty"));
    }

    public void SaveTime()
    {
        float time = gm.GetComponent<Timer>().elapsedTime;
        PlayerPrefs.SetFloat("Time", time);
    }

    public void SavePlayerSet()
    {
        bool[] playerSetSave = new bool[81];
        bool[,] tempPlayerSet = gm.GetComponent<GameManager>().playerSets;

        int index = 0;

        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                playerSetSave[index] = tempPlayerSet[i, j];
                index++;
            }
        }
        PlayerPrefsX.SetBoolArray("PlayerSet", playerSetSave);
    }

    public void SaveNumberSet()
    {
        string[] numberSetSave = new string[81];
        string[,] tempNumberSet = gm.GetComponent<GameManager>().numberSets;

        int index = 0;

        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                numberSetSave[index] = tempNumberSet[i, j];
                index++;
            }
        }
        PlayerPrefsX.SetStringArray("NumberSet", numberSetSave);
    }

    public void SaveAnswerSet()
    {
        string[] answerSetSave = new string[81];
        System.Data.DataTable tempAnswerSet = gm.GetComponent<GameManager>().currentSet.Tables["answerset"];

        int index = 0;
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {

                // Each answer cell is stored as its string form, which LoadAnswerSet writes back
                // into the table as a string.
                answerSetSave[index] = tempAnswerSet.Rows[i][j].ToString();
                index++;
            }
        }

        PlayerPrefsX.SetStringArray("AnswerSet", answerSetSave);
    }
}
