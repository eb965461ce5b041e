//includes/namespaces

using UnityEngine;
using System;
using System.Collections;
using TMPro;

/// <summary>
/// Slides a row of buttons out to closed offsets (hide) and back to their recorded open x positions
/// (show). It fades a set of labels the opposite way and sets gameManager._engine.paused2 while
/// either animation runs.
/// </summary>
public class ButtonSlider : MonoBehaviour
{
    //public TW Stuff
    public bool enableSliding;
    /// <summary>
    /// Flips as soon as hide or show starts, so a second call during the animation is ignored.
    /// </summary>
    public bool isVisible;
    public SlidableButton[] slidableButtons;
    public TextMeshPro[] fadeOutText;

    public bool doAltUndo;

    public float hideTime = 0.8f;
    public float hideDelay = 0.2f;
    public float showTime = 0.4f;
    public float showDelay = 0.05f;

    public bool reversed;
    
    [Serializable]
    public struct SlidableButton
    {
        public GameObject button;
        public BoxCollider collision;
        /// <summary>
        /// Filled in Start from the button's local x; closePos and altClosePos are offsets added to
        /// it, not absolute positions.
        /// </summary>
        public float openPos;
        public float closePos;
        public float altClosePos;
        /// <summary>
        /// When altCheck's local x equals altCheckPos exactly, hide uses altClosePos instead of
        /// closePos.
        /// </summary>
        public Transform altCheck;
        public float normalCheckPos;
        public float altCheckPos;
    }
    
    public cgChessBoardScript gameManager;

    void Awake()
    {
        enableSliding = true;
        isVisible = true;
        doAltUndo = false;
    }

    void Start()
    {
        // Writes go through the index because a foreach over a struct array would change only
        // copies. Buttons must sit at their open position when Start runs, since that x becomes
        // openPos.
        for (int i = 0; i < slidableButtons.Length; i++)
        {
            slidableButtons[i].openPos = slidableButtons[i].button.transform.localPosition.x;
            slidableButtons[i].collision = slidableButtons[i].button.GetComponent<BoxCollider>();
        }
    }

    /// <summary>
    /// Labels with text fade to full alpha after a showTime delay and then enable their collider;
    /// empty labels have their collider turned off. Turning on the slider's own collider lets
    /// OnMouseDown bring the buttons back.
    /// </summary>
    public void hide()
    {
        if (isVisible && enableSliding)
        {
            // fade in text
            for (int i = 0; i < fadeOutText.Length; i++)
            {
                var txt = fadeOutText[i];

                if (txt.text != string.Empty)
                {
                    LeanTween.cancel(txt.gameObject);
                    LeanTween.value(txt.gameObject, txt.color, new Color(txt.color.r, txt.color.g, txt.color.b, 1f), showTime).setEase(LeanTweenType.easeOutCubic).setDelay(showTime).setOnUpdate(
                        (Color val) =>
                        {
                            txt.color = val;
                        }).setOnComplete(() =>
                        {
                            var col = txt.GetComponent<BoxCollider>();

                            if (col != null)
                            {
                                col.enabled = true;
                            }
                        });
                }
                else
                {
                    var col = txt.GetComponent<BoxCollider>();

                    if (col != null)
                    {
                        col.enabled = false;
                    }
                }
            }

            var collider = gameObject.GetComponent<BoxCollider>();

            if (collider != null)
            {
                collider.enabled = true;
            }

            gameManager._engine.paused2 = true;
            isVisible = false;
			FramerateManager.high();
            var buttonIndex = 0;
            foreach (var btn in slidableButtons)
            {
                // Button colliders stay off until showDone, so taps are ignored while hidden and
                // during the return slide.
                btn.collision.enabled = false;

                if (btn.button.GetComponent<NoodleButtonSlot>() != null)
                {
                    btn.button.SendMessage("disableColliders");
                }

                // Example: openPos 2 and closePos -3 give a target x of -1.
                var closePos = btn.openPos + btn.closePos;
                if (btn.altCheck != null)
                {
                    if (btn.altCheck.localPosition.x == btn.altCheckPos)
                    {
                        closePos = btn.openPos + btn.altClosePos;
                    }
                }

                // Only the last button's tween calls hideDone. With hideDelay 0.2, index 2 starts
                // after 0.4 s, so the last index starts latest and ends the whole slide.
                if (buttonIndex == slidableButtons.Length-1)
                {
                    LeanTween.cancel(btn.button);
                    LeanTween.moveLocalX(btn.button, closePos, hideTime).setEase(LeanTweenType.easeInOutCubic).setDelay(hideDelay * buttonIndex).setOnComplete(hideDone);
                }
                else
                {
                    LeanTween.cancel(btn.button);
                    LeanTween.moveLocalX(btn.button, closePos, hideTime).setEase(LeanTweenType.easeInOutCubic).setDelay(hideDelay * buttonIndex);
                }

                buttonIndex++;
            }
        }
    }

    /// <summary>
    /// Undoes the pause and the raised frame rate set at the start of hide.
    /// </summary>
    void hideDone()
    {
        FramerateManager.low();
        gameManager._engine.paused2 = false;
    }

    /// <summary>
    /// Mirror of hide. Labels fade to alpha 0 over showTime and lose their collider if they have
    /// text, and the slider's own collider is switched off. Buttons return to openPos, staggered by
    /// showDelay per index plus 0.05 s.
    /// </summary>
    public void show()
    {
        if (!isVisible && enableSliding)
        {
            // fade out text
            for (int i = 0; i < fadeOutText.Length; i++)
            {
                var txt = fadeOutText[i];

                LeanTween.cancel(txt.gameObject);
                LeanTween.value(txt.gameObject, txt.color, new Color(txt.color.r, txt.color.g, txt.color.b, 0f), showTime).setEase(LeanTweenType.easeOutCubic).setOnUpdate(
                    (Color val) =>
                    {
                        txt.color = val;
                    }).setOnComplete(() =>
                    {
                        if (txt.text != string.Empty)
                        {
                            var col = txt.GetComponent<BoxCollider>();

                            if (col != null)
                            {
                                col.enabled = false;
                            }
                        }
                    });
            }

            var collider = gameObject.GetComponent<BoxCollider>();
            if (collider != null)
            {
                collider.enabled = false;
            }
            
            gameManager._engine.paused2 = true;
            isVisible = true;
			FramerateManager.high();
            var buttonIndex = 0;
            foreach (var btn in slidableButtons)
            {
                var openPos = btn.openPos;

                if (buttonIndex == slidableButtons.Length - 1)
                {
                    LeanTween.cancel(btn.button);
                    LeanTween.moveLocalX(btn.button, openPos, showTime).setEase(LeanTweenType.easeOutCubic).setDelay(showDelay * buttonIndex + 0.05f).setOnComplete(showDone);
                }
                else
                {
                    LeanTween.cancel(btn.button);
                    LeanTween.moveLocalX(btn.button, openPos, showTime).setEase(LeanTweenType.easeOutCubic).setDelay(showDelay * buttonIndex + 0.05f);
                }

                buttonIndex++;
            }
        }
    }

    /// <summary>
    /// Button colliders, and any NoodleButtonSlot colliders, come back only here, after the last
    /// button has arrived.
    /// </summary>
    void showDone()
    {
		FramerateManager.low();
        gameManager._engine.paused2 = false;

        foreach (var btn in slidableButtons)
        {
            btn.collision.enabled = true;

            if (btn.button.GetComponent<NoodleButtonSlot>() != null)
            {
                btn.button.SendMessage("enableColliders");
            }
        }
    }

    void OnMouseDown()
    {
        AUDIO.AudioManager.PlayUIMoveMenuOutSound();
        this.show();
    }

    /// <summary>
    /// Runs the named method on this GameObject through SendMessage after waitTime seconds; it has
    /// to be started as a coroutine.
    /// </summary>
    IEnumerator launchFunctionIn(float waitTime, string func)
    {
        yield return new WaitForSeconds(waitTime);
        gameObject.SendMessage(func);
    }
}
