using UnityEngine;

/// <summary>
/// Plays the game's sound effects on the AudioSource beside it while SFX is on.
/// </summary>
public class SFXManager : MonoBehaviour
{
    public static SFXManager Instance;

    public AudioClip[] audioClips;

    void Awake()
    {
        Instance = this;
    }

    public void PlayAudioClip(int index)
    {
        if (PlayerPrefs.GetInt("SFX") == 1)
        {
            GetComponent<AudioSource>().PlayOneShot(audioClips[index]);
        }
    }
}
