/*
 * Forwards show and hide to the news client, whose open and close callbacks do the rest. Opening
 * sets showing, fades a black backing to 0.63 alpha over 0.1 s, then lowers the frame rate.
 * Closing raises the frame rate first, fades the backing out after a 0.1 s delay, then deactivates
 * it.
 */
using UnityEngine;

public class NewsOverlayManager : MonoBehaviour {

    public bool showing;

    public SpriteRenderer backing;
    // Use this for initialization
    void Awake()
    {
        showing = false;
    }

	public void show() {
        NoodleNewsClient.ShowNewsOverlay();
    }

    public void hide(){
        NoodleNewsClient.HideNewsOverlay();
    }

    public void NewsOpened(){
        showing = true;

        backing.gameObject.SetActive(true);
        backing.color = new Color(0,0,0,0);
        // Cancelling first stops an unfinished fade from the other callback from overwriting the
        // color.
        LeanTween.cancel(backing.gameObject);
        LeanTween.value(backing.gameObject, backing.color, new Color(0, 0, 0, 0.63f), 0.1f).setEase(LeanTweenType.linear).setOnUpdate((Color val) => {
            backing.color = val;
        }).setOnComplete(dropFramerate);
        
    }

    void dropFramerate(){
        FramerateManager.low();
    }

    public void NewsClosed()
    {
        showing = false;

        FramerateManager.high();
        LeanTween.cancel(backing.gameObject);
        LeanTween.value(backing.gameObject, backing.color, new Color(0, 0, 0, 0), 0.1f).setEase(LeanTweenType.linear).setDelay(0.1f).setOnUpdate((Color val) => {
            backing.color = val;
        }).setOnComplete(backingFaded);
    }
    void backingFaded(){
        backing.gameObject.SetActive(false);
    }

}
