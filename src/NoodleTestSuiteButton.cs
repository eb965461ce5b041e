using UnityEngine;


public class NoodleTestSuiteButton : MonoBehaviour {
	
	private int taps;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	
	private void tap(){
		taps++;


		
		// Every tenth tap runs the validation and resets the count.
		if(taps == 10){
			taps = 0;
			Debug.Log("Really Bad Chess Iron Source Validation");
			IronSource.Agent.validateIntegration();
		}
	}
}
