/*
 * Turns a press on this object's collider into a SendMessage call on target. argument is passed
 * only when it is not empty. With requireConfirmation set, the first press swaps the label to
 * confirmationText; the second sends the message and restores the label. Disabling, enabling or
 * deactivating the button also restores the label. A tap sound plays on every press while the
 * button is enabled.
 */
using UnityEngine;

public class TWButton : MonoBehaviour{
	public bool disabled;
	public bool requireConfirmation;

	private bool confirming;

	public bool useDisabledStateArt = true;
	public bool audioOn = true;

	public string confirmationText = string.Empty;
	private string restoreText;
	public TMPro.TextMeshPro text;
    public AudioClip customButtonNoise;
	public Camera camera;

	public GameObject target;
	public string message;
	public string argument;
	// Use this for initialization
	void Start () {
        text = GetComponent<TMPro.TextMeshPro>();
        updateDisabledState();

		camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

		confirming = false;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void disable(){
		disabled = true;
		updateDisabledState();
		restorePreConfirmButtonState();
	}

	public void enable(){
		disabled = false;
		updateDisabledState();
		restorePreConfirmButtonState();
	}
	
	private void updateDisabledState(){
		if(text != null && useDisabledStateArt){
			Color c = text.color;
			
			if(disabled){
				// Disabled buttons are drawn at half opacity when useDisabledStateArt is on.
				c.a = 0.5f;
			}else{
				c.a = 1.0f;
			}
			
			text.color = c;
		}
	}

	private void OnMouseDown () {
		trigger();
	}

	private void trigger(){

        if(!disabled){
			bool fireRelay = true;
			if(requireConfirmation && !confirming){
				confirming = true;
				fireRelay = false;
				// The original label is saved so restorePreConfirmButtonState can put it back.
				restoreText = text.text;
				text.text = confirmationText;
			}

			if(fireRelay){
				if(argument == string.Empty){
					target.SendMessage(message);
				}else{
					target.SendMessage(message, argument);
				}
				restorePreConfirmButtonState();
			}

			if(audioOn){

                if(customButtonNoise == null){
                    AUDIO.AudioManager.PlayUITapSound();
                }else{
                    AUDIO.AudioManager.PlaySound(customButtonNoise, 1.0f);
                }
            }
        }
    }


	private void restorePreConfirmButtonState(){
		// The label is restored only while a confirmation is pending, because restoreText is set
		// only then.
		if(requireConfirmation && confirming){
			text.text = restoreText;
		}

		confirming = false;



	}

	private void OnDisable(){
		restorePreConfirmButtonState();
	}
}
