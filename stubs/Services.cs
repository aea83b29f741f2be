// Plain stand-ins for the game's services: Google Play Games leaderboards (GPGSManager), AdMob
// interstitials (AdmobManager) and Unity Ads (UnityAdManager). No service is reached: the
// leaderboard keeps the posted scores in memory and the ads only log that they would show.
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
    namespace BasicApi
    {
        internal static class PlayGamesClientConfiguration { }
    }

    internal static class PlayGamesPlatform { }
}

public class GPGSManager
{
    public static GPGSManager instance = new GPGSManager();

    public readonly Dictionary<string, long> scores = new Dictionary<string, long>();

    public void UpdateLeaderboardScore(long score, string leaderboardId)
    {
        scores[leaderboardId] = score;
    }

    public void DisplayLeaderboard()
    {
        Debug.Log("Leaderboards: " + (scores.Count == 0 ? "no score posted" : string.Join(", ", scores)));
    }
}

public class AdmobManager
{
    public static AdmobManager Instance = new AdmobManager();

    public void ShowInterstitial()
    {
        Debug.Log("AdMob: an interstitial ad would show here.");
    }
}

public class UnityAdManager
{
    public static UnityAdManager Instance = new UnityAdManager();

    public void callShowAdWhenReady()
    {
        Debug.Log("Unity Ads: a rewarded ad would show here.");
    }
}
