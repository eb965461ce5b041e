/*
 * Makes an object bob up and down with LeanTween. init records the resting local Y and starts a 2
 * second tween to 0.02 units above it, shaped by the curve, and the tween restarts itself when it
 * finishes. The enable and disable methods also raise or lower FramerateManager's rate while the
 * object floats.
 */
using UnityEngine;

public class FloatyObject : MonoBehaviour
{
    public bool                 enabled;
    public GameObject           sprite;
    public AnimationCurve       curve;
    private float               initialY;

    private void Start ()
    {
        if (enabled) { init(); }
    }

    public void init ()
    {
        initialY    = transform.localPosition.y;
        wiggle();
    }

    /// <summary>
    /// Cancels every tween on this object and snaps it back to the recorded Y, so repeated wiggle
    /// calls do not stack.
    /// </summary>
    public void killWiggle () { LeanTween.cancel(gameObject); transform.localPosition = transform.localPosition.MoveYTo(initialY); }

    public void wiggle (int delay = 0)
    {
        killWiggle();
        LeanTween.moveLocalY       (gameObject, initialY + 0.02f, 2f).setDelay(delay).setEase(curve).setOnComplete(wiggleAgain);
    }

    /// <summary>
    /// Each repeat starts from wherever the last one ended, so the object only bobs in place if the
    /// curve ends where it begins.
    /// </summary>
    private void wiggleAgain () { LeanTween.moveLocalY(gameObject, initialY + 0.02f, 2f).setEase(curve).setOnComplete(wiggleAgain); }

    public void enableWithFramerateManager ()
    {
        enabled = true;
        FramerateManager.high();
        init();
    }

    /// <summary>
    /// The guard means repeated disables lower the frame-rate count only once.
    /// </summary>
    public void disableWithFramerateManager ()
    {
        if (enabled)
        {
            enabled = false;
            FramerateManager.low();
        }
    }
}
