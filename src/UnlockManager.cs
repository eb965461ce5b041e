using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The store's buttons and texts, filled by NoodleIAPHandler once the store answers.
/// </summary>
public class UnlockManager : MonoBehaviour {

	public bool ready;
	public TMPro.TextMeshPro UndoCost;
	public TMPro.TextMeshPro FullCost;
	public TWButton undoButton;
	public TWButton fullButton;
	public TWButton restoreButton;
	public TMPro.TextMeshPro restoreButtonText;
	public ServerContactIdle idler;
	public cgChessBoardScript board;

	void Start () {
		if (ObscuredPrefs.GetBool("fullUnlock", false)) {
			showUnlocked();
		}
	}

	// purchased: bought just now rather than found in the store's inventory; thank: thank the player on the button
	public void unlockContent(bool purchased, bool thank){
		ObscuredPrefs.SetBool("fullUnlock", true);
		ObscuredPrefs.Save();
		showUnlocked();
		if (thank) {
			FullCost.text = "• Thank you! Full features unlocked";
		}
		if (purchased) {
			idler.hide();
		}
	}

	// the unlock button leaves the store for good
	void showUnlocked(){
		FullCost.text = "• Full features unlocked";
		fullButton.gameObject.SetActive(false);
	}

	public void addUndos(){
		board.updateUndosAvailable(100, true);
		idler.hide();
	}
}
