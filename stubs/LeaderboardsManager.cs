// Stands in for the cloud leaderboard service: each user's best per board, kept in one file in the saves folder, answers on a later frame.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public interface ScoreValidatorClass
{
    void scoreSuccessfullySubmitted(ScoreValidationObject score);
}

public class LeaderboardsManager : MonoBehaviour
{
    public ScoreValidatorClass localHighscoreManager;

    // by family + "/" + seed, best first in the family's order; read when the game starts
    static string file => Path.Combine(Application.persistentDataPath, "leaderboards.json");
    static Dictionary<string, List<LeaderboardRecord>> boards = load();
    static LeaderboardsManager() { EngineLoop.onReset += () => boards = load(); }

    static Dictionary<string, List<LeaderboardRecord>> load()
    {
        return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, List<LeaderboardRecord>>>(File.ReadAllText(file)) : new Dictionary<string, List<LeaderboardRecord>>();
    }

    static List<LeaderboardRecord> board(string family, string seed)
    {
        string key = family + "/" + seed;
        if (!boards.ContainsKey(key)) boards[key] = new List<LeaderboardRecord>();
        return boards[key];
    }

    public bool loggedIn() { return !string.IsNullOrEmpty(LocalHighscoreListManager.serviceAlias); }

    public void SubmitScore(string seed, string family, string userId, string userName, string platform, int score)
    {
        bool higherIsBetter = ((LocalHighscoreListManager)localHighscoreManager).groups[family].higherIsBetter;
        List<LeaderboardRecord> records = board(family, seed);
        LeaderboardRecord old = records.Find(r => r.UserId == userId);
        if (old == null || (higherIsBetter ? score > old.Score : score < old.Score))
        {
            records.Remove(old);
            int at = records.FindIndex(r => higherIsBetter ? score > r.Score : score < r.Score);
            records.Insert(at < 0 ? records.Count : at, new LeaderboardRecord(userId, userName, score, platform));
            File.WriteAllText(file, JsonSerializer.Serialize(boards));
        }
        EngineLoop.Say("leaderboard", "score " + score + " posted to " + family + " " + seed);
        ScoreValidatorClass validator = localHighscoreManager;
        EngineLoop.Later(() => validator.scoreSuccessfullySubmitted(new ScoreValidationObject { leaderboard_id = seed, leaderboard_family = family, score = score }));
    }

    // firstRank is 1-based; with a friends list only those users and the signed-in player
    public void GetLeaderboard(string seed, string family, int firstRank, int count, string platform, string[] friends, System.Action<LeaderboardResults> callback)
    {
        LeaderboardResults results = !loggedIn() ? new LeaderboardResults(false, "not logged in") : new LeaderboardResults(true, "", new ArrayList(board(family, seed)
            .Where(r => friends == null || friends.Contains(r.UserId) || r.UserId == LocalHighscoreListManager.serviceAlias)
            .Skip(firstRank - 1).Take(count).ToList()));
        EngineLoop.Later(() => callback(results));
    }
}
