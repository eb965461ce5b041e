using UnityEngine;

/// <summary>
/// A row of piece sprites on the menu that PieceRowController shifts along now and then.
/// </summary>
public class PieceRow : MonoBehaviour {

	public GameObject[] pieces;

	private float[] places;
	private int shifted;

	void Awake () {
		places = new float[pieces.Length];
		for (int i = 0; i < pieces.Length; i++) {
			places[i] = pieces[i].transform.localPosition.x;
		}
	}

	// every piece moves one place along; the last one wraps round to the first place
	public void shift(){
		shifted++;
		for (int i = 0; i < pieces.Length; i++) {
			int to = (i + shifted) % pieces.Length;
			LeanTween.cancel(pieces[i]);
			if (to == 0) {
				pieces[i].transform.localPosition = pieces[i].transform.localPosition.MoveXTo(places[0]);
			} else {
				LeanTween.moveLocalX(pieces[i], places[to], 0.5f).setEase(LeanTweenType.easeInOutCubic);
			}
		}
	}
}
