/*
 * Keeps one best-first list of local scores for a seed, under its group's rules: whether higher or
 * lower wins, a cap, and one or several submissions per name. submitScore refuses or places a
 * score, then trims the list to the cap. The other methods look scores up by name, mark a matching
 * entry as posted, and render one page of names or scores as newline-joined lines.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LocalHighscore
{

	public int score;
	public string name;
	public string platform;
	public bool posted;

}

[Serializable]
public class LocalHighscoreList
{

	public string seed;
	public LocalHighscoreListGroup myGroup;
	public List<LocalHighscore> scores;

	public LocalHighscoreList(string seed, LocalHighscoreListGroup group)
	{

		this.seed = seed;
		myGroup = group;
		scores = new List<LocalHighscore>();

	}

	bool better(int a, int b)
	{
		return myGroup.higherIsBetter ? a > b : a < b;
	}

	// scores stay best first; false when the score is refused
	public bool submitScore(int score, string name, string platform)
	{

		// Because the list is best first, old is this name's best. With one submission per user it
		// is refused outright. Otherwise, unless several scores per user are kept, the new score
		// must beat old, which is then removed.
		LocalHighscore old = scores.Find(s => s.name == name);
		if (old != null)
		{
			if (myGroup.allowOnlyOneSubmissionPerUser)
			{
				return false;
			}
			if (!myGroup.storeMultipleScoresPerUser)
			{
				if (!better(score, old.score))
				{
					return false;
				}
				scores.Remove(old);
			}
		}

		// at is the first entry the new score beats, so ties go after equal scores. With lower
		// better and [10, 20], 15 goes to index 1.
		int at = scores.FindIndex(s => better(score, s.score));
		if (at < 0)
		{
			at = scores.Count;
		}
		if (at >= myGroup.maxScores)
		{
			return false;
		}

		scores.Insert(at, new LocalHighscore { score = score, name = name, platform = platform });
		// at was below the cap, so one insert can overrun it by at most one entry.
		if (scores.Count > myGroup.maxScores)
		{
			scores.RemoveAt(scores.Count - 1);
		}
		return true;

	}

	public void scoreSuccessfullySubmittedToCloud(int score, string name)
	{
		LocalHighscore s = scores.Find(x => x.name == name && x.score == score);
		if (s != null)
		{
			s.posted = true;
		}
	}

	public int getBestScoreForName(string name)
	{
		LocalHighscore s = scores.Find(x => x.name == name);
		return s == null ? -1 : s.score;
	}

	public LocalHighscore getBestScoreNotForName(string name)
	{
		return scores.Find(x => x.name != name);
	}

	public string toStringNamesOnly(string playerColor, int page, int pageSize)
	{
		return pageLines(s => s.name == LocalHighscoreListManager.CURRENT_LOCAL_USER ? "You" : s.name, playerColor, page, pageSize);
	}

	public string toStringScoresOnly(string playerColor, int page, int pageSize)
	{
		return pageLines(s => s.score.ToString(), playerColor, page, pageSize);
	}

	// that page's lines, the local user's wrapped in the player colour when one is given
	string pageLines(Func<LocalHighscore, string> line, string playerColor, int page, int pageSize)
	{
		List<string> lines = new List<string>();
		// Page 1 of size 10 covers indices 10 to 19 and stops early at the list's end; a page past
		// the end gives an empty string.
		for (int i = page * pageSize; i < scores.Count && i < (page + 1) * pageSize; i++)
		{
			string text = line(scores[i]);
			if (scores[i].name == LocalHighscoreListManager.CURRENT_LOCAL_USER && playerColor != string.Empty)
			{
				text = "<#" + playerColor + ">" + text + "</color>";
			}
			lines.Add(text);
		}
		return string.Join("\n", lines);
	}

}
