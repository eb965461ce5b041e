using UnityEngine;

/// <summary>
/// Only holds a board reference; Start and Update do nothing.
/// </summary>
public class StartNewRandom : MonoBehaviour {
	public cgChessBoardScript board;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
