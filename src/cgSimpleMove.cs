public class cgSimpleMove {
	public byte from, to;
	// filled by cgBoard.move: the taken piece's type (0 none) and what kind of move it was
	public int capturedType;
	public bool castling, enPassant, promotion;

	public cgSimpleMove(byte from, byte to, int value) {
		this.from = from;
		this.to = to;
	}
}
