/*
 * Checks progress that outlives a single game: ranks and difficulty, the repeatable daily and
 * weekly boards with their attempts, leaderboards, the back key, achievements and the Play Games
 * sign-in. Start waits three seconds so the first tap counts, and Mode enters a mode and reads its
 * tutorial. Mate and Surrender end a game. Several tests relaunch on the same data folder to show
 * what is kept.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class ProgressTests
{
	/// <summary>
	/// Drops every angle-bracket tag and leaves only the text, so a coloured rank line reads like
	/// "rank 21 -&gt; 20".
	/// </summary>
	static string Shown(string name) { return Regex.Replace(Play.Text(name), "<[^>]*>", ""); }

	/// <summary>
	/// The squares are cloned so a kept position stays as it was when taken.
	/// </summary>
	static sbyte[] Squares() { return (sbyte[])Play.Board.theBoard.squares.Clone(); }

	// every tutorial step shown, read with "got it"
	static void Tutorial()
	{
		// The first wait lets a step appear. The loop then reads steps until got it is hidden, so
		// it handles any number of steps, including none.
		Play.Do("wait 2");
		while (Play.On("gotit")) Play.Do("tap gotit", "wait 2");
	}

	static void Start()
	{
		Play.Start();
		Play.Do("wait 3");
	}

	static void Mode(string mode)
	{
		Play.Do("tap " + mode, "wait 1");
		Tutorial();
	}

	// white mates at once by the rook, Ra8; then the surrender tutorial is read and the result shown
	static void Mate(bool read = true)
	{
		var s = new sbyte[64];
		// The position has the white king on e1 and a rook on a1, and the black king on h8 behind
		// pawns on f7, g7 and h7, which take away its escape squares. With read false, the method
		// returns right after the mating taps and leaves the tutorial and the result for the
		// caller to watch.
		s[4] = 6; s[0] = 4; s[63] = -6; s[53] = s[54] = s[55] = -1;
		Play.Board.theBoard = new cgBoard(s, true);
		Play.Do("tap a1", "tap a8");
		if (!read) return;
		Tutorial();
		Play.Do("wait 5");
	}

	/// <summary>
	/// The five-second wait lets every result line appear before any is read.
	/// </summary>
	static void Surrender() { Play.Do("tap menu", "tap surrender", "wait 5"); }

	[Fact]
	public void RanksAndDifficulty()
	{
		Start();
		Mode("ranked");
		Surrender();
		// A surrender at rank 20 keeps it at 20, a mate raises it to 21, and the next surrender
		// lowers it back.
		Assert.Equal("rank <#94B77B>20</color> -> <#94B77B>20</color>", Play.Text("line3"));
		Play.Do("tap continue", "wait 1");
		Mate();
		Assert.Equal("rank <#94B77B>20</color> -> <#95B67A>21</color>", Play.Text("line3"));
		Play.Do("tap continue", "wait 1");
		Surrender();
		Assert.Equal("rank 21 -> 20", Shown("line3"));
		Play.Do("tap continue", "wait 1", "tap menu", "tap quit", "wait 1");
		Mode("freeplay");
		// The difficulty drag runs from 0 to 1080. In freeplay it moves the rank shown on reset
		// from 20 to 30; in versus it moves a material edge from white +30 to black +50. Reset
		// builds that edge into the board, with black ahead by 49 to 51.
		Play.Do("drag difficulty 1080");
		Assert.Equal("• reset board (rank 30)", Shown("reset"));
		Play.Do("drag difficulty 0");
		Assert.Equal("• reset board (rank 20)", Shown("reset"));
		Play.Do("tap menu", "tap quit", "wait 1", "tap versus", "wait 1", "drag difficulty 0");
		Assert.Equal("• reset board (<#94B77B>white +30</color>)", Play.Text("reset"));
		Play.Do("drag difficulty 1080", "tap reset");
		Assert.Equal("• reset board (<#E04B4B>black +50</color>)", Play.Text("reset"));
		var board = Play.Board.theBoard.squares;
		Assert.InRange(cgBoard.materialOf(board, false) - cgBoard.materialOf(board, true), 49, 51);
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void DailyAndWeeklyBoards()
	{
		var boards = new List<sbyte[]>();
		// Two fresh starts, each on a new data folder, must give identical boards: entries 0 and 2
		// are weekly, 1 and 3 are daily.
		for (int i = 0; i < 2; i++)
		{
			Start();
			Mode("weekly");
			boards.Add(Squares());
			Play.Do("tap menu", "tap quit", "wait 1");
			Mode("daily");
			boards.Add(Squares());
		}
		Assert.Equal(boards[0], boards[2]);
		Assert.Equal(boards[1], boards[3]);
		Assert.Equal("3 attempts remaining", Play.Text("attempts"));
		Play.PlayAnyMove();
		Play.Do("wait 1");
		Tutorial();
		// The position after a move and its reply must come back when daily is opened after a
		// relaunch.
		var left = Squares();
		Play.Relaunch();
		Play.Do("wait 3", "tap daily", "wait 1");
		Assert.Equal(left, Play.Board.theBoard.squares);
		// Each surrender uses one attempt, going 2, 1, then 0. At none, the blocker covers the
		// board, still does after a relaunch, and a move is not taken.
		for (int i = 2; i >= 0; i--)
		{
			Surrender();
			Play.Do("tap continue", "wait 1");
			Assert.Equal(i + " attempts remaining", Play.Text("attempts"));
			Play.Do("tap reset", "wait 1");
		}
		Assert.True(Play.On("blocker"));
		Play.Relaunch();
		Play.Do("wait 3", "tap daily", "wait 1");
		Assert.Equal("0 attempts remaining", Play.Text("attempts"));
		Assert.True(Play.On("blocker"));
		Play.PlayAnyMove();
		Assert.Empty(Play.Board.theBoard.moves);
		Assert.Empty(EngineLoop.errors);
	}

	// eleven other players on today's daily board; the friends button is hidden by the game, so its message is sent
	[Fact]
	public void Leaderboards()
	{
		Start();
		// Players 2 to 12 get scores 2 to 12 under today's seed. The player's mate then scores 1
		// and heads the list, so a lower score ranks higher here.
		string seed = MyRandom.getDailySeed().ToString();
		var cloud = Play.Find("LocalHighscores").GetComponent<LeaderboardsManager>();
		for (int i = 2; i <= 12; i++) cloud.SubmitScore(seed, "daily", "player" + i, "", "android", i);
		Mode("daily");
		Mate();
		Play.Do("tap continue", "wait 1", "tap leaderboard", "wait 1");
		Assert.Equal(MyRandom.getDayTitle(), Play.Text("leaderboard title"));
		// Pages hold ten rows: the first has You and players 2 to 10, and the second only players
		// 11 and 12. next and prev show only where another page exists.
		Assert.Equal("<#A7DBDB>You</color>\n" + string.Join("\n", Enumerable.Range(2, 9).Select(i => "player" + i)), Play.Text("leaderboard names"));
		Assert.Equal("<#A7DBDB>1</color>\n2\n3\n4\n5\n6\n7\n8\n9\n10", Play.Text("leaderboard scores"));
		Assert.StartsWith("001\n002\n", Shown("leaderboard ranks"));
		Assert.True(Play.On("next") && !Play.On("prev"));
		Play.Do("tap next", "wait 1");
		Assert.Equal("player11\nplayer12", Play.Text("leaderboard names"));
		Assert.StartsWith("011\n", Shown("leaderboard ranks"));
		Assert.True(Play.On("prev") && !Play.On("next"));
		// earlier moves to the previous day, which has no scores, and later returns to today.
		Play.Do("tap earlier", "wait 1");
		Assert.Equal(MyRandom.getDayTitle(1), Play.Text("leaderboard title"));
		Assert.Equal("no scores", Play.Text("leaderboard names"));
		Play.Do("tap later", "wait 1");
		// showFriends narrows the list to the player alone, and everyone brings all rows back.
		Play.Find("GameLeaderboard").SendMessage("showFriends");
		Play.Do("wait 1");
		Assert.Equal("<#A7DBDB>You</color>", Play.Text("leaderboard names"));
		Play.Do("tap everyone", "wait 1");
		Assert.Equal("player10", Play.Text("leaderboard names").Split('\n')[9]);
		Play.Relaunch();
		Play.Do("wait 3", "tap daily", "wait 1", "tap leaderboard", "wait 1");
		Assert.StartsWith("<#A7DBDB>You</color>\nplayer2\n", Play.Text("leaderboard names"));
		// Tapping playgames signs out, as PlayGamesSignIn shows, so the title is marked offline
		// and only the local score is listed.
		Play.Do("tap close", "wait 1", "tap menu", "tap quit", "wait 1", "tap playgames", "wait 1", "tap daily", "wait 1", "tap leaderboard", "wait 1");
		Assert.Equal(MyRandom.getDayTitle() + " // offline", Play.Text("leaderboard title"));
		Assert.Equal("<#A7DBDB>You</color>", Play.Text("leaderboard names"));
		Play.Do("tap close", "wait 1", "tap menu", "tap quit", "wait 1");
		Mode("ranked");
		Surrender();
		Play.Do("tap continue", "wait 1", "tap scores", "wait 1");
		Assert.Equal("<#A7DBDB>20</color>", Play.Text("leaderboard scores"));
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void GameMenuAndBackKey()
	{
		Start();
		// Back on the main menu sends the app to the background, and resume brings it back.
		Play.Do("back");
		Assert.True(Play.Said("[app] moved to background"));
		Play.Do("resume");
		Mode("freeplay");
		Play.PlayAnyMove();
		Play.Do("wait 1");
		Tutorial();
		var b = Play.Board.theBoard;
		Play.PlayAnyMove();
		// In a game, back opens the game menu, which holds the reply at three moves. A second back
		// closes it, and the reply follows, making four.
		Play.Do("back", "wait 2");
		Assert.True(Play.On("game menu"));
		Assert.Equal(3, b.moves.Count);
		Play.Do("back", "wait 1");
		Assert.False(Play.On("game menu"));
		Assert.Equal(4, b.moves.Count);
		Play.Do("tap buttons", "wait 1");
		Play.PlayAnyMove();
		// Quitting right after a move leaves the reply unplayed at five moves. Entering freeplay
		// again resumes that game, and the reply comes, making six.
		Play.Do("back", "tap quit", "wait 2");
		Assert.True(Play.On("main menu"));
		Assert.Equal(5, Play.Board.theBoard.moves.Count);
		Play.Do("tap freeplay", "wait 1");
		Assert.Equal(6, Play.Board.theBoard.moves.Count);
		// Backs inside a game open its menu instead, so in this chain only the last back, on the
		// main menu, adds the second background line.
		Play.Do("back", "tap surrender", "wait 5", "tap continue", "wait 1", "back", "tap quit", "wait 1", "back");
		Assert.Equal(2, EngineLoop.said.Count(l => l == "[app] moved to background"));
		Assert.False(Play.On("game menu"));
		Assert.Empty(EngineLoop.errors);
	}

	// six daily wins in a row before today
	[Fact]
	public void Achievements()
	{
		Start();
		Play.Do("tap playgames", "wait 1");
		// A win recorded on yesterday's seed with a streak of 6 makes today's win the seventh in a
		// row.
		ObscuredPrefs.SetInt("dailyLastWinSeed", MyRandom.getDailySeed(1));
		ObscuredPrefs.SetInt("dailyStreak", 6);
		Mode("daily");
		Mate(false);
		var alerts = new List<string>();
		// The alert text is sampled once a second for 50 seconds, since the alerts follow one
		// another. Duplicates are dropped before the checks, and eight notification sounds are
		// expected.
		for (int i = 0; i < 50; i++)
		{
			alerts.Add(Shown("alert text"));
			Play.Do("wait 1");
		}
		alerts = alerts.Distinct().ToList();
		Assert.Equal(8, EngineLoop.said.Count(l => l == "[sound] notification"));
		Assert.Contains("Day by day Achievement Complete!\nWin 7 dailies in a row", alerts);
		Assert.Contains("Congratulations! Daily Pro Streaks unlocked!", alerts);
		Assert.Contains("Day one Achievement Complete!\nWin your first daily board", alerts);
		Play.Relaunch();
		Play.Do("wait 3", "tap achievements", "wait 1");
		// After a relaunch the achievements screen counts seven. Two taps of more reach the last
		// page, which starts at the seventeenth achievement.
		Assert.Equal("7/24 Complete", Play.Text("achievements complete"));
		Assert.Contains("Day one √", Shown("achievement names"));
		Play.Do("tap more", "tap more");
		Assert.StartsWith("17 Fool's mate √", Shown("achievement names"));
		Assert.True(Play.On("previous") && !Play.On("more"));
		Play.Do("tap done", "wait 1");
		Mode("daily");
		Mate();
		// A second daily win on the same day is expected to play no notification.
		Assert.False(Play.Said("[sound] notification"));
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void PlayGamesSignIn()
	{
		Start();
		// A fresh start signs in at once and shows the leaderboards icon instead of the sign-in
		// icon.
		Assert.True(Play.Said("[signin] signed in as") && Play.On("leaderboards icon") && !Play.On("sign in icon"));
		Play.Do("tap leaderboards");
		Assert.True(Play.Said("[gpgs] leaderboards:"));
		Play.Do("tap playgames");
		// Tapping playgames signs out, and the sign-out holds over relaunches: there is no sign-in
		// line, no leaderboard button in ranked, and no score reported after a mate.
		Assert.True(Play.Said("[signin] signed out") && Play.On("sign in icon") && !Play.On("leaderboards icon"));
		Play.Relaunch();
		Play.Do("wait 3");
		Assert.False(Play.Said("[signin]"));
		Mode("ranked");
		Assert.False(Play.On("leaderboard"));
		Mate();
		Assert.False(Play.Said("[gpgs] score"));
		Play.Relaunch();
		Play.Do("wait 3");
		Assert.False(Play.Said("[signin]"));
		// Tapping leaderboards signs in again and then reports what was earned while signed out.
		Play.Do("tap leaderboards", "wait 1");
		Assert.True(Play.Said("[signin] signed in as") && Play.On("leaderboards icon"));
		Assert.True(Play.Said("reported to [LEADERBOARD_ACHIEVEMENTS_ACHIEVED_ID]"));
		Assert.True(Play.Said("[gpgs] achievement unlocked: GPGS_ACHIEVEMENT_ID_00"));
		Play.Relaunch();
		// The next relaunch signs in by itself and does not unlock the achievement a second time.
		Play.Do("wait 3", "tap ranked", "wait 1");
		Assert.True(Play.Said("[signin] signed in as") && Play.On("leaderboard") && !Play.Said("achievement unlocked"));
		Assert.Empty(EngineLoop.errors);
	}
}
