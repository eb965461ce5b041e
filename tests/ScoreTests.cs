/*
 * Checks the ordering and admission rules of LocalHighscoreList on lists built in memory. With the
 * app running, it also checks that the manager keeps its groups across a relaunch and that the
 * cloud leaderboard shows ten rows a page. The name "!" is the player, shown as You.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// the local score lists, their saving, and the cloud leaderboard's pages.
public class ScoreTests
{
	static LocalHighscoreList List(int max, bool higherIsBetter, bool multiple = false, bool oneSubmission = false)
	{
		return new LocalHighscoreList("7", new LocalHighscoreListGroup("f", max, higherIsBetter, multiple, oneSubmission));
	}

	static string Scores(LocalHighscoreList list) { return string.Join(" ", list.scores.Select(s => s.name + s.score)); }

	[Fact]
	public void ListsKeepOrderCapAndOneScorePerUser()
	{
		// With all three places full (9, 7, 5), a 1 is refused, while an 8 enters and pushes a's 5
		// out, which leaves a with no best score (-1).
		var high = List(3, true);
		Assert.True(high.submitScore(5, "a", "android"));
		Assert.True(high.submitScore(9, "b", "android"));
		Assert.True(high.submitScore(7, "!", "android"));
		Assert.False(high.submitScore(1, "d", "android"));
		Assert.True(high.submitScore(8, "d", "android"));
		Assert.Equal("b9 d8 !7", Scores(high));
		// Each user keeps one entry: b's 6 is below its 9 and is refused, while the 10 for !
		// replaces its 7.
		Assert.False(high.submitScore(6, "b", "android"));
		Assert.True(high.submitScore(10, "!", "android"));
		Assert.Equal("!10 b9 d8", Scores(high));
		Assert.Equal(10, high.getBestScoreForName("!"));
		Assert.Equal(-1, high.getBestScoreForName("a"));
		Assert.Equal("b", high.getBestScoreNotForName("!").name);

		high.scoreSuccessfullySubmittedToCloud(10, "!");
		Assert.Equal(new[] { true, false, false }, high.scores.Select(s => s.posted));

		// The page index and page size select rows: page 1 of size 2 holds only d, and page 2 is
		// empty. The player's row is coloured only when a colour is given.
		Assert.Equal("<#ff0000>You</color>\nb", high.toStringNamesOnly("ff0000", 0, 2));
		Assert.Equal("<#ff0000>10</color>\n9", high.toStringScoresOnly("ff0000", 0, 2));
		Assert.Equal("d", high.toStringNamesOnly("ff0000", 1, 2));
		Assert.Equal("You\nb\nd", high.toStringNamesOnly("", 0, 10));
		Assert.Equal("", high.toStringScoresOnly("", 2, 2));

		var low = List(10, false);
		low.submitScore(5, "a", "");
		low.submitScore(3, "b", "");
		low.submitScore(8, "c", "");
		// With lower scores better, c's 4 replaces its 8, and a's 6 is refused.
		Assert.True(low.submitScore(4, "c", ""));
		Assert.False(low.submitScore(6, "a", ""));
		Assert.Equal("b3 c4 a5", Scores(low));

		var once = List(10, false, oneSubmission: true);
		Assert.True(once.submitScore(5, "!", ""));
		// oneSubmission refuses even a better second score.
		Assert.False(once.submitScore(2, "!", ""));
		Assert.Equal("!5", Scores(once));

		var many = List(10, true, multiple: true);
		many.submitScore(5, "a", "");
		many.submitScore(2, "a", "");
		many.submitScore(9, "a", "");
		Assert.Equal("a9 a5 a2", Scores(many));
	}

	[Fact]
	public void GroupsAreSavedAndLoadedAgain()
	{
		Play.Start();
		var scores = Play.Find("LocalHighscores").GetComponent<LocalHighscoreListManager>();
		scores.submitScore(12, "!", "daily", "2024");
		scores.submitScore(9, "x", "daily", "2024");
		Play.Do("wait 1");
		Play.Relaunch();
		var loaded = Play.Find("LocalHighscores").GetComponent<LocalHighscoreListManager>().getScores("daily", "2024");
		Assert.Equal("x9 !12", Scores(loaded));
		// The scores are reloaded in ascending order because this group counts lower as better,
		// and only the player's entry is marked posted.
		Assert.Equal(new[] { false, true }, loaded.scores.Select(s => s.posted));
		Assert.False(loaded.myGroup.higherIsBetter);
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void CloudLeaderboardPages()
	{
		Play.Start();
		Play.Do("wait 1");
		var gamecenter = Play.Find("GamecenterHandler").GetComponent<GamecenterHandler>();
		Assert.NotEqual("", LocalHighscoreListManager.serviceAlias);
		var cloud = gamecenter.localScores.cloudLeaderboardsManager;
		for (int i = 1; i <= 12; i++) cloud.SubmitScore("5", "ranked", "user" + i, "user" + i, "android", 40 + i);
		cloud.SubmitScore("5", "ranked", LocalHighscoreListManager.serviceAlias, "N/A", "android", 46);
		// user3's 60 replaces its 43, and the player's 46 ranks after user6's equal 46.
		cloud.SubmitScore("5", "ranked", "user3", "user3", "android", 60);
		gamecenter.getAndDisplayLeaderboard("ranked", "5", "ff0000", 0);
		Play.Do("wait 1");
		Assert.Equal("user3\nuser12\nuser11\nuser10\nuser9\nuser8\nuser7\nuser6\n<#ff0000>You</color>\nuser5", Play.Text("leaderboard names"));
		Assert.Equal("60\n52\n51\n50\n49\n48\n47\n46\n<#ff0000>46</color>\n45", Play.Text("leaderboard scores"));
		Assert.True(gamecenter.morePages);
		gamecenter.getAndDisplayLeaderboard("ranked", "5", "ff0000", 1);
		Play.Do("wait 1");
		// Thirteen entries fill page 0 and leave three on page 1, which is the last.
		Assert.Equal("user4\nuser2\nuser1", Play.Text("leaderboard names"));
		Assert.Equal("44\n42\n41", Play.Text("leaderboard scores"));
		Assert.False(gamecenter.morePages);
		Assert.Empty(EngineLoop.errors);
	}
}
