/*
 * Holds per-family highscore settings keyed by prefix; the manager fills this table from its
 * inspector defaults and copies one entry into each group it builds.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LocalHighscoreListPrefixConfig
{

	/// <summary>
	/// A config left at "default" is the one submitScore copies for families that have no config.
	/// </summary>
	public string prefix = "default";

	public bool higherIsBetter = true;
	public int maxScores;
	public bool storeMultipleScoresPerUser;
	public bool allowOnlyOneSubmissionPerUser;

}

[Serializable]
public class LocalHighscoreListPrefixConfigs
{

	public Dictionary<string, LocalHighscoreListPrefixConfig> configs;

	public LocalHighscoreListPrefixConfigs()
	{
		configs = new Dictionary<string, LocalHighscoreListPrefixConfig>();
	}

	public void addGroupConfig(string prefix, int maxScores, bool higherIsBetter, bool storeMultipleScoresPerUser, bool allowOnlyOneSubmissionPerUser)
	{

		LocalHighscoreListPrefixConfig newConfig = new LocalHighscoreListPrefixConfig ();
		newConfig.prefix = prefix;
		newConfig.maxScores = maxScores;
		newConfig.higherIsBetter = higherIsBetter;
		newConfig.storeMultipleScoresPerUser = storeMultipleScoresPerUser;
		newConfig.allowOnlyOneSubmissionPerUser = allowOnlyOneSubmissionPerUser;
			
		// Dictionary.Add throws ArgumentException when the prefix is already present.
		this.configs.Add (prefix, newConfig);

	}

}
