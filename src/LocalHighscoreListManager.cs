/*
 * Keeps local highscore tables grouped first by family and then by seed, saves each group whole
 * into player preferences, and forwards the local player's accepted scores to a cloud leaderboard
 * manager. At Awake the manager builds family configs from its inspector defaults, loads or
 * creates one saved group per config, links itself to the cloud manager and restores the
 * friend-name list and service identity. A submission passes from the manager's submitScore to the
 * group, which creates the seed's list on first use, hands the score to that list and saves the
 * group under "LHGroup" plus the family. Cloud confirmations return through
 * scoreSuccessfullySubmitted, and checkForScoresToReSubmit sends local-user scores whose posted
 * flag is still false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Holds every seed's list for one family with that family's rules, and is serialized whole by
/// saveGroup, so every field must stay serializable.
/// </summary>
[Serializable]
public class LocalHighscoreListGroup
{

	public string family;

	public int maxScores;
	public bool higherIsBetter;
	public bool storeMultipleScoresPerUser;
	public bool allowOnlyOneSubmissionPerUser;

	/// <summary>
	/// Keyed by seed; a list is added the first time submitScore sees its seed.
	/// </summary>
	public Dictionary<string, LocalHighscoreList> highscoreLists;

	public LocalHighscoreListGroup(string family, int maxScores, bool higherIsBetter, bool storeMultipleScoresPerUser, bool allowOnlyOneSubmissionPerUser)
	{

		this.family = family;

		this.maxScores = maxScores;
		this.higherIsBetter = higherIsBetter;
		this.storeMultipleScoresPerUser = storeMultipleScoresPerUser;
		this.allowOnlyOneSubmissionPerUser = allowOnlyOneSubmissionPerUser;

		highscoreLists = new Dictionary<string, LocalHighscoreList>();

	}

	/// <summary>
	/// Creates the seed's list on first use, lets that list decide whether the score is accepted,
	/// and returns its verdict.
	/// </summary>
	public bool submitScore(int score, string name, string seed, string platform)
	{

		if (!highscoreLists.ContainsKey(seed))
		{
			LocalHighscoreList newList = new LocalHighscoreList(seed, this);
			highscoreLists.Add(seed, newList);
		}
		bool valid = highscoreLists[seed].submitScore(score, name, platform);

		// Saves whether or not the score was accepted, because creating a new seed list alone has
		// already changed the group.
		saveGroup();

		return valid;

	}

	/// <summary>
	/// Saves only when the seed exists; an unknown seed changes nothing and only writes a log line.
	/// </summary>
	public void scoreSuccessfullySubmittedToCloud(int score, string name, string seed)
	{

		if (highscoreLists.ContainsKey(seed))
		{
			highscoreLists[seed].scoreSuccessfullySubmittedToCloud(score, name);
			saveGroup();
		}
		else
		{
			Debug.Log("score reported successful for seed that doesnt exist. this should not happen");
		}

	}

	public LocalHighscoreList getScores(string seed)
	{

		if (highscoreLists.ContainsKey(seed))
		{
			return highscoreLists[seed];
		}
		return null;

	}

	/// <summary>
	/// Returns -1 when the seed has no list yet; otherwise the list's own answer.
	/// </summary>
	public int getBestScoreForName(string name, string seed)
	{
		if (highscoreLists.ContainsKey(seed))
		{
			return highscoreLists[seed].getBestScoreForName(name);
		}
		return -1;
	}

	public LocalHighscore getBestScoreNotForName(string name, string seed)
	{

		if (highscoreLists.ContainsKey(seed))
		{
			return highscoreLists[seed].getBestScoreNotForName(name);
		}
		return null;
	}

	/// <summary>
	/// Overwrites the whole serialized group; loadGroups reads back the same "LHGroup" plus family
	/// key, so both prefixes must match.
	/// </summary>
	public void saveGroup()
	{
		PlayerPrefsSerializer.Save("LHGroup" + family, this);
		Debug.Log("saved group: " + family);
	}

}

public class LocalHighscoreListManager : MonoBehaviour, ScoreValidatorClass 
{

	/// <summary>
	/// Name stored on the local player's scores; only scores carrying this name are sent to the
	/// cloud or resubmitted.
	/// </summary>
	[HideInInspector]
	public static string CURRENT_LOCAL_USER = "!";

	[HideInInspector]
	public static int NUM_FRIENDS_TO_LOAD = 100;
	public static string SCORE_PLATFORM_FOR_SYNC = "ios";

	/// <summary>
	/// Keyed by family, filled by loadGroups at start and by submitScore for families seen later.
	/// </summary>
	public Dictionary<string, LocalHighscoreListGroup> groups;

	public static bool verbose;

	private LocalHighscoreListPrefixConfigs groupConfigs;

	public static FriendRealNameList Friends_List;

	public List<LocalHighscoreListPrefixConfig> defaultConfigs;

	public LeaderboardsManager cloudLeaderboardsManager;

	/// <summary>
	/// Service identity held statically; SetServiceInfo persists it, LoadServiceInfo restores it,
	/// and serviceAlias and platformCode go with every cloud submission.
	/// </summary>
	public static bool loggedIntoService;
	public static string serviceAlias;
	public static string serviceDisplayName;
	public static string platformCode;
	 
	/// <summary>
	/// Sets the crypto key before any load so every ObscuredPrefs read below uses it; configs must
	/// load before groups because loadGroups walks the config table.
	/// </summary>
	void Awake() {
		
		ObscuredPrefs.SetNewCryptoKey("CRYPTO_KEY_PLACEHOLDER");

		groups = new Dictionary<string, LocalHighscoreListGroup>();
		loadGroupConfigs();
		loadGroups();

		cloudLeaderboardsManager.localHighscoreManager = this;

		loadFriendsNameList ();
		LoadServiceInfo ();

	}

	/// <summary>
	/// A key never saved yields an empty string.
	/// </summary>
	public void LoadServiceInfo()
	{
		serviceAlias = ObscuredPrefs.GetString("serviceAlias", string.Empty);
		serviceDisplayName = ObscuredPrefs.GetString("serviceDisplayName", string.Empty);
		platformCode = ObscuredPrefs.GetString("platformCode", string.Empty);
	}

	/// <summary>
	/// Saves immediately so the values survive a restart and are what LoadServiceInfo reads next
	/// time.
	/// </summary>
	public static void SetServiceInfo(string alias, string display, string platform)
	{
		serviceAlias = alias;
		serviceDisplayName = display;
		platformCode = platform;

		ObscuredPrefs.SetString("serviceAlias", serviceAlias);
		ObscuredPrefs.SetString("serviceDisplayName", serviceDisplayName);
		ObscuredPrefs.SetString("platformCode", platformCode);

		ObscuredPrefs.Save ();
	}

    /// <summary>
    /// Maps leaderboard_family to the group and leaderboard_id to the seed, and uses
    /// CURRENT_LOCAL_USER as the name because only that user's scores are sent.
    /// </summary>
    public void scoreSuccessfullySubmitted(ScoreValidationObject score)
    {
		
        if (groups.ContainsKey(score.leaderboard_family))
        {
			groups[score.leaderboard_family].scoreSuccessfullySubmittedToCloud(score.score, CURRENT_LOCAL_USER, score.leaderboard_id);
        }
        else
        {
            Debug.Log("score reported successful for family that doesnt exist. this should not happen");
        }
    }

	/// <summary>
	/// Does nothing unless the cloud manager reports a login; otherwise walks every group, seed
	/// list and score.
	/// </summary>
	public void checkForScoresToReSubmit()
	{

		if (cloudLeaderboardsManager.loggedIn()) {

			foreach (KeyValuePair<string, LocalHighscoreListGroup> g in groups)
			{

				foreach (KeyValuePair<string, LocalHighscoreList> l in g.Value.highscoreLists)
				{

					foreach (LocalHighscore s in l.Value.scores)
					{

						if (!s.posted && s.name == CURRENT_LOCAL_USER)
						{

							Debug.Log ("resubmitted score: " + l.Value.seed + " " + g.Value.family + " " 
								+ serviceAlias + " N/A "
								+ platformCode + " " + s.score);

							// Sends platformCode and "N/A", not the platform the score was stored
							// with.
							cloudLeaderboardsManager.SubmitScore(l.Value.seed, g.Value.family,
								serviceAlias, "N/A",
								platformCode, s.score);

						}

					}

				}

			}

		}

	}

	public void submitTestScore()
	{

		Debug.Log ("added test score");
		// Random.Range with ints excludes the upper bound, so scores run 0 to 99; the empty
		// platform makes submitScore use platformCode.
		submitScore (UnityEngine.Random.Range(0,100), "name", "Normal", "0", string.Empty);


	}

	/// <summary>
	/// Precondition: a "default" config must exist whenever an unknown family arrives, or the
	/// lookup below throws KeyNotFoundException.
	/// </summary>
	public void submitScore(int score, string name, string family, string seed, string platform = "")
	{

		if (!groups.ContainsKey(family))
		{

			Debug.Log("family doesn\'t exist");

			if (!groupConfigs.configs.ContainsKey(family))
			{
				// Example: a first score for family "Hard" with no config copies the four
				// "default" settings into a new "Hard" config, and the group below is built from
				// it.
				addGroupConfig(family, groupConfigs.configs["default"].maxScores, groupConfigs.configs["default"].higherIsBetter, groupConfigs.configs["default"].storeMultipleScoresPerUser, groupConfigs.configs["default"].allowOnlyOneSubmissionPerUser);
			}

			int max = groupConfigs.configs[family].maxScores;
			bool higherIsBetter = groupConfigs.configs[family].higherIsBetter;
			bool storeMultipleScoresPerUser = groupConfigs.configs[family].storeMultipleScoresPerUser;
			bool allowOnlyOneSubmissionPerUser = groupConfigs.configs[family].allowOnlyOneSubmissionPerUser;

			LocalHighscoreListGroup newGroup = new LocalHighscoreListGroup(family, max, higherIsBetter, storeMultipleScoresPerUser, allowOnlyOneSubmissionPerUser);
			groups.Add(family, newGroup);
			if (verbose)
			{
				Debug.Log("created new group: " + family);
			}

			saveGroupConfigs();
		}

		// The default parameter value "" means the stored platformCode is used.
		if (platform == string.Empty)
		{
			platform = platformCode;
		}

		if (groups[family].submitScore(score, name, seed, platform))
		{
			
			if (verbose)
			{
				Debug.Log("submitted score: " + score + " from: " + name + " to " + family + " : " + seed);
			}

			// All three must hold: the static service flag, a local-user score and a live cloud
			// login.
			if (loggedIntoService && name == CURRENT_LOCAL_USER && cloudLeaderboardsManager.loggedIn())
			{

				cloudLeaderboardsManager.SubmitScore (seed, family, 
					serviceAlias, "N/A", 
					platform, score);
				
			}

		}
		else if (verbose)
		{
			Debug.Log("invalid submission score: " + score + " from: " + name + " to " + family + " : " + seed);
		}

	}

	/// <summary>
	/// Returns null when either the family or the seed is unknown.
	/// </summary>
	public LocalHighscoreList getScores(string prefix, string seed)
	{

		if (groups.ContainsKey(prefix))
		{
			return groups[prefix].getScores(seed);
		}
		return null;

	}

	public int getBestScoreForName(string name, string prefix, string seed)
	{

		if (groups.ContainsKey(prefix))
		{
			return groups[prefix].getBestScoreForName(name, seed);
		}
		// Matches the group's -1 for a missing seed, so callers see one sentinel for both cases.
		return -1;

	}

	public LocalHighscore getBestScoreNotForName(string name, string prefix, string seed)
	{

		if (groups.ContainsKey(prefix))
		{
			return groups[prefix].getBestScoreNotForName(name, seed);
		}
		return null;

	}

	/// <summary>
	/// Relies on Dictionary.Add, so an existing prefix throws ArgumentException; submitScore checks
	/// ContainsKey first, and duplicate prefixes in defaultConfigs would throw during Awake.
	/// </summary>
	public void addGroupConfig(string prefix, 
		int maxScores, 
		bool higherIsBetter, 
		bool storeMultipleScoresPerUser,
		bool allowOnlyOneSubmissionPerUser)
	{
		groupConfigs.addGroupConfig(prefix, maxScores, higherIsBetter, storeMultipleScoresPerUser, allowOnlyOneSubmissionPerUser);
		saveGroupConfigs();

	}

	/// <summary>
	/// Rebuilds the config table from scratch on each start from the inspector list.
	/// </summary>
	void loadGroupConfigs()
	{

		groupConfigs = new LocalHighscoreListPrefixConfigs();

		if (verbose)
		{
			Debug.Log("added default configs!");
		}

		foreach(LocalHighscoreListPrefixConfig dc in defaultConfigs)
		{
			addGroupConfig(dc.prefix, dc.maxScores, dc.higherIsBetter, dc.storeMultipleScoresPerUser, dc.allowOnlyOneSubmissionPerUser);
		}

	}

	/// <summary>
	/// Only families present in the config table are loaded; a saved group keeps its own serialized
	/// settings even if the current config for that family differs.
	/// </summary>
	private void loadGroups()
	{

		foreach (KeyValuePair<string, LocalHighscoreListPrefixConfig> c in groupConfigs.configs) {

			if (verbose)
			{
				Debug.Log("loaded " + c.Key);
			}

			// Load returns null when the key was never saved, which sends control to the branch
			// that creates and saves a fresh group.
			LocalHighscoreListGroup LHLG = PlayerPrefsSerializer.Load<LocalHighscoreListGroup>("LHGroup" + c.Key) as LocalHighscoreListGroup;

			if (LHLG == null)
			{
				if (verbose)
				{
					Debug.Log("created group " + c.Key);
				}
				// c.Value.prefix equals c.Key because addGroupConfig keys each config by its
				// prefix.
				LHLG = new LocalHighscoreListGroup(c.Value.prefix, c.Value.maxScores, c.Value.higherIsBetter, c.Value.storeMultipleScoresPerUser, c.Value.allowOnlyOneSubmissionPerUser);
				LHLG.saveGroup();
			}

			groups.Add(c.Key, LHLG);

			Debug.Log ("printing group " + c.Key);
			foreach (var l in groups[c.Key].highscoreLists)
			{
				Debug.Log ("seed: " + l.Key);
				getScores(c.Key, l.Key);

			}

		}

	}

	private void saveGroupConfigs()
	{
	}
		
	/// <summary>
	/// Falls back to an empty list when nothing has been saved yet.
	/// </summary>
	static void loadFriendsNameList()
	{
		Friends_List = PlayerPrefsSerializer.Load<FriendRealNameList>("LHFriendList") as FriendRealNameList;
		if (Friends_List == null) {
			Friends_List = new FriendRealNameList ();
		}
	}

	static void saveFriendsNameList()
	{
		PlayerPrefsSerializer.Save("LHFriendList", Friends_List);
	}

	/// <summary>
	/// Saves the whole list after each addition; Friends_List is only set in Awake, so this needs a
	/// manager to have woken first.
	/// </summary>
	public static void AddNameToFriendsList(string userName, string displayName)
	{
		Friends_List.addDisplayName (userName, displayName);
		saveFriendsNameList ();
	}

}
