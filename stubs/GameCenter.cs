// Stands in for the iOS Game Center plugin, absent from this Android build: it records what is registered and reported, shows no view.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GK_Player { public string Alias, DisplayName; }
public class GK_LeaderboardResult : SA.Common.Models.Result { }

public static class GameCenterManager
{
    public static event Action OnGameCenterViewDismissed;
    public static List<string> FriendsList = new List<string>();
    public static readonly List<string> RegisteredAchievements = new List<string>();
    public static readonly Dictionary<string, long> ReportedScores = new Dictionary<string, long>();

    static GameCenterManager()
    {
        EngineLoop.onReset += () => { OnGameCenterViewDismissed = null; FriendsList.Clear(); RegisteredAchievements.Clear(); ReportedScores.Clear(); };
    }

    public static void RegisterAchievement(string id) { if (!RegisteredAchievements.Contains(id)) RegisteredAchievements.Add(id); }
    /// <summary>
    /// Only the latest score for each leaderboard id is kept here, overwriting any earlier one, and
    /// nothing is sent to Game Center as the plugin does.
    /// </summary>
    public static void ReportScore(long score, string leaderboardId) { ReportedScores[leaderboardId] = score; }
    public static void ShowAchievements() { Debug.Log("Game Center is not on this device"); }
    public static void RetrieveFriends() { Debug.Log("Game Center is not on this device"); }
    public static GK_Player GetPlayerById(string id) { return null; }   // no Game Center players are known
}

namespace SA.Common.Models
{
    public class Error { public string Message; }

    public class Result
    {
        public Error Error;
        public bool IsSucceeded => Error == null;
    }
}
