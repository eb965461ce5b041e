/*
 * Switches the camera override to fit width on screens taller than 16:9, such as 1080×2340, whose
 * ratio is about 2.17.
 */
using UnityEngine;

public class NoodleTallDeviceFix : MonoBehaviour {
	public tk2dCamera cam;


	// Use this for initialization
	void Start () {	 
		if((float)Screen.height / Screen.width  > 16f / 9f){
		cam.CurrentResolutionOverride.autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitWidth;
		}

	}
}
