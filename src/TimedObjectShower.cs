using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a list of objects one at a time, each after delay plus the previous object's
/// additionalDelayAfter; an object may also reveal an aux object and then send an aux message, each
/// on its own tick.
/// </summary>
public class TimedObjectShower : MonoBehaviour {

	public List<TimedObject> objects;
	public float delay = 1f;
	public GameObject advanceButton;
	public AudioClip defaultShowSound;
	bool showing;
	bool paused;
	float lastShowTime;
	float pauseOffset;//this stores the amount of time we paused for (while paused, we accumulate on this to allow us to keep track of how far along we are)
	int objectToShowIndex;
	int lastShownIndex;
	// Use this for initialization
	void Start () {
		hide();
	}
	
	public void advance () {
		float lastAdditionalDelay = 0f;
		if (lastShownIndex > -1) {
			lastAdditionalDelay = objects[lastShownIndex].additionalDelayAfter;
		}
		// Backdates the timer so the next Update passes its wait check at once, e.g. delay 1 and
		// extra 0.5 at time 10 gives lastShowTime 8.5.
		lastShowTime = Time.time - delay - lastAdditionalDelay;
	}
	void Update () {
		if (showing && !paused) {
			float lastAdditionalDelay = 0f;
			if (lastShownIndex > -1) {
				lastAdditionalDelay = objects[lastShownIndex].additionalDelayAfter;
			}
			// The wait uses the extra delay of the last shown entry, so a long pause can sit after
			// any single object.
			if (Time.time > lastShowTime + delay + lastAdditionalDelay && objectToShowIndex < objects.Count) {
				if (!objects[objectToShowIndex].gameObject.activeSelf) {//if the object isn't already active
					objects[objectToShowIndex].gameObject.SetActive (true);//activate it
					objects[objectToShowIndex].adjustShareImage();
					if (objects[objectToShowIndex].showSound != null) {//if there's a sound for this particular object
						AUDIO.AudioManager.PlaySound(objects[objectToShowIndex].showSound);//play it
					} else {
						AUDIO.AudioManager.PlaySound(defaultShowSound);//otherwise play the default show sound
					}
					// lastShownIndex names the object just shown, so skipped entries don't shift it.
					lastShownIndex = objectToShowIndex;
					// Objects with an aux step keep the index so the next tick reaches the else
					// branch and handles the aux part.
					if (!objects[objectToShowIndex].showAuxObject && !objects[objectToShowIndex].doAuxFunction) {//if there is no auxobject to play after this
						objectToShowIndex++;//move on to the next object
					}
				} else {//otherwise, do the auxObject
					if (objects[objectToShowIndex].showAuxObject) {//if we have an auxillary object to show
						if (objects[objectToShowIndex].auxShowSound != null) {//if there's a sound for just this part
							AUDIO.AudioManager.PlaySound(objects[objectToShowIndex].auxShowSound);//play it
						} else {
							AUDIO.AudioManager.PlaySound(defaultShowSound);//otherwise, play the default sound
						}
						objects[objectToShowIndex].auxObject.gameObject.SetActive(true);//activate the auxObject
						// Clearing the flag on the shared TimedObject means a later show() will
						// not replay this aux object.
						objects[objectToShowIndex].showAuxObject = false;
						if (!objects[objectToShowIndex].doAuxFunction) {//if there is no aux function to call, we're done with the object and we go on to the next object
							objectToShowIndex ++;
						}
					} else if (objects[objectToShowIndex].doAuxFunction) {
						// Cleared before sending so the message goes out once; like showAuxObject
						// it stays cleared for later runs.
						objects[objectToShowIndex].doAuxFunction = false;//remove the bool so we don't call this function every time
						objects[objectToShowIndex].auxFunctionTarget.SendMessage(objects[objectToShowIndex].auxFunction);//send the function call to the scrollarea (most likely)
						objectToShowIndex ++; //then we're done w/ the object now, go to the next
					} else {
						objectToShowIndex ++;//just go to the next object
					}
				}
				lastShowTime = Time.time;//every time we show something, we reset the timer
				bool nextObjectShows = true;
				if (objectToShowIndex < objects.Count){
					nextObjectShows = objects[objectToShowIndex].showThis;
				}
				// Skips entries whose showThis is false, so a hidden object never uses a tick or a
				// delay.
				while (objectToShowIndex < objects.Count && !nextObjectShows) {
                    if (!objects[objectToShowIndex].showThis)
                    {
                        objectToShowIndex++;
                    } else {
						nextObjectShows = objects[objectToShowIndex].showThis;
					}
				}
			}
		}
	}
	/// <summary>
	/// Restarts from the first object; lastShownIndex of -1 means no extra delay applies before it.
	/// </summary>
	public void show () {
		advanceButton.SetActive(true);
		showing = true;
		paused = false;
		lastShowTime = Time.time;
		objectToShowIndex = 0;
		lastShownIndex = -1;
		NoodleRateGameHandler.show();
	}
	public void hide () {
		advanceButton.SetActive(false);
		showing = false;
		foreach(TimedObject obj in objects) {
			obj.gameObject.SetActive(false);
			if (obj.auxObject != null) {
				obj.auxObject.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Freezing keeps elapsed time in pauseOffset; resuming rebuilds lastShowTime from it, e.g. 0.4
	/// s elapsed at pause and resume at 20 gives 19.6. Repeated calls with the same value do
	/// nothing.
	/// </summary>
	public void pause(bool paused) {
		if (!paused) {//if we're told not to pause
			if (this.paused) {//and we are paused
				lastShowTime = Time.time - pauseOffset;//add this to compensate (we know how long we were accumulating on our time, so we can take away that much time and we will pick up right where we were at the start of pausing/after resuming
				this.paused = paused;
			}
		} else {
			if (!this.paused) {
				this.paused = paused;
				pauseOffset = Time.time - lastShowTime;//store how long it've been since we last showed a thing
			}
		}
	}
}
