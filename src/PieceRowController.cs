using UnityEngine;


public class PieceRowController : MonoBehaviour {
	private float delay;
	public float delayMax = 3;

	public PieceRow[] rows;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		delay += Time.deltaTime;

		// Every delayMax seconds, one random row shifts, but only while targeting 60 fps. The int
		// Random.Range excludes its max; an empty rows array throws.
		if(delay > delayMax){
			delay = 0;
			if(Application.targetFrameRate == 60 ){
				rows[Random.Range(0, rows.Length)].shift();
			}
		}

	
	}
}
