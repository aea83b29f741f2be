using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts the seconds of the current game while one is on (PlayerPrefs "InGame" is 1) and shows
/// them as mm:ss in GameManager.TimerPanel.
/// </summary>
public class Timer : MonoBehaviour
{
    public float elapsedTime;

    private GameManager gameManager;

    void Awake()
    {
        gameManager = GetComponent<GameManager>();
    }

    public void SetTimer()
    {
        elapsedTime = 0;
    }

    void Update()
    {
        if (PlayerPrefs.GetInt("InGame") == 1)
        {
            elapsedTime += Time.deltaTime;
            gameManager.TimerPanel.text = string.Format("{0:00}:{1:00}", (int)elapsedTime / 60, (int)elapsedTime % 60);
        }
    }
}
