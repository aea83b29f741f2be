/*
 * Restores a saved board from PlayerPrefs into the GameManager on the same object. Player-cell
 * flags, answers and placed numbers each come from an 81-element array read row by row, so cell
 * (i, j) takes index i * 9 + j, the same layout SaveGame writes under the same keys.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class LoadGame : MonoBehaviour
{
    
    GameManager gameManager;

    public void LoadPlayerSet()
    {
        int index = 0;
        bool[] temp = PlayerPrefsX.GetBoolArray("PlayerSet");

        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                gameObject.GetComponent<GameManager>().playerSets[i, j] = temp[index];
                index++;
            }
        }
    }

    public void LoadAnswerSet()
    {
        int index = 0;
        string[] temp = PlayerPrefsX.GetStringArray("AnswerSet");
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {

                gameObject.GetComponent<GameManager>()
                .currentSet.Tables["answerset"].Rows[i][j]
                = temp[index];
                index++;
            }
        }

    }

    public void LoadNumberSet()
    {
        int index = 0;
        string[] temp = PlayerPrefsX.GetStringArray("NumberSet");
        gameManager = GetComponent<GameManager>();

        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {

                gameManager.numberSets[i, j] = temp[index];
                    
                //store the number count placed
                if (!gameManager.numberSets[i, j].Equals(string.Empty))
                {
                    // Empty strings mark unfilled cells and are not counted; each filled digit
                    // adds one to its tally, so three saved 5s raise numbers["5"] by three on top
                    // of whatever it already held.
                    gameManager.numbers[gameManager.numberSets[i, j]]++;
                }

                index++;
            }
        }
    }
}
