/*
 * Colours a board cell's sprite by a Look and passes clicks on it to the board's touchCell.
 */
using UnityEngine;

public class cgSquareScript : MonoBehaviour {
	public enum Look { start, legalMoveTo, recentMove, checkedPiece, selectedPiece, tookPiece }

	public cgChessBoardScript board;
	public byte cell;
	public SpriteRenderer myRenderer;

	public Color startColor;
	public Color legalMoveToColor;
	public Color recentMoveColor;
	public Color checkedPieceColor;
	public Color selectedPieceColor;
	public Color tookPieceColor;

	// by Look
	public Color[] lookColors { get { return new[] { startColor, legalMoveToColor, recentMoveColor, checkedPieceColor, selectedPieceColor, tookPieceColor }; } }

	public void setLook(Look look) {
		// Look's values index lookColors, so both must keep the same order.
		myRenderer.color = lookColors[(int)look];
	}

	void OnMouseDown() {
		board.touchCell(cell);
	}
}
