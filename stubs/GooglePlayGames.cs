// Stands in for the Play Games sign-in service (with the engine's Social API): a local player, achievements and scores kept per player in one file in the saves folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// The interface lists only authenticated and Authenticate, far fewer members than Unity's
    /// ILocalUser, so only these can be used through Social.localUser.
    /// </summary>
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        bool completed { get; }
    }
}

namespace UnityEngine
{
    // the active social platform is the Play Games one
    public static class Social
    {
        public static ILocalUser localUser => GooglePlayGames.PlayGamesPlatform.Instance.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress(achievementID, progress, callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(score, board, callback); }
        public static void LoadAchievements(Action<IAchievement[]> callback) { GooglePlayGames.PlayGamesPlatform.Instance.LoadAchievements(callback); }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesLocalUser : ILocalUser
    {
        internal string name = "", id = "";
        public bool authenticated { get; internal set; }

        // signs in as the machine's user, answering on a later frame; only once the platform is activated
        public void Authenticate(Action<bool> callback)
        {
            bool ok = PlayGamesPlatform.activated;
            EngineLoop.Later(() =>
            {
                if (ok && !authenticated)
                {
                    name = Environment.UserName;
                    id = "g" + (uint)name.Aggregate(17, (h, c) => h * 31 + c);
                    authenticated = true;
                    EngineLoop.Say("signin", "signed in as " + name);
                }
                callback(ok);
            });
        }
    }

    public class PlayGamesPlatform
    {
        class Achievement : IAchievement { public string id { get; set; } public bool completed => true; }
        class Kept { public HashSet<string> achieved { get; set; } = new HashSet<string>(); public SortedDictionary<string, long> best { get; set; } = new SortedDictionary<string, long>(); }

        // by player id; read when the game starts
        static string file => Path.Combine(Application.persistentDataPath, "playgames.json");
        static Dictionary<string, Kept> players = load();
        internal static bool activated;   // for the process, as the game's own flag (not cleared by a reset)
        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();
        public static bool DebugLogEnabled;
        internal readonly PlayGamesLocalUser localUser = new PlayGamesLocalUser();

        static PlayGamesPlatform()
        {
            EngineLoop.onReset += () => { Instance = new PlayGamesPlatform(); players = load(); };
        }

        static Dictionary<string, Kept> load()
        {
            return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, Kept>>(File.ReadAllText(file)) : new Dictionary<string, Kept>();
        }

        static void save() { File.WriteAllText(file, JsonSerializer.Serialize(players)); }

        /// <summary>
        /// The configuration is ignored. A fresh instance replaces the old one, so a player who was
        /// signed in is signed out.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Instance = new PlayGamesPlatform(); }
        public static void Activate() { activated = true; }

        public void SignOut()
        {
            if (!localUser.authenticated) return;
            localUser.authenticated = false;
            EngineLoop.Say("signin", "signed out");
        }

        public string GetUserDisplayName() { return localUser.authenticated ? localUser.name : ""; }
        public string GetUserId() { return localUser.authenticated ? localUser.id : ""; }
        public void SetDefaultLeaderboardForUI(string board) { }   // the game passes null: every board

        Kept kept()
        {
            if (!players.ContainsKey(localUser.id)) players[localUser.id] = new Kept();
            return players[localUser.id];
        }

        /// <summary>
        /// Prints the player's best score on each board and opens no leaderboard screen, unlike
        /// Play Games.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            if (!localUser.authenticated) { EngineLoop.Say("gpgs", "leaderboards need sign in"); return; }
            var scores = kept().best.Select(b => b.Key + " " + b.Value);
            EngineLoop.Say("gpgs", "leaderboards: " + (scores.Any() ? string.Join(", ", scores) : "no scores"));
        }

        internal void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = localUser.authenticated;
            // Play Games reveals an achievement at 0 and sets the progress of an incremental one
            // for values in between. Here anything under 100 is dropped, and 100 or more unlocks
            // the achievement once per player.
            if (ok && progress >= 100 && kept().achieved.Add(achievementID)) { save(); EngineLoop.Say("gpgs", "achievement unlocked: " + achievementID); }
            EngineLoop.Later(() => callback(ok));
        }

        internal void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = localUser.authenticated;
            if (ok)
            {
                var best = kept().best;
                // Only a higher score replaces the kept best, whatever the board. Play Games
                // boards can also be set so that lower is better.
                if (!best.ContainsKey(board) || score > best[board]) { best[board] = score; save(); }
                EngineLoop.Say("gpgs", "score " + score + " reported to " + board);
            }
            EngineLoop.Later(() => callback(ok));
        }

        internal void LoadAchievements(Action<IAchievement[]> callback)
        {
            var got = localUser.authenticated ? kept().achieved.Select(a => (IAchievement)new Achievement { id = a }).ToArray() : new IAchievement[0];
            EngineLoop.Later(() => callback(got));
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder { public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); } }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer { internal class Placeholder { } }
