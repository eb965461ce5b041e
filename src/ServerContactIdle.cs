/*
 * Displays a "Contacting Server" busy overlay with a spinning icon and cycling dots. show resets
 * state and raises the frame rate. It then either slides the content in under a dimming fade or
 * places it directly, and starts a rotation that reschedules itself. hide reverses the fade and
 * ends in hideComplete, which stops the spin, hides everything and lowers the frame rate again.
 * usingFade, set by show, decides which path hide takes.
 */
using UnityEngine;

public class ServerContactIdle : MonoBehaviour {
	public GameObject content, rotatableContent;
	public SpriteRenderer fadeUp;
	public TMPro.TextMeshPro text;

	private int textPeriods, side;
	private bool animating, usingFade;


	
	// Use this for initialization
	void Start () {
		init ();
	}
	
	public void show(bool withFade = true) {
		FramerateManager.high();
		init();
		
		usingFade = withFade;
		
		if(usingFade){
			text.color = Color.white;
			fadeUp.gameObject.SetActive(true);
			
			LeanTween.cancel(fadeUp.gameObject);
			LeanTween.value(fadeUp.gameObject, fadeUp.color, new Color(0,0,0, 0.8f), 0.65f)
				.setEase(LeanTweenType.easeOutCubic)
				.setOnUpdate((Color val)=>{
					fadeUp.color = val;
				});
			
			moveContentIn();
		}else{
			text.color = Color.black;
			content.SetActive(true);
			content.transform.localPosition = content.transform.localPosition.MoveYTo(0.48f);
			
			startAnimation();
		}
	}
	
	public void hide() {
		
		if(usingFade){
			LeanTween.cancel(fadeUp.gameObject);
			LeanTween.value(fadeUp.gameObject, fadeUp.color, new Color(0,0,0, 0.0f), 0.65f)
				.setEase(LeanTweenType.easeOutCubic)
				.setOnUpdate((Color val)=>{
					fadeUp.color = val;
				}).setOnComplete(hideComplete);
			
			moveContentOut();
		}else{
			hideComplete();
		}
		
	}
	
	public void hideComplete(){
		killAnimation();
		
		fadeUp.color = new Color(0,0,0, 0.0f);
		fadeUp.gameObject.SetActive(false);
		
		content.SetActive(false);
		
		FramerateManager.low();
	}
	
	private void init(){
		animating = false;
		side = 0;
		textPeriods = 0;
		text.text = "Contacting Server";
		
		// Parks the content 16 units below, so the fade path can slide it up to 0.
		content.transform.localPosition = content.transform.localPosition.MoveYTo(-16f);
		
		rotatableContent.transform.localEulerAngles = new Vector3(0, 0, 0);
		fadeUp.color = new Color(0,0,0, 0.0f);
		
		content.SetActive(false);
	}
	
	private void moveContentIn(){
		content.SetActive(true);
		
		LeanTween.cancel(content);
		LeanTween.moveLocalY(content, 0f, 0.65f).setEase(LeanTweenType.easeOutCubic).setOnComplete(startAnimation);
	}
	
	private void moveContentOut(){
		LeanTween.moveLocalY(content, 16f, 0.65f).setEase(LeanTweenType.easeOutCubic).setDelay(1f);
	}
	
	private void startAnimation(){
		

		
		rotatableContent.transform.localEulerAngles = new Vector3(0, 0, 0);
		LeanTween.rotateAroundLocal(rotatableContent, new Vector3(0, 0, 1), 360f, 0.8f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(continueAnimation);
	}
	
	private void continueAnimation(){
		// Each cycle schedules the next one 0.3 s later, so the spin runs until killAnimation
		// cancels the tweens on rotatableContent.
		LeanTween.rotateAroundLocal(rotatableContent, new Vector3(0, 0, 1), 360f, 0.8f).setDelay(0.3f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(continueAnimation);


		textPeriods++;
		// The dot count cycles 1, 2, 3, 0, so the text steps from "Contacting Server." to
		// "Contacting Server..." and back to no dots.
		if(textPeriods > 3){textPeriods = 0;}
		text.text = "Contacting Server";
		
		for(int i = 0; i < textPeriods; i++){
			text.text += ".";
		}
	}
	
	
	private void killAnimation(){
		LeanTween.cancel(rotatableContent);
	}

}
