/*
 * Marks the piece a capture took with a black and a white glyph and a slash, placed at the
 * captured piece's position.
 */
using UnityEngine;

public class TakenReferencePiece : MonoBehaviour {
	public TMPro.TextMeshPro black, white;
	public GameObject slash;

	public void show(cgSimpleMove move, cgChessPieceScript takenPiece, bool useMovePiece = false) {

		if(takenPiece != null){
			// When useMovePiece is set, the move's captured type replaces the piece's own type. An
			// index of zero hides the marker, and the sign chooses the glyph range.
			int pieceIndex = System.Convert.ToInt32(takenPiece.type);

			if(useMovePiece){
				pieceIndex = move.capturedType;
			}

			if(pieceIndex == 0){
				hide();
				return;
			}

			Debug.Log("captured: " + System.Convert.ToInt32(takenPiece.type) + " / " + move.capturedType + " : " + pieceIndex);

			black.gameObject.SetActive(true);
			white.gameObject.SetActive(true);
			slash.SetActive(true);

			if(pieceIndex > 0){
				// Positive indices count from 'A' and negative ones from 'G', with the white glyph
				// 12 letters later. Index 2 gives 'B' and 'N'; index -1 gives 'G' and 'S'.
				black.text = "<size=98%><#222222>" + (char)(65 + (pieceIndex - 1)) + "</color>";
				white.text = "<size=98%>" + (char)(65 + 12 + (pieceIndex-1)) + "</color>";
			}else{
				black.text = "<size=98%><#222222>" + (char)(65 + 6 + ((pieceIndex + 1) * -1)) + "</color>";
				white.text = "<size=98%>" + (char)(65 + 12 + 6 + ((pieceIndex + 1) * -1)) + "</color>";
			}
			
			
			transform.localPosition = takenPiece.transform.localPosition;
		}
	}
	
	public void hide() {
		black.gameObject.SetActive(false);
		white.gameObject.SetActive(false);
		slash.SetActive(false);
	}
}
