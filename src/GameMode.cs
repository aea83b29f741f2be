/// <summary>
/// Int values stored under PlayerPrefs key "GameMode" by Scene.Start.
/// </summary>
public enum GameMode
{
    ChallengeMode = 0,
    HintMode = 1
}
