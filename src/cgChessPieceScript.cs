using UnityEngine;

public class cgChessPieceScript : MonoBehaviour {
	// white 1..6, black -1..-6
	public enum Type { BlackKing = -6, BlackQueen, BlackRook, BlackBishop, BlackKnight, BlackPawn, WhitePawn = 1, WhiteKnight, WhiteBishop, WhiteRook, WhiteQueen, WhiteKing }

	public Type type;

	// a piece object named like "wP" / "bK", child of parent, at the given local position
	public static cgChessPieceScript make(sbyte type, Transform parent, Vector3 localPosition) {
		GameObject go = new GameObject((type > 0 ? "w" : "b") + "PNBRQK"[System.Math.Abs(type) - 1]);
		go.transform.SetParent(parent);
		go.transform.localPosition = localPosition;
		cgChessPieceScript piece = go.AddComponent<cgChessPieceScript>();
		piece.type = (Type)type;
		return piece;
	}
}
