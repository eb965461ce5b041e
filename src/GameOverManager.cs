/*
 * Game-over overlay. show splits the message into entries for the TimedObjectShower's objects,
 * raises the frame rate, dims the backing (at once after a surrender, otherwise by fading after a
 * delay), then reveals the objects and makes buttonPressed the back action. buttonPressed either
 * refreshes today's daily attempts or restarts the mode, hides the overlay, which lowers the frame
 * rate again, and may show an interstitial ad.
 */
using UnityEngine;
using System;

public class GameOverManager : MonoBehaviour
{
    public cgChessBoardScript gameManager;
    public TWButton button;
    public TimedObjectShower TOS;
    public GameObject stuff;
    public SpriteRenderer backing;

    public bool showing;
    void Awake ()
    {
        showing = false;
    }

    public void show (string text, string buttonText, bool surrendered)
    {
        button.GetComponent<TimedObject>().doAuxFunction = true;
        FramerateManager.high();
        showing = true;
        this.stuff.SetActive(true);
        string[] textList   = text.Split('^');

        button.text.text = "• " + buttonText;

        // The last object in TOS.objects is left out of this loop and keeps its own settings.
        for (int i = 0; i < this.TOS.objects.Count - 1; i++)
        {
            if (i < textList.Length)
            {
                string[] objTextList = textList[i].Split('~');
                this.TOS.objects[i].showThis = true;
                this.TOS.objects[i].textComponent.text = objTextList[0];
                // A part with more than one '~' gets no share text, and only its first piece is
                // shown.
                if (objTextList.Length == 2) { this.TOS.objects[i].shareImageText = objTextList[1]; }
                else { this.TOS.objects[i].shareImageText = string.Empty; }
            }
            else
            {
                this.TOS.objects[i].showThis = false;
            }
        }
        //fade background
        if (surrendered)
        {
            backing.color = new Color(0f, 0f, 0f, 0.82f);
            TOS.show();
        }
        else
        {
            backing.color  = new Color(0f, 0f, 0f, 0f);

            // Cancels any earlier fade on the backing so it cannot overwrite this one; the new
            // fade waits 1 second, runs 0.75 seconds, then shows the objects.
            LeanTween.cancel(backing.gameObject);
            LeanTween.value(backing.gameObject, backing.color, new Color(0f, 0f, 0f, 0.82f), 0.75f).setEase(LeanTweenType.easeOutCubic).setDelay(1f).setOnUpdate((Color val) =>
            {
                backing.color = val;
            }).setOnComplete(TOS.show);
        }

        NoodleBackHandler.backHandlerInstance.PushToBackStack(buttonPressed);
    }

    private void hide ()
    {
        // Matches the high() call made in show.
        FramerateManager.low();
        TOS.hide();
        stuff.SetActive(false);
        showing = false;
    }

    private void buttonPressed ()
    {
        NoodleBackHandler.backHandlerInstance.PopStack();
        // Replaces this overlay's back entry with the game menu's show.
        NoodleBackHandler.backHandlerInstance.PushToBackStack(GameMenuObject.instance.show);
        // Only today's daily seed keeps the board; an older daily puzzle restarts like any other
        // mode.
        if (gameManager.modeName.text == "daily" && gameManager.currentlyLoadedSeed == MyRandom.getDailySeed(0))
        {
            //doesn't reset board, just shows remaining attempts, since daily puzzles are the same for everybody
            gameManager.updateRemainingAttemptsText();
            hide();
        }
        else
        {
            gameManager.restartMode();
            hide();
        }
        //ad shit
        if (gameManager.legalMovesRemain == false && gameManager.buttonSlider.enableSliding == true)
        {
            gameManager.adManager.showInterstitialAd();
        }
    }

    private void buttonPressedDaily()
    {
        // Clears the daily save and tag before restarting, unlike buttonPressed's daily path,
        // which keeps the board.
        gameManager.clearSave("daily");
        gameManager.clearDailyTag();
        gameManager.restartMode();
        hide();
    }
}
