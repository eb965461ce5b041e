/*
 * Keeps a TextMeshPro text to its last maxLines newline-separated lines: addLine appends a line,
 * and Update each frame drops the oldest lines once the count exceeds maxLines.
 */
using UnityEngine;
using TMPro;

public class LineLimitTextBox : MonoBehaviour {
	public TextMeshPro text;
	public int maxLines = 12;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		string[] els = text.text.Split(new char[]{'\n'});
		int lines = els.Length;
		if (lines > maxLines) {
			text.text = string.Empty;
			// Example: with 14 lines and maxLines 12, indices 2 to 13 are kept, joined with a
			// newline before every line except the first.
			for (int i = lines - maxLines; i < lines; i ++) {
				if (i != lines - maxLines) {
					text.text += "\n";
				}
				text.text += els[i];
			}
		}
	}
	public void addLine(string line) {
		text.text += "\n" + line;
	}
}
