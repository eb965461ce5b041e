/*
 * Shows and hides a bobbing indicator: setActive(true) grows the object from zero scale after an
 * optional delay and starts a looping vertical wiggle, while setActive(false) shrinks the sprite
 * and then stops the wiggle and hides it. wiggleAgain re-queues itself on completion, so the loop
 * runs until killWiggle cancels the tweens on this object. FramerateManager.high and low bracket
 * the visible period.
 */
using UnityEngine;

public class TutorialIndicator : MonoBehaviour {
	public bool enabled;
	public GameObject sprite;
	public AnimationCurve curve;
	float initialY;
	// Use this for initialization
	void Start () {
		initialY = transform.localPosition.y;
	}

	public void setActive(bool active, float delay = 0f) {
		enabled = active;
		if (enabled) {
			sprite.transform.localScale = new Vector3(1f, 1f, 1f);
			FramerateManager.high();
			transform.localScale = new Vector3(0f, 0f, 0f);
			sprite.SetActive(true);
			wiggle(0);
			LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.3f).setEase(LeanTweenType.easeOutCirc).setDelay(delay);
		} else {
			// A delay of -1 skips the shrink tween and hides at once.
			if (delay == -1f) {
				hideBit();
			} else {
				transform.localScale = new Vector3(1f, 1f, 1f);
				LeanTween.scale(sprite, new Vector3(0f, 0f, 0f), 0.3f).setEase(LeanTweenType.easeInCirc).setOnComplete(hideBit);
			}
		}
	}
	public void hideBit () {
		killWiggle();
		sprite.SetActive(false);
		FramerateManager.low();
	}
	public void killWiggle () {
		LeanTween.cancel(gameObject);
		transform.localPosition = transform.localPosition.MoveYTo(initialY);
	}
	public void wiggle (int delay = 0) {
		killWiggle();
		LeanTween.moveLocalY(gameObject, initialY + 0.05f, 2f).setDelay(delay).setEase(curve).setOnComplete(wiggleAgain);
	}
	void wiggleAgain () {
		LeanTween.moveLocalY(gameObject, initialY + 0.05f, 2f).setEase(curve).setOnComplete(wiggleAgain);
		LeanTween.rotateZ(sprite, 20f, 1f).setEase(LeanTweenType.punch);
	}

	public void pulse() {
		LeanTween.scale(gameObject, gameObject.transform.localScale * 0.4f, 1.8f).setEase(LeanTweenType.punch).setDelay(1f);
	}
}
