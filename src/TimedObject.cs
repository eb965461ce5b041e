/*
 * Holds settings for an object shown in a timed sequence. Its only behaviour here is reading its
 * own text component and configuring the optional share button.
 */
using UnityEngine;

public class TimedObject : MonoBehaviour {
	public bool showThis = true;
	public AudioClip showSound;

	public bool showAuxObject;
	public TimedObject auxObject;
	public AudioClip auxShowSound;
	
	public AudioClip auxFunctionSound;
	public GameObject auxFunctionTarget;
	public string auxFunction;
	
	public bool doAuxFunction;
	
	public GameObject shareImage;
	public float additionalDelayAfter;
	
	public TMPro.TextMeshPro textComponent;
	public string shareImageText;

	// Use this for initialization
	void Start () {
        textComponent = gameObject.GetComponent<TMPro.TextMeshPro>();
    }
	


	public void adjustShareImage(){
		// Non-empty text shows the share button and makes its TWButton send the text as its
		// argument. Otherwise the button is hidden and its argument cleared.
		if(shareImage != null && shareImageText != string.Empty){
			shareImage.SetActive(true);
			shareImage.GetComponent<TWButton>().argument = shareImageText;
		}else if(shareImage != null){
			shareImage.SetActive(false);
			shareImage.GetComponent<TWButton>().argument = string.Empty;
		}
	}
}
