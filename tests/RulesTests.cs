/*
 * Tests the chess core and the computer player with no app running. Position builds a cgBoard from
 * piece strings, and Moves lists legal moves as sorted from-to names. PlayAndUndo plays one move,
 * checks the squares it names, reverts it, and requires the board and its legal moves to match
 * what they were before.
 */
using System.Linq;
using Xunit;

// the chess core's rules and the computer player, on positions like "Ke1" (capitals white, "." empty).
public class RulesTests
{
	static cgBoard Position(bool whiteToMove, params string[] pieces)
	{
		var squares = new sbyte[64];
		foreach (string p in pieces) squares[C(p.Substring(1))] = Piece(p);
		return new cgBoard(squares, whiteToMove);
	}

	/// <summary>
	/// The letter's place in PNBRQK plus one gives 1 to 6, signed by case: "re8" gives -4 and "Kg1"
	/// gives 6. A "." gives 0, which PlayAndUndo uses to check that a square is empty.
	/// </summary>
	static sbyte Piece(string p) { return (sbyte)(("PNBRQK".IndexOf(char.ToUpper(p[0])) + 1) * (char.IsUpper(p[0]) ? 1 : -1)); }

	static byte C(string cell) { return cgGlobal.IndexFromCellName(cell); }

	/// <summary>
	/// The list is sorted so two lists compare equal whatever order the moves were found in.
	/// </summary>
	static string[] Moves(cgBoard b) { return b.findLegalMoves(b.whiteTurnToMove).Select(m => cgGlobal.CellNameFromIndex(m.from) + cgGlobal.CellNameFromIndex(m.to)).OrderBy(s => s).ToArray(); }

	static bool Legal(cgBoard b, string move) { return Moves(b).Contains(move); }

	/// <summary>
	/// Squares, side and legal moves are taken before the move so that revertLastMove can be
	/// checked to restore all three.
	/// </summary>
	static cgSimpleMove PlayAndUndo(cgBoard b, string move, params string[] after)
	{
		sbyte[] before = (sbyte[])b.squares.Clone();
		string[] legal = Moves(b);
		bool white = b.whiteTurnToMove;
		cgSimpleMove m = b.findLegalMove(C(move.Substring(0, 2)), C(move.Substring(2)));
		b.move(m);
		Assert.Equal(after.Select(Piece).ToArray(), after.Select(p => b.squares[C(p.Substring(1))]).ToArray());
		Assert.NotEqual(white, b.whiteTurnToMove);
		b.revertLastMove();
		Assert.Equal(before, b.squares);
		Assert.Equal(white, b.whiteTurnToMove);
		Assert.Equal(legal, Moves(b));
		return m;
	}

	[Fact]
	public void PinsCastlingEnPassantAndPromotion()
	{
		var pin = Position(true, "Ke1", "Re2", "Nd2", "re8", "kh8", "bb4");
		// The e2 rook is pinned by the e8 rook and may move only along the e-file, so taking on e8
		// is allowed. The d2 knight, pinned by the b4 bishop, has no move.
		Assert.All(pin.findLegalMoves(true).Where(m => m.from == C("e2")), m => Assert.Equal(4, m.to % 8));
		Assert.True(Legal(pin, "e2e8"));
		Assert.DoesNotContain(pin.findLegalMoves(true), m => m.from == C("d2"));

		var clear = Position(true, "Ke1", "Ra1", "Rh1", "kd5");
		Assert.True(PlayAndUndo(clear, "e1g1", "Kg1", "Rf1", ".e1", ".h1").castling);
		PlayAndUndo(clear, "e1c1", "Kc1", "Rd1", ".a1");
		var through = Position(true, "Ke1", "Ra1", "Rh1", "kd5", "rf8");
		// Castling is refused when the king passes through an attacked square (f1), stands in
		// check (the e8 rook), or lands on an attacked square (g1). An attacked b1, which the king
		// does not cross, still allows it.
		Assert.False(Legal(through, "e1g1"));
		Assert.True(Legal(through, "e1c1"));
		Assert.False(Legal(Position(true, "Ke1", "Ra1", "Rh1", "kd5", "re8"), "e1c1"));
		Assert.False(Legal(Position(true, "Ke1", "Ra1", "Rh1", "kd5", "rg8"), "e1g1"));
		Assert.True(Legal(Position(true, "Ke1", "Ra1", "Rh1", "kd5", "rb8"), "e1c1"));
		// Moving the h1 rook out and back loses short castling but keeps long castling.
		clear.move(clear.findLegalMove(C("h1"), C("h2")));
		clear.move(clear.findLegalMove(C("d5"), C("d6")));
		clear.move(clear.findLegalMove(C("h2"), C("h1")));
		clear.move(clear.findLegalMove(C("d6"), C("d5")));
		Assert.False(Legal(clear, "e1g1"));
		Assert.True(Legal(clear, "e1c1"));

		var ep = Position(true, "Ke1", "Pe2", "Pa2", "pd4", "ke8");
		ep.move(ep.findLegalMove(C("e2"), C("e4")));
		// The pawn taken en passant is removed from e4, and capturedType holds the signed piece, 1
		// for a white pawn. The chance lapses after one move each and never follows a single-step
		// push.
		var taken = PlayAndUndo(ep, "d4e3", "pe3", ".e4", ".d4");
		Assert.True(taken.enPassant);
		Assert.Equal(1, taken.capturedType);
		ep.move(ep.findLegalMove(C("e8"), C("d8")));
		ep.move(ep.findLegalMove(C("a2"), C("a3")));
		Assert.False(Legal(ep, "d4e3"));
		var single = Position(true, "Ke1", "Pe3", "pd4", "ke8");
		single.move(single.findLegalMove(C("e3"), C("e4")));
		Assert.False(Legal(single, "d4e3"));

		var promote = Position(true, "Ke1", "Pb7", "nc8", "kh5");
		// Both pushes to the eighth rank become queens, and the capture on c8 records the black
		// knight as -2.
		Assert.True(PlayAndUndo(promote, "b7b8", "Qb8", ".b7").promotion);
		Assert.Equal(-2, PlayAndUndo(promote, "b7c8", "Qc8", ".b7").capturedType);
	}

	[Fact]
	public void MateAndStalemate()
	{
		// A queen on g7 guarded by the king on g6 mates on h8. On f7 the queen leaves black no
		// move and no check, and one spare black pawn ends the stalemate.
		var mate = Position(false, "kh8", "Qg7", "Kg6");
		Assert.Empty(mate.findLegalMoves(false));
		Assert.True(mate.isChecked(false));
		var stale = Position(false, "kh8", "Qf7", "Kg6");
		Assert.Empty(stale.findLegalMoves(false));
		Assert.False(stale.isChecked(false));
		Assert.NotEmpty(Position(false, "kh8", "Qf7", "Kg6", "pa7").findLegalMoves(false));
	}

	[Fact]
	public void BoardsFromSeedAndSpread()
	{
		foreach (int spread in new[] { -30, -7, 0, 1, 12, 40 })
		{
			// Each seed and spread gives the same board twice. Black's material exceeds white's by
			// the spread, within one; the kings stand on e1 and e8; ranks 3 to 6 (indices 16 to
			// 47) are empty; no pawn stands on a back rank; and ranks 2 and 7 are full.
			var board = cgBoard.fromSeed(1234 + spread, spread);
			Assert.Equal(board.squares, cgBoard.fromSeed(1234 + spread, spread).squares);
			Assert.InRange(cgBoard.materialOf(board.squares, false) - cgBoard.materialOf(board.squares, true), spread - 1, spread + 1);
			Assert.Equal(6, board.squares[C("e1")]);
			Assert.Equal(-6, board.squares[C("e8")]);
			Assert.All(Enumerable.Range(16, 32), c => Assert.Equal(0, board.squares[c]));
			Assert.All(Enumerable.Range(0, 8).Concat(Enumerable.Range(56, 8)), c => Assert.NotEqual(1, System.Math.Abs(board.squares[c])));
			Assert.All(Enumerable.Range(8, 8).Concat(Enumerable.Range(48, 8)), c => Assert.NotEqual(0, board.squares[c]));
			Assert.True(board.whiteTurnToMove);
		}
		Assert.NotEqual(cgBoard.fromSeed(1, 0).squares, cgBoard.fromSeed(2, 0).squares);
	}

	[Fact]
	public void EngineTakesMateAndWaitsWhilePaused()
	{
		var board = Position(true, "Kc1", "Ra1", "Nf3", "kh8", "pg7", "ph7", "rh4");
		// Ra8 is the mate: the h8 king is hemmed in by its own pawns, and the h4 rook cannot block
		// the eighth rank.
		var engine = new cgEngine(n => n - 1);
		int answers = 0;
		cgSimpleMove played = null;
		engine.startThinking(board, m => { answers++; played = m; });
		// Time passed while paused or paused2 is set does not count: after eleven such seconds
		// there is no answer, and none at 0.6 of thinkTime. Past 1.2 of it, one further update
		// delivers exactly one answer.
		engine.paused = true;
		for (int i = 0; i < 10; i++) engine.update(1);
		engine.paused = false;
		engine.paused2 = true;
		engine.update(1);
		engine.paused2 = false;
		Assert.Equal(0, answers);
		engine.update(engine.thinkTime * .6f);
		Assert.Equal(0, answers);
		engine.update(engine.thinkTime * .6f);
		engine.update(1);
		Assert.Equal(1, answers);
		Assert.Equal(new[] { C("a1"), C("a8") }, new[] { played.from, played.to });
		// cancel drops a started search, so its callback never runs.
		engine.startThinking(board, m => answers++);
		engine.cancel();
		engine.update(1);
		Assert.Equal(1, answers);
	}
}
