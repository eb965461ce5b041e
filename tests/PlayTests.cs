/*
 * Plays the game end to end through the host's tap, wait and back commands, and checks what it
 * shows, says and saves. Most tests reach a game through Mode, which starts on a fresh data folder
 * and reads the mode's tutorial. Opening and Mate then carry that game to its first reply or to
 * its end. Mate swaps the shown board for a built position, so everything checked after it is the
 * game's reaction to a mate delivered by the player.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	static void GotIt() { Play.Do("tap gotit", "wait 2", "tap gotit", "wait 2"); }

	// a fresh game of that mode, its tutorial read
	static cgChessBoardScript Mode(string mode)
	{
		// Without firstLaunch the first-launch question is skipped. The three-second wait is
		// needed before a mode tap counts, as the early tap in StartMode shows.
		Play.Start();
		Play.Do("wait 3", "tap " + mode, "wait 2");
		GotIt();
		return Play.Board;
	}

	/// <summary>
	/// Cells are board indices with a1 as 0 and e8 as 60, as the king checks in StartMode show.
	/// </summary>
	static void Tap(params int[] cells) { Play.Do(cells.Select(c => "tap " + cgGlobal.CellNameFromIndex(c)).ToArray()); }

	// one move and the answer, the surrender tutorial read
	static void Opening()
	{
		// SafeMove keeps the computer's reply from ending the game, and the wait lets that reply
		// come, leaving two moves.
		Play.PlayAnyMove();
		Play.Do("wait 1");
		GotIt();
	}

	// white mates at once by a rook taking on the back rank, where a black piece of the game stands
	static void Mate()
	{
		var b = Play.Board;
		// c is the first of a8 to f8 (indices 56 to 61) where the current game has a black piece
		// other than the king; First throws if there is none. For example, a black rook on a8
		// gives c = 56.
		int c = Enumerable.Range(56, 6).First(i => b.theBoard.squares[i] < 0 && b.theBoard.squares[i] > -6);
		var s = new sbyte[64];
		// The position has the white king on h3, a white rook on the first rank below c, a black
		// knight on c, black pawns on g7 and h7, and the black king on h8. The rook takes the
		// knight and checks along the eighth rank, and the king's own pawns block its escape. With
		// c = 56 the taps are a1, then a8.
		s[23] = 6; s[c - 56] = 4; s[c] = -2; s[54] = s[55] = -1; s[63] = -6;
		b.theBoard = new cgBoard(s, true);
		Tap(c - 56, c);
	}

	[Fact]
	public void FirstLaunchQuiz()
	{
		// With firstLaunch, the pref is left unset, so the question shows. Only the bad answer
		// leads on, through bad1 and bad2 into a ranked game.
		Play.Start(firstLaunch: true);
		Assert.True(Play.On("question"));
		Play.Do("tap what", "wait 1", "tap what1", "wait 1", "tap what2", "wait 1");
		Assert.True(Play.On("question"));
		Play.Do("tap bad", "wait 1");
		Assert.True(Play.On("bad1") && !Play.On("question"));
		Play.Do("tap bad1", "wait 1", "tap bad2", "wait 2");
		Assert.Equal("ranked", Play.Text("mode"));
		Assert.False(Play.On("quiz") || Play.On("main menu"));
		Assert.Equal(1, PlayerPrefs.GetInt("firstLaunch"));
		Play.Relaunch();
		Play.Do("wait 3");
		Assert.True(Play.On("ranked") && !Play.On("question"));
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void PrivacyConsent()
	{
		Play.Start(gdpr: true);
		Assert.True(Play.Said("[privacy] consent popup shown") && Play.On("GDPR"));
		// While the consent popup is up, the options menu stays closed at y -6.5. Once consent is
		// refused, it opens at 0.
		Play.Do("tap options", "wait 2");
		Assert.Equal(-6.5f, Play.Find("options menu").transform.localPosition.y);
		Play.Do("consent no", "tap options", "wait 2");
		Assert.Equal(0f, Play.Find("options menu").transform.localPosition.y, 2);
		// With consent refused, analytics must not start, while news and ads still start in their
		// refused modes.
		Assert.False(Play.Said("[analytics] session started"));
		Assert.True(Play.Said("[news] session started (google, tracking refused)"));
		Assert.True(Play.Said("[ad] ads consent refused") && Play.Said("[ad] ads started"));
		// A second Start uses a new folder and clears GAME_GDPR, so no popup is expected and
		// consent counts as given.
		Play.Start();
		Assert.True(Play.Said("[analytics] session started") && Play.Said("[ad] ads consent given"));
		Assert.False(Play.Said("consent popup") || Play.On("GDPR"));
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void StartMode()
	{
		Play.Start();
		// Tapped before the three-second wait, ranked starts nothing.
		Play.Do("tap ranked");
		Assert.True(Play.Text("mode") == "" && Play.On("main menu"));
		foreach (string mode in new[] { "ranked", "daily", "weekly", "freeplay", "versus" })
		{
			Play.Relaunch();
			Play.Do("wait 3");
			Assert.False(Play.Said("banner shown"));
			Play.Do("tap " + mode);
			Assert.Equal(mode, Play.Text("mode"));
			Assert.False(Play.On("main menu"));
			Assert.True(Play.Board.theBoard.squares[4] == 6 && Play.Board.theBoard.squares[60] == -6);
			Assert.Equal(mode == "freeplay" || mode == "versus", Play.On("DifficultySlider"));
			Assert.True(Play.Said("[ad] banner shown"));
		}
		Play.Do("tap menu", "tap quit");
		Assert.True(Play.On("main menu") && Play.Said("[ad] banner hidden"));
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void MovesByTouch()
	{
		var b = Mode("ranked");
		var move = Play.SafeMove();
		Tap(move.from);
		var targets = b.theBoard.findLegalMoves(true).Where(m => m.from == move.from).Select(m => (int)m.to).ToList();
		// The selected square and its legal targets, in index order, must make up exactly the
		// screen's squares line.
		var looks = Enumerable.Range(0, 64).Where(i => i == move.from || targets.Contains(i)).Select(i => cgGlobal.CellNameFromIndex(i) + (i == move.from ? " selected" : " legal move"));
		Assert.Contains("squares: " + string.Join(", ", looks) + System.Environment.NewLine, Play.Screen());
		Tap(move.to);
		Play.Do("wait 1");
		Assert.True(Play.Said("[sound] playerMove") && Play.Said("[sound] computer"));
		Assert.Equal(2, b.theBoard.moves.Count);
		GotIt();
		Play.PlayAnyMove();
		// Back opens the game menu, which holds the computer's reply until resume is tapped.
		Play.Do("back", "wait 2");
		Assert.Equal(3, b.theBoard.moves.Count);
		Play.Do("tap resume", "wait 1");
		Assert.Equal(4, b.theBoard.moves.Count);
		Mate();
		Assert.True(Play.Said("[sound] playerCheck") && Play.On("taken black") && Play.On("game over"));
		Assert.False(b.legalMovesRemain);
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void GameOverScreen()
	{
		foreach (string mode in new[] { "ranked", "daily" })
		{
			var b = Mode(mode);
			Opening();
			Mate();
			Assert.True(Play.On("game over") && !Play.On("line1"));
			// The result lines appear in turn: line1 after 2.5 seconds, line2 a second later.
			Play.Do("wait 2.5");
			Assert.True(Play.On("line1") && !Play.On("line2"));
			Assert.Equal("you win!", Play.Text("line1"));
			Play.Do("wait 1");
			Assert.True(Play.On("line2") && !Play.On("line3"));
			Play.Do("wait 2", "tap continue");
			Assert.False(Play.On("game over"));
			Assert.True(Play.Said("[ad] interstitial shown"));
			// Continue clears a ranked board, while a daily game uses one attempt, three becoming
			// two.
			if (mode == "ranked") Assert.Empty(b.theBoard.moves);
			else Assert.Equal("2 attempts remaining", Play.Text("attempts"));
		}
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void UndoAndVideos()
	{
		var b = Mode("ranked");
		Opening();
		// One tap takes back both the move and its reply, and the undo count drops from 20 to 19.
		Play.Do("tap undo");
		Assert.Empty(b.theBoard.moves);
		Assert.Equal("• undo (19)", Play.Text("undo"));
		Assert.True(Play.Said("[sound] undo"));
		b.setUndosAvailable(0);
		Assert.Equal("• watch a video for 4 undos", Play.Text("undo"));
		// With no undos left, tapping undo plays a rewarded video that grants four.
		Play.Do("tap undo", "wait 1");
		Assert.True(Play.Said("[ad] rewarded video shown"));
		Assert.Equal("• undo (4)", Play.Text("undo"));
		Play.Relaunch();
		Play.Do("tap ranked", "wait 2");
		Assert.True(Play.On("undo tutorial 1"));
		GotIt();
		Assert.Equal("• undo (20)", Play.Text("undo"));
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void Surrender()
	{
		Mode("ranked");
		Play.PlayAnyMove();
		Assert.True(Play.On("surrender tutorial 1"));
		Play.Do("wait 1");
		GotIt();
		Play.Do("tap menu", "tap surrender");
		Assert.True(Play.On("game over") && Play.Said("[sound] lossSolo"));
		Play.Do("wait 1");
		Assert.Equal("you surrendered", Play.Text("line1"));
		Play.Do("wait 4", "tap continue");
		// The surrender tutorial shows only once: a move in the next game does not bring it back.
		Play.PlayAnyMove();
		Assert.False(Play.On("surrender tutorial 1"));
		Assert.Empty(EngineLoop.errors);
	}

	[Fact]
	public void UndoRefusedAtNone()
	{
		var b = Mode("ranked");
		Opening();
		b.setUndosAvailable(0);
		// undo is called on the board, not tapped. With none left, the two moves stay, and unlike
		// the tap in UndoAndVideos no sound or video follows.
		b.undo();
		Play.Do("wait 1");
		Assert.Equal(2, b.theBoard.moves.Count);
		Assert.Contains("video", Play.Text("undo"));
		Assert.False(Play.Said("[sound] undo") || Play.Said("rewarded video"));
	}

	[Fact]
	public void SavedGameResumes()
	{
		var b = Mode("ranked");
		Opening();
		// The squares are copied so the position can be compared after quitting and relaunching.
		var squares = (sbyte[])b.theBoard.squares.Clone();
		Play.Do("tap menu", "tap quit");
		Play.Relaunch();
		Play.Do("tap ranked");
		Assert.Equal(squares, Play.Board.theBoard.squares);
		Assert.Equal(2, Play.Board.theBoard.moves.Count);
	}
}
