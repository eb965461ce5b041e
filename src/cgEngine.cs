/*
 * A per-frame tick drives the engine. startThinking stores a board and a callback, and update adds
 * unpaused frame time. Once thinkTime is reached, update clears the request and calls back with
 * pickMove's choice; cancel drops a pending request.
 */
using System.Collections.Generic;

// The computer player: answers after thinkTime of unpaused time with a mate in one, else the best trade.
public class cgEngine {
	public bool paused, paused2;
	public float thinkTime = 0.5f;

	System.Func<int, int> randomRange;
	cgBoard board;
	System.Action<cgSimpleMove> onMove;
	float timer;

	public cgEngine(System.Func<int, int> randomRange) {
		this.randomRange = randomRange;
	}

	public void startThinking(cgBoard board, System.Action<cgSimpleMove> onMove) {
		this.board = board;
		this.onMove = onMove;
		timer = 0f;
	}

	public void update(float deltaTime) {
		if (board == null || paused || paused2) return;
		timer += deltaTime;
		if (timer < thinkTime) return;
		var b = board;
		var done = onMove;
		// Cleared before the callback so a startThinking made inside it is not erased.
		cancel();
		done(pickMove(b));
	}

	public void cancel() {
		board = null;
		onMove = null;
	}

	public cgSimpleMove pickMove(cgBoard board) {
		bool white = board.whiteTurnToMove;
		var best = new List<cgSimpleMove>();
		int bestValue = int.MinValue;
		foreach (var m in board.findLegalMoves(white)) {
			board.move(m);
			int value;
			// Mate in one scores 1000. Otherwise a move scores the taken value, minus the mover's
			// value if the landing cell is attacked, e.g. a knight taking a defended pawn scores 1
			// - 3 = -2.
			if (board.isChecked(!white) && board.findLegalMoves(!white).Count == 0) value = 1000;
			else value = cgBoard.values[System.Math.Abs(m.capturedType)] - (board.isAttacked(m.to, !white) ? cgBoard.values[System.Math.Abs(board.squares[m.to])] : 0);
			board.revertLastMove();
			if (value > bestValue) {
				bestValue = value;
				best.Clear();
			}
			if (value == bestValue) best.Add(m);
		}
		// Ties are broken by randomRange; with no legal move the result is null.
		return best.Count == 0 ? null : best[randomRange(best.Count)];
	}
}
