/*
 * Holds a chess position as 64 signed cells, from a1 = 0 to h8 = 63, with white pieces positive
 * and black negative, 1 for pawn up to 6 for king. fromSeed builds a random start from a seed.
 * move and revertLastMove change the squares, the side to move, the castling rights and the en
 * passant cell together, and push and pop moves and history in step. findLegalMoves depends on
 * that pairing: it plays each move allowed by the pieces' rules, tests the mover's own king, and
 * reverts.
 */
using System.Collections.Generic;

public class cgBoard {
	public sbyte[] squares;
	public bool whiteTurnToMove;
	public List<cgSimpleMove> moves = new List<cgSimpleMove>();

	// castling rights: 1 white short, 2 white long, 4 black short, 8 black long
	int castleRights, enPassantCell = -1;
	// rights and en passant cell before each played move
	List<int> history = new List<int>();

	/// <summary>
	/// Indexed by unsigned piece type; kings are worth 0, so materialOf sums only the other pieces.
	/// </summary>
	public static readonly int[] values = { 0, 1, 3, 3, 5, 9, 0 };
	// straight then diagonal directions, and the knight's jumps, as file/rank steps
	static readonly int[] dirs = { 1, 0, -1, 0, 0, 1, 0, -1, 1, 1, 1, -1, -1, 1, -1, -1 };
	static readonly int[] jumps = { 1, 2, 2, 1, 2, -1, 1, -2, -1, -2, -2, -1, -2, 1, -1, 2 };

	/// <summary>
	/// Copies the cells so later moves leave the caller's array unchanged. Castling rights come
	/// only from kings and rooks on their home cells, e.g. a white king on 4 with a rook on 7
	/// grants right 1.
	/// </summary>
	public cgBoard(sbyte[] squares, bool whiteTurnToMove) {
		this.squares = (sbyte[])squares.Clone();
		this.whiteTurnToMove = whiteTurnToMove;
		if (squares[4] == 6) castleRights |= (squares[7] == 4 ? 1 : 0) | (squares[0] == 4 ? 2 : 0);
		if (squares[60] == -6) castleRights |= (squares[63] == -4 ? 4 : 0) | (squares[56] == -4 ? 8 : 0);
	}

	/// <summary>
	/// Fills the two back ranks of each side with drawn pieces around kings fixed on 4 and 60. It
	/// then tunes the material until black leads white by spread, give or take one. A given seed
	/// and spread give the same board, and white always moves first.
	/// </summary>
	public static cgBoard fromSeed(int seed, int spread) {
		var random = new System.Random(seed);
		var sq = new sbyte[64];
		var cells = new List<int>();
		for (int c = 0; c < 64; c++) {
			// Only cells on ranks 1-2 and 7-8 are collected, and the king cells are left out, so
			// the redraw loop never replaces a king.
			if ((c < 16 || c >= 48) && c != 4 && c != 60) {
				cells.Add(c);
				sq[c] = drawPiece(random, c);
			}
		}
		sq[4] = 6;
		sq[60] = -6;
		// redraw single squares while that brings the material gap nearer the spread;
		// every side's total is odd, so the gap is even and an odd spread stays one away
		for (int i = 0; i < 2000 && System.Math.Abs(gap(sq, spread)) > 1; i++) {
			int c = cells[random.Next(cells.Count)];
			sbyte old = sq[c];
			int before = System.Math.Abs(gap(sq, spread));
			sq[c] = drawPiece(random, c);
			if (System.Math.Abs(gap(sq, spread)) >= before) sq[c] = old;
		}
		return new cgBoard(sq, true);
	}

	static sbyte drawPiece(System.Random random, int cell) {
		// Back-rank cells draw types 2 to 5 and the other cells 1 to 5, since the upper bound is
		// exclusive. So no pawn lands on a back rank and no second king is drawn; cells below 32
		// are white.
		int type = random.Next(cell < 8 || cell >= 56 ? 2 : 1, 6);
		return (sbyte)(cell < 32 ? type : -type);
	}

	static int gap(sbyte[] sq, int spread) {
		// Positive while black's lead is more than spread, e.g. black 39, white 35 and spread 2
		// give 2.
		return materialOf(sq, false) - materialOf(sq, true) - spread;
	}

	public static int materialOf(sbyte[] squares, bool white) {
		int sum = 0;
		foreach (sbyte p in squares) {
			if (p != 0 && (p > 0) == white) sum += values[System.Math.Abs(p)];
		}
		return sum;
	}

	static int cellAt(int file, int rank) {
		// -1 marks a step off the board, which callers read as empty or as the end of a ray.
		return file < 0 || file > 7 || rank < 0 || rank > 7 ? -1 : rank * 8 + file;
	}

	int pieceAt(int file, int rank) {
		int c = cellAt(file, rank);
		return c < 0 ? 0 : squares[c];
	}

	/// <summary>
	/// Looks outward from cell for each kind of attacker; s flips piece signs so the same tests
	/// serve both colours. A pawn attacks from one rank behind its direction of travel. A ray stops
	/// at its first piece, which attacks if it is a queen, a rook on the four straight rays, a
	/// bishop on the four diagonal rays, or a king one step away.
	/// </summary>
	public bool isAttacked(int cell, bool byWhite) {
		int f = cell % 8, r = cell / 8, s = byWhite ? 1 : -1;
		if (pieceAt(f - 1, r - s) == s || pieceAt(f + 1, r - s) == s) return true;
		for (int i = 0; i < 8; i++) {
			if (pieceAt(f + jumps[2 * i], r + jumps[2 * i + 1]) == 2 * s) return true;
			for (int k = 1; ; k++) {
				int c = cellAt(f + k * dirs[2 * i], r + k * dirs[2 * i + 1]);
				if (c < 0) break;
				int p = squares[c] * s;
				if (p == 0) continue;
				if (p == 5 || p == (i < 4 ? 4 : 3) || (k == 1 && p == 6)) return true;
				break;
			}
		}
		return false;
	}

	public bool isChecked(bool white) {
		// With no king of that colour, as on the empty board made before a game starts, there is
		// no check.
		int king = System.Array.IndexOf(squares, (sbyte)(white ? 6 : -6));
		return king >= 0 && isAttacked(king, !white);
	}

	/// <summary>
	/// Needs move and revertLastMove to restore squares, turn, rights and en passant exactly. The
	/// result keeps the pseudo-legal order.
	/// </summary>
	public List<cgSimpleMove> findLegalMoves(bool white) {
		var legal = new List<cgSimpleMove>();
		foreach (var m in pseudoLegalMoves(white)) {
			move(m);
			if (!isChecked(white)) legal.Add(m);
			revertLastMove();
		}
		return legal;
	}

	/// <summary>
	/// Searches only the side to move. Each from/to pair is unique because promotion always gives a
	/// queen, so the first match is the move.
	/// </summary>
	public cgSimpleMove findLegalMove(byte from, byte to) {
		foreach (var m in findLegalMoves(whiteTurnToMove)) {
			if (m.from == from && m.to == to) return m;
		}
		return null;
	}

	// moves by the pieces' rules, own king's safety not yet checked (except castling's)
	List<cgSimpleMove> pseudoLegalMoves(bool white) {
		var list = new List<cgSimpleMove>();
		int s = white ? 1 : -1;
		for (int from = 0; from < 64; from++) {
			int p = squares[from] * s, f = from % 8, r = from / 8;
			if (p <= 0) continue;
			if (p == 1) {
				int c = cellAt(f, r + s);
				if (c >= 0 && squares[c] == 0) {
					add(list, from, c);
					// The double step needs the single-step cell c empty as well; c + 8 * s is two
					// ranks ahead.
					if (r == (white ? 1 : 6) && squares[c + 8 * s] == 0) add(list, from, c + 8 * s);
				}
				for (int df = -1; df <= 1; df += 2) {
					c = cellAt(f + df, r + s);
					// en passant only from the 5th rank, so only right after the opponent's double step
					if (c >= 0 && (squares[c] * s < 0 || (c == enPassantCell && r == (white ? 4 : 3)))) add(list, from, c);
				}
			} else if (p == 2 || p == 6) {
				int[] steps = p == 2 ? jumps : dirs;
				for (int i = 0; i < 8; i++) {
					int c = cellAt(f + steps[2 * i], r + steps[2 * i + 1]);
					if (c >= 0 && squares[c] * s <= 0) add(list, from, c);
				}
				// Castling needs the king on its home cell and not in check, the right's bit still
				// set, and the cells between king and rook empty. The cell the king crosses must
				// not be attacked; the landing cell is left to the check in findLegalMoves.
				if (p == 6 && from == (white ? 4 : 60) && !isAttacked(from, !white)) {
					if ((castleRights & (white ? 1 : 4)) != 0 && squares[from + 1] == 0 && squares[from + 2] == 0
						&& !isAttacked(from + 1, !white)) add(list, from, from + 2);
					if ((castleRights & (white ? 2 : 8)) != 0 && squares[from - 1] == 0 && squares[from - 2] == 0
						&& squares[from - 3] == 0 && !isAttacked(from - 1, !white)) add(list, from, from - 2);
				}
			} else {
				// Bishops use the diagonal directions 4-7, rooks the straight directions 0-3, and
				// queens all eight. A ray stops before an own piece, or on the first enemy piece,
				// which it may take.
				for (int i = p == 3 ? 4 : 0; i < (p == 4 ? 4 : 8); i++) {
					for (int k = 1; ; k++) {
						int c = cellAt(f + k * dirs[2 * i], r + k * dirs[2 * i + 1]);
						if (c < 0 || squares[c] * s > 0) break;
						add(list, from, c);
						if (squares[c] != 0) break;
					}
				}
			}
		}
		return list;
	}

	static void add(List<cgSimpleMove> list, int from, int to) {
		list.Add(new cgSimpleMove((byte)from, (byte)to, 0));
	}

	public void move(cgSimpleMove m) {
		// Packs the state to restore: the rights go in the low four bits and the en passant cell
		// plus one above them, so -1 is stored as 0. For example, rights 13 with cell 20 give 13 |
		// 21 << 4 = 349.
		history.Add(castleRights | (enPassantCell + 1) << 4);
		int p = squares[m.from], s = p > 0 ? 1 : -1, distance = System.Math.Abs(m.to - m.from);
		// The flags are derived from the squares before they change. En passant is a diagonal pawn
		// step onto an empty cell.
		m.castling = p * s == 6 && distance == 2;
		m.enPassant = p * s == 1 && m.to % 8 != m.from % 8 && squares[m.to] == 0;
		m.promotion = p * s == 1 && (m.to < 8 || m.to >= 56);
		m.capturedType = m.enPassant ? -s : squares[m.to];
		// The taken pawn stands one rank behind the landing cell, seen from the mover's side.
		if (m.enPassant) squares[m.to - 8 * s] = 0;
		if (m.castling) moveRook(m, false);
		squares[m.to] = (sbyte)(m.promotion ? 5 * s : p);
		squares[m.from] = 0;
		// A double step, e.g. from 12 to 28, opens the crossed cell 20 for one move; any other
		// move clears it.
		enPassantCell = p * s == 1 && distance == 16 ? (m.from + m.to) / 2 : -1;
		// Leaving or landing on a king or corner cell drops the matching rights, so taking a rook
		// on its corner also ends that right.
		castleRights &= rightsKept(m.from) & rightsKept(m.to);
		whiteTurnToMove = !whiteTurnToMove;
		moves.Add(m);
	}

	/// <summary>
	/// Must follow a move on this board. The piece is read back from the landing cell, and a
	/// promoted queen turns back into a pawn. The taken piece returns to the landing cell or, for
	/// en passant, to the cell behind it.
	/// </summary>
	public void revertLastMove() {
		var m = moves[moves.Count - 1];
		moves.RemoveAt(moves.Count - 1);
		int h = history[history.Count - 1];
		history.RemoveAt(history.Count - 1);
		castleRights = h & 15;
		enPassantCell = (h >> 4) - 1;
		int p = squares[m.to], s = p > 0 ? 1 : -1;
		squares[m.from] = (sbyte)(m.promotion ? s : p);
		squares[m.to] = 0;
		squares[m.enPassant ? m.to - 8 * s : m.to] = (sbyte)m.capturedType;
		if (m.castling) moveRook(m, true);
		whiteTurnToMove = !whiteTurnToMove;
	}

	void moveRook(cgSimpleMove m, bool back) {
		// Short castling takes the rook from three cells right of the king, long castling from
		// four cells left. The rook lands on the cell the king crossed, e.g. king 4 to 6 moves the
		// rook from 7 to 5.
		int corner = m.to > m.from ? m.from + 3 : m.from - 4, beside = (m.from + m.to) / 2;
		int from = back ? beside : corner, to = back ? corner : beside;
		squares[to] = squares[from];
		squares[from] = 0;
	}

	// the castling rights left when a piece leaves or lands on this cell
	static int rightsKept(int cell) {
		// Masks match the castleRights bits: a king cell clears both bits of its side, and a
		// corner clears only its own bit.
		switch (cell) {
			case 4: return ~3;
			case 0: return ~2;
			case 7: return ~1;
			case 60: return ~12;
			case 56: return ~8;
			case 63: return ~4;
		}
		return ~0;
	}
}
