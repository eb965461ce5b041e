/*
 * Runs one game on screen for each mode: it picks a seed and a material spread, builds the board
 * from them, then alternates player taps or chat text with engine replies until the side to move
 * has no move or someone surrenders. The position changes through setBoard, playMove and undo,
 * each followed by showBoard, which syncs piece objects, recolours cells and records whether moves
 * remain. New boards and played moves then go to proceed, which ends the game or saves it and
 * hands the turn on. Each mode's game is stored as its seed, spread and played moves and is
 * replayed on load. The end of a game updates ranks, streaks, daily attempts and achievements.
 */
using System.Collections.Generic;
using UnityEngine;
using AUDIO;
using CodeStage.AntiCheat.ObscuredTypes;

public class cgChessBoardScript : MonoBehaviour {
	public TMPro.TextMeshPro modeName;
	public GamecenterHandler gamecenter;
	public MainMenuObject mainMenu;
	public AchievementHandler achievements;
	public AdHandler adManager;
	public ButtonSlider buttonSlider;
	public TutorialManager tutorialManager;
	public GameObject scoresButton;
	public GameOverManager gameOver;
	public DifficultySlider difficultySlider;
	public TWButton undoButton;
	public TMPro.TextMeshPro attemptsText;
	public GameObject attemptsBlocker;
	public TakenReferencePiece takenReference;
	public TwitchParser twitchParser;
	public cgSquareScript[] squares;

	public cgEngine _engine;
	public cgBoard theBoard;
	public int currentlyLoadedSeed;
	public bool legalMovesRemain;

	const int DAILY_ATTEMPTS = 3;
	static readonly string[] MATE_ACHIEVEMENTS = { "PAWN", "KNIGHT", "BISHOP", "ROOK", "QUEEN", "KING" };
	// colours of the easiest (20) and the hardest (100) ranks
	static readonly int[] EASY_COLOR = { 0x94, 0xB7, 0x7B }, HARD_COLOR = { 0xE0, 0x4B, 0x4B };

	/// <summary>
	/// Piece objects by cell, kept in line with theBoard.squares by syncPieces.
	/// </summary>
	cgChessPieceScript[] pieces = new cgChessPieceScript[64];
	/// <summary>
	/// Legal moves of the piece on the selected cell; selected is -1 when no piece is chosen.
	/// </summary>
	List<cgSimpleMove> targets = new List<cgSimpleMove>();
	int selected = -1;
	int spread;
	/// <summary>
	/// Starts true so nothing can be played before a board is set. setBoard clears it and endGame
	/// sets it.
	/// </summary>
	bool ended = true;

	void Awake() {
		// Random.Range's integer overload excludes its upper bound, so the engine's tie index
		// stays in range.
		_engine = new cgEngine(n => Random.Range(0, n));
		theBoard = new cgBoard(new sbyte[64], true);
	}

	void Update() {
		_engine.update(Time.deltaTime);
	}

	/// <summary>
	/// Rank for a spread, e.g. -30 gives 20, the first and lowest ranked rank; freshSpread
	/// subtracts 50 to go back.
	/// </summary>
	public static int INT_TO_RANK(int spread) {
		return spread + 50;
	}

	string mode { get { return modeName.text; } }

	bool versus { get { return mode == "versus"; } }

	/// <summary>
	/// Outside versus the player is white and the engine is black.
	/// </summary>
	bool humanToMove() {
		return versus || theBoard.whiteTurnToMove;
	}

	//----------------------
	// modes
	//----------------------

	public void startMode(string newMode) {
		modeName.text = newMode;
		_engine.paused = false;
		// A first ranked game starts at rank 20.
		if (newMode == "ranked" && !ObscuredPrefs.HasKey("playerRank")) {
			ObscuredPrefs.SetInt("playerRank", INT_TO_RANK(-30));
			ObscuredPrefs.Save();
		}
		setupSlider();
		// Resumes this mode's stored game, or starts a new board when there is none.
		if (!loadSave()) {
			newBoard(freshSeed(), freshSpread());
		}
		scoresButton.SetActive(newMode == "ranked");
		adManager.showBannerAd();
		NoodleFlurryHandler.StartGame(newMode);
		NoodleBackHandler.backHandlerInstance.PushToBackStack(GameMenuObject.instance.show);
		tutorialManager.setupTutorialIndicator();
		gamecenter.setupGCShowingButtons();
		refreshUndoButton();
		if (newMode == "daily") {
			updateRemainingAttemptsText();
		} else {
			attemptsText.text = string.Empty;
			attemptsBlocker.SetActive(false);
		}
		twitchParser.beginNewTurn();
	}

	public void restartMode() {
		clearSave(mode);
		// When the daily attempts are used up, only the attempts text and blocker are refreshed,
		// and no new board is made.
		if (mode == "daily" && attemptsLeft() == 0) {
			updateRemainingAttemptsText();
			return;
		}
		// Daily and weekly replay the same board; the other modes draw a new seed.
		bool sameSeed = mode == "daily" || mode == "weekly", remain = legalMovesRemain;
		newBoard(sameSeed ? currentlyLoadedSeed : freshSeed(), freshSpread());
		// the game over screen reads the finished game's value after the restart (its interstitial)
		legalMovesRemain = remain;
		NoodleFlurryHandler.StartGame(mode);
	}

	void setupSlider() {
		bool shown = mode == "freeplay" || versus;
		difficultySlider.gameObject.SetActive(shown);
		if (mode == "freeplay") {
			difficultySlider.setMaxDifficulty();
			// Freeplay's slider is held at or below the best ranked rank reached, or 30 if none is
			// stored.
			int best = ObscuredPrefs.GetInt("highscoreSpread", INT_TO_RANK(-20));
			difficultySlider.setDifficultyInt(System.Math.Min(difficultySlider.curDifficulty, best));
		} else if (versus) {
			difficultySlider.setMaxDifficulty(100);
		} else {
			difficultySlider.buttonText.text = "• reset board";
		}
	}

	int freshSeed() {
		if (mode == "daily") { return MyRandom.getDailySeed(); }
		if (mode == "weekly") { return MyRandom.getWeeklySeed(); }
		return Random.Range(1, int.MaxValue);
	}

	int freshSpread() {
		// Turns the stored rank back into a spread, e.g. 20 gives -30. Daily and weekly boards use
		// spread 0.
		if (mode == "ranked") { return ObscuredPrefs.GetInt("playerRank", INT_TO_RANK(-30)) - 50; }
		if (mode == "freeplay" || versus) { return difficultySlider.curDifficulty - 50; }
		return 0;
	}

	void setBoard(int seed, int spread) {
		// The engine still holds the old board and callback, so it is cancelled before the board
		// is replaced.
		_engine.cancel();
		currentlyLoadedSeed = seed;
		this.spread = spread;
		theBoard = cgBoard.fromSeed(seed, spread);
		ended = false;
		selected = -1;
		targets.Clear();
		takenReference.hide();
	}

	void newBoard(int seed, int spread) {
		setBoard(seed, spread);
		showBoard();
		proceed();
		buttonSlider.show();
	}

	// pieces, colours and legalMovesRemain after the position changed
	void showBoard() {
		syncPieces();
		paint();
		// Counts moves for the side now to move; proceed reads this to decide whether the game
		// ends.
		legalMovesRemain = theBoard.findLegalMoves(theBoard.whiteTurnToMove).Count > 0;
	}

	// ends the game or hands the turn on
	void proceed() {
		// With no move left the game ends; endGame tells mate from stalemate.
		if (!legalMovesRemain) {
			endGame(false);
			return;
		}
		saveProgress();
		// Starts the engine only on its turn, which never comes in versus.
		if (!humanToMove()) {
			_engine.startThinking(theBoard, engineMoved);
		}
	}

	//----------------------
	// saves
	//----------------------

	public void saveProgress() {
		if (ended) {
			clearSave(mode);
		} else {
			List<string> moves = new List<string>();
			foreach (cgSimpleMove m in theBoard.moves) {
				moves.Add(cgGlobal.CellNameFromIndex(m.from) + cgGlobal.CellNameFromIndex(m.to));
			}
			// Stored as seed|spread|moves, e.g. 12345|-30|e2e4,e7e5.
			ObscuredPrefs.SetString("save_" + mode, currentlyLoadedSeed + "|" + spread + "|" + string.Join(",", moves));
		}
		// Records whether the game is still running.
		ObscuredPrefs.SetBool("legalMovesRemain", !ended);
		ObscuredPrefs.Save();
	}

	public void clearSave(string forMode) {
		ObscuredPrefs.DeleteKey("save_" + forMode);
		ObscuredPrefs.Save();
	}

	bool loadSave() {
		// With no save, the empty string splits into one part, so the length test fails.
		string[] save = ObscuredPrefs.GetString("save_" + mode, string.Empty).Split('|');
		if (save.Length != 3) { return false; }
		int seed = int.Parse(save[0]);
		// A daily or weekly save from an earlier period is dropped, so the current board is
		// played.
		if ((mode == "daily" || mode == "weekly") && seed != freshSeed()) {
			clearSave(mode);
			return false;
		}
		setBoard(seed, int.Parse(save[1]));
		foreach (string m in save[2].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)) {
			// Replaying through the legal-move search rebuilds each move's flags and taken piece.
			// The replay stops at the first move that is not legal.
			cgSimpleMove move = theBoard.findLegalMove(cgGlobal.IndexFromCellName(m.Substring(0, 2)), cgGlobal.IndexFromCellName(m.Substring(2, 2)));
			if (move == null) { break; }
			theBoard.move(move);
		}
		showBoard();
		proceed();
		return true;
	}

	//----------------------
	// daily attempts
	//----------------------

	int attemptsLeft() {
		// dailyTag holds the seed of the day the attempts were counted for; on any other day all
		// three attempts are free.
		if (ObscuredPrefs.GetInt("dailyTag", 0) != MyRandom.getDailySeed()) { return DAILY_ATTEMPTS; }
		// e.g. two attempts used leave one; the result never drops below zero.
		return System.Math.Max(0, DAILY_ATTEMPTS - ObscuredPrefs.GetInt("dailyAttempts", 0));
	}

	void useDailyAttempt() {
		// A new day's first attempt resets the count before raising it.
		if (ObscuredPrefs.GetInt("dailyTag", 0) != currentlyLoadedSeed) {
			ObscuredPrefs.SetInt("dailyTag", currentlyLoadedSeed);
			ObscuredPrefs.SetInt("dailyAttempts", 0);
		}
		ObscuredPrefs.SetInt("dailyAttempts", ObscuredPrefs.GetInt("dailyAttempts", 0) + 1);
	}

	public void clearDailyTag() {
		ObscuredPrefs.DeleteKey("dailyTag");
		ObscuredPrefs.DeleteKey("dailyAttempts");
		ObscuredPrefs.Save();
	}

	public void updateRemainingAttemptsText() {
		int left = attemptsLeft();
		attemptsText.text = left + " attempts remaining";
		attemptsBlocker.SetActive(left == 0);
	}

	//----------------------
	// touch
	//----------------------

	public void touchCell(byte cell) {
		// Taps are ignored after the end, while paused, behind the attempts blocker, or on the
		// engine's turn.
		if (ended || _engine.paused || attemptsBlocker.activeSelf || !humanToMove()) { return; }
		// A tap on a highlighted target plays that move before any reselecting.
		cgSimpleMove target = targets.Find(m => m.to == cell);
		if (target != null) {
			playMove(target);
			return;
		}
		sbyte piece = theBoard.squares[cell];
		// Tapping another own piece selects it. Tapping the selected piece again, an empty cell or
		// an enemy piece falls through to unTap.
		if (cell != selected && piece != 0 && (piece > 0) == theBoard.whiteTurnToMove) {
			selected = cell;
			targets = theBoard.findLegalMoves(theBoard.whiteTurnToMove).FindAll(m => m.from == cell);
			AudioManager.PlayPickUpPieceSound();
			paint();
			return;
		}
		unTap();
	}

	public void unTap() {
		if (selected < 0) { return; }
		selected = -1;
		targets.Clear();
		AudioManager.PlayPutDownPieceSound();
		paint();
	}

	// stream chat moves, e.g. "e2-e4"
	public void moveViaText(string text) {
		// Characters 0-1 and 3-4 are the two cell names; the separator at 2 is skipped.
		cgSimpleMove move = theBoard.findLegalMove(cgGlobal.IndexFromCellName(text.Substring(0, 2)), cgGlobal.IndexFromCellName(text.Substring(3, 2)));
		if (move != null && !ended) {
			playMove(move);
		}
	}

	public bool teamToMove() {
		return theBoard.whiteTurnToMove;
	}

	public bool isMoveLegal(cgSimpleMove move) {
		return !ended && theBoard.findLegalMove(move.from, move.to) != null;
	}

	//----------------------
	// moves
	//----------------------

	void engineMoved(cgSimpleMove move) {
		// A reply that arrives after the end, or once a human is to move, is dropped. The move is
		// looked up again so the one played comes from the current board.
		if (ended || move == null || humanToMove()) { return; }
		cgSimpleMove legal = theBoard.findLegalMove(move.from, move.to);
		if (legal != null) {
			playMove(legal);
		}
	}

	void playMove(cgSimpleMove move) {
		// Read before the move flips the side to move.
		bool human = humanToMove();
		_engine.cancel();
		selected = -1;
		targets.Clear();
		theBoard.move(move);

		// pieces[took] still holds the taken piece's object here, before showBoard's syncPieces
		// replaces it.
		int took = tookCell(move);
		if (took >= 0) {
			takenReference.show(move, pieces[took]);
		} else {
			takenReference.hide();
		}
		showBoard();

		// Check on the side now to move, so it is given by this move.
		bool check = theBoard.isChecked(theBoard.whiteTurnToMove);
		if (human) {
			if (check) { AudioManager.PlayMovePieceCheckSound(); }
			else if (took >= 0) { AudioManager.PlayMovePieceTakeSound(); }
			else { AudioManager.PlayMovePieceSound(); }
		} else {
			if (check) { AudioManager.PlayComputerMoveCheckSound(); }
			else if (took >= 0) { AudioManager.PlayComputerMoveTakeSound(); }
			else { AudioManager.PlayComputerMoveSound(); }
		}
		if (took >= 0) { NoodleVibrate.Strong(); } else { NoodleVibrate.Weak(); }

		if (human) {
			if (buttonSlider.isVisible && buttonSlider.enableSliding) {
				buttonSlider.hide();
				tutorialManager.showSurrenderTutorial();
			}
			// Special-move achievements count only in ranked, daily and weekly.
			if (!versus && mode != "freeplay") {
				if (move.castling) { achievements.achieve("CASTLED"); }
				if (move.enPassant) { achievements.achieve("ENPASSANTED"); }
				if (move.promotion) { achievements.achieve("PAWNPROMOTED"); }
			}
		}
		// Ends the game or starts the engine's answer.
		proceed();
	}

	// the cell whose piece the move took, -1 for none
	static int tookCell(cgSimpleMove move) {
		if (move.capturedType == 0) { return -1; }
		// The en passant pawn sits one rank behind the landing cell, e.g. white 36 to 43 took the
		// pawn on 35.
		if (move.enPassant) { return move.to > move.from ? move.to - 8 : move.to + 8; }
		return move.to;
	}

	void syncPieces() {
		for (int i = 0; i < 64; i++) {
			sbyte type = theBoard.squares[i];
			// A cell keeps its object unless its type changed. A changed or emptied cell loses its
			// object, and a filled cell gets a new one at its square's position.
			if (pieces[i] != null && (sbyte)pieces[i].type != type) {
				GameObject.Destroy(pieces[i].gameObject);
				pieces[i] = null;
			}
			if (pieces[i] == null && type != 0) {
				pieces[i] = cgChessPieceScript.make(type, transform, squares[i].transform.localPosition);
			}
		}
	}

	void paint() {
		cgSimpleMove last = theBoard.moves.Count > 0 ? theBoard.moves[theBoard.moves.Count - 1] : null;
		int took = last == null ? -1 : tookCell(last);
		bool white = theBoard.whiteTurnToMove;
		int king = theBoard.isChecked(white) ? System.Array.IndexOf(theBoard.squares, (sbyte)(white ? 6 : -6)) : -1;
		for (int i = 0; i < 64; i++) {
			cgSquareScript.Look look = cgSquareScript.Look.start;
			// Earlier tests win: selection, then targets, then the checked king, the taken cell
			// and the last move's cells.
			if (i == selected) { look = cgSquareScript.Look.selectedPiece; }
			else if (targets.Exists(m => m.to == i)) { look = cgSquareScript.Look.legalMoveTo; }
			else if (i == king) { look = cgSquareScript.Look.checkedPiece; }
			else if (i == took) { look = cgSquareScript.Look.tookPiece; }
			else if (last != null && (i == last.from || i == last.to)) { look = cgSquareScript.Look.recentMove; }
			squares[i].setLook(look);
		}
	}

	//----------------------
	// the end
	//----------------------

	public void surrender() {
		if (ended) { return; }
		if (GameMenuObject.instance.stuff.activeSelf) {
			GameMenuObject.instance.hide();
		}
		endGame(true);
	}

	void endGame(bool surrendered) {
		ended = true;
		_engine.cancel();
		selected = -1;
		targets.Clear();

		// the side to move has no move or surrenders; against the computer only the player surrenders
		bool whiteLost = theBoard.whiteTurnToMove || surrendered && !versus;
		// Without a surrender, check means mate; otherwise it is stalemate, which decides nothing.
		bool mate = !surrendered && theBoard.isChecked(whiteLost);
		bool decided = surrendered || mate;
		bool won = !versus && mate && !whiteLost;
		bool lost = !versus && decided && whiteLost;
		// Full moves, e.g. 3 plies give 2 and 4 plies give 2.
		int moves = (theBoard.moves.Count + 1) / 2;
		int rank = INT_TO_RANK(spread);
		string inMoves = "in " + moves + (moves == 1 ? " move" : " moves");
		string title, last, share;
		int outcome;

		if (versus) {
			string winner = whiteLost ? "black" : "white", loser = whiteLost ? "white" : "black";
			// Versus codes: 0 draw, 1 black won, 2 white won.
			outcome = decided ? (whiteLost ? 1 : 2) : 0;
			title = decided ? winner + " wins!" : "stalemate - a draw";
			if (surrendered) { inMoves = loser + " surrendered " + inMoves; }
			last = "versus, " + getRankColor(rank, spread == 0 ? "even" : (spread > 0 ? "black +" : "white +") + System.Math.Abs(spread));
			share = decided ? winner + " won a game of versus " + inMoves : "a game of versus ended in stalemate " + inMoves;
		} else {
			// Against the computer: 0 surrender, 1 loss, 2 win, 3 stalemate. A surrender also
			// counts as lost, so it costs rank and reads as a loss in share.
			outcome = surrendered ? 0 : won ? 2 : lost ? 1 : 3;
			title = won ? "you win!" : surrendered ? "you surrendered" : lost ? "checkmate - you lose" : "stalemate - a draw";
			string board = mode == "daily" ? "the daily board" : mode == "weekly" ? "the weekly board" : "a rank " + rank + " board";
			share = "I " + (won ? "won " : lost ? "lost " : "drew ") + board + " " + inMoves;
			last = mode + " board";

			if (mode == "ranked") {
				int oldRank = ObscuredPrefs.GetInt("playerRank", INT_TO_RANK(-30));
				// A win raises the rank by one, a loss lowers it by one but not below 20, and a
				// stalemate keeps it.
				int newRank = won ? oldRank + 1 : lost ? System.Math.Max(oldRank - 1, INT_TO_RANK(-30)) : oldRank;
				last = "rank " + getRankColor(oldRank, string.Empty) + " -> " + getRankColor(newRank, string.Empty);
				updateRank(newRank);
			} else if (mode == "freeplay") {
				last = "freeplay, rank " + getRankColor(rank, string.Empty);
			} else {
				share += " " + (mode == "daily" ? MyRandom.getDayHashtag(currentlyLoadedSeed) : MyRandom.getWeekHashtag(currentlyLoadedSeed));
				if (won) {
					// Only daily and weekly wins post a local score, the moves taken keyed by
					// seed, and count toward streaks.
					gamecenter.localScores.submitScore(moves, LocalHighscoreListManager.CURRENT_LOCAL_USER, mode, currentlyLoadedSeed.ToString());
					updateStreak();
				}
			}
			if (mode == "daily") {
				// Every finished daily game uses an attempt, won or not.
				useDailyAttempt();
			}
			awardEndAchievements(won, mate && whiteLost, moves);
		}

		saveProgress();
		NoodleFlurryHandler.GameEnded(mode, outcome, rank);
		if (surrendered) { AudioManager.PlaySurrenderSound(); }
		else if (won || versus && decided) { AudioManager.PlayWinSound(); }
		else { AudioManager.PlayLossSound(); }
		paint();
		// the game over screen takes the game menu's place on the back stack
		if (NoodleBackHandler.backHandlerInstance.PeekBackStack() == (NoodleBackHandler.BackDelegate)GameMenuObject.instance.show) {
			NoodleBackHandler.backHandlerInstance.PopStack();
		}
		// Joins title, move count and mode line with ^, followed by the share text after ~.
		gameOver.show(title + "^" + inMoves + "^" + last + "~" + share, mode == "daily" ? "continue" : "play again", surrendered);
	}

	void updateRank(int newRank) {
		ObscuredPrefs.SetInt("playerRank", newRank);
		// A new best rank, above 30 when none is stored, is also reported to the leaderboard.
		if (newRank > ObscuredPrefs.GetInt("highscoreSpread", INT_TO_RANK(-20))) {
			ObscuredPrefs.SetInt("highscoreSpread", newRank);
			NoodleLeaderBoard.ReportScore(newRank, "RankedModeHighscore");
		}
		ObscuredPrefs.Save();
		gamecenter.localScores.submitScore(newRank, LocalHighscoreListManager.CURRENT_LOCAL_USER, "ranked", string.Empty);
		if (newRank >= 50) { achievements.achieve("EQUAL"); }
		if (newRank >= 75) { achievements.achieve("STRONG"); }
		if (newRank >= 100) { achievements.achieve("STRONGEST"); }
	}

	// daily wins on consecutive days, weekly wins in consecutive weeks
	void updateStreak() {
		bool daily = mode == "daily";
		string kind = daily ? "Daily" : "Weekly";
		int lastWin = ObscuredPrefs.GetInt(mode + "LastWinSeed", 0);
		// A second win on the same board is not counted again.
		if (lastWin == currentlyLoadedSeed) { return; }
		int previous = daily ? MyRandom.getDailySeed(1) : MyRandom.getWeeklySeed(1);
		// The streak grows only when the last win was on the previous period's seed; otherwise it
		// restarts at 1.
		int streak = lastWin == previous ? ObscuredPrefs.GetInt(mode + "Streak", 0) + 1 : 1;
		ObscuredPrefs.SetInt(mode + "LastWinSeed", currentlyLoadedSeed);
		ObscuredPrefs.SetInt(mode + "Streak", streak);
		ObscuredPrefs.SetInt("longest" + kind + "Streak", System.Math.Max(streak, ObscuredPrefs.GetInt("longest" + kind + "Streak", 0)));
		ObscuredPrefs.SetInt(mode + "TotalStreakWins", ObscuredPrefs.GetInt(mode + "TotalStreakWins", 0) + 1);
		ObscuredPrefs.Save();
		// Seven daily or four weekly wins in a row.
		if (streak >= (daily ? 7 : 4)) {
			achievements.achieve(daily ? "WEEKSTRAIGHT" : "MONTHSTRAIGHT");
		}
	}

	void awardEndAchievements(bool won, bool mated, int moves) {
		if (won) {
			if (mode == "ranked") { achievements.achieve("FIRSTOFMANY"); }
			if (mode == "daily") { achievements.achieve("DAYONE"); }
			if (mode == "weekly") { achievements.achieve("WEEKONE"); }
			if (moves <= 15) { achievements.achieve("NOTIME15"); }
			if (moves <= 5) { achievements.achieve("NOTIME5"); }
			if (moves <= 2) { achievements.achieve("FOOLSCHECK"); }
			cgSimpleMove last = theBoard.moves[theBoard.moves.Count - 1];
			// The mating piece's type, counted as a pawn after a promotion. White won, so the
			// value is positive and indexes MATE_ACHIEVEMENTS from 1.
			int mater = last.promotion ? 1 : theBoard.squares[last.to];
			achievements.achieve(MATE_ACHIEVEMENTS[mater - 1]);
			// No move took a white piece.
			if (!theBoard.moves.Exists(m => m.capturedType > 0)) { achievements.achieve("PERFECTION"); }
		}
		if (mated && moves == 2) { achievements.achieve("FOOLSCHECKED"); }
		if (moves > 269) { achievements.achieve("LONGESTEVER"); }
	}

	//----------------------
	// undos
	//----------------------

	public void undo() {
		int left = ObscuredPrefs.GetInt("undosRemaining", 20);
		// Needs a running game, an undo left and a move to take back.
		if (ended || left <= 0 || theBoard.moves.Count == 0) { return; }
		_engine.cancel();
		theBoard.revertLastMove();
		// against the computer the player's move goes back with the answer to it
		if (!versus && !theBoard.whiteTurnToMove && theBoard.moves.Count > 0) {
			theBoard.revertLastMove();
		}
		selected = -1;
		targets.Clear();
		takenReference.hide();
		showBoard();
		saveProgress();
		// One undo is spent even when two plies went back.
		setUndosAvailable(left - 1);
		AudioManager.PlayUndoSound();
	}

	public void setUndosAvailable(int undos) {
		ObscuredPrefs.SetInt("undosRemaining", undos);
		ObscuredPrefs.Save();
		refreshUndoButton();
	}

	public void updateUndosAvailable(int undos, bool add) {
		// With add, raises the stored count (20 if none) by undos; otherwise replaces it.
		setUndosAvailable(add ? ObscuredPrefs.GetInt("undosRemaining", 20) + undos : undos);
	}

	void refreshUndoButton() {
		undoButton.GetComponent<TMPro.TextMeshPro>().text = "• undo (" + ObscuredPrefs.GetInt("undosRemaining", 20) + ")";
		// Set on every refresh so a button pointed at the video ad returns to undo.
		undoButton.target = gameObject;
		undoButton.message = "undo";
		setupUndoButtonForAds();
	}

	// with no undos left the button offers a rewarded video instead
	public void setupUndoButtonForAds() {
		// Keeps the undo action while undos remain or no video is ready.
		if (ObscuredPrefs.GetInt("undosRemaining", 20) > 0 || !adManager.isVideoAdAvailable()) { return; }
		undoButton.GetComponent<TMPro.TextMeshPro>().text = "• watch a video for " + (int)adManager.undosRewardedPerVideo + " undos";
		undoButton.target = adManager.gameObject;
		undoButton.message = "showVideoAd";
	}

	//----------------------
	// ranks
	//----------------------

	// text (or the rank) coloured from the easiest ranks' colour to the hardest's
	public string getRankColor(int rank, string text) {
		if (text == string.Empty) { text = rank.ToString(); }
		// Ranks 20 to 100 map onto 0 to 1 and are clamped outside that range. For example, rank 60
		// gives t = 0.5 and channels 186, 129, 99, so <#BA8163>.
		float t = System.Math.Clamp((rank - INT_TO_RANK(-30)) / 80f, 0f, 1f);
		string hex = string.Empty;
		for (int i = 0; i < 3; i++) {
			hex += ((int)System.Math.Round(EASY_COLOR[i] + (HARD_COLOR[i] - EASY_COLOR[i]) * t)).ToString("X2");
		}
		return "<#" + hex + ">" + text + "</color>";
	}
}
