/*
 * Requests a store review prompt only when the static shouldShow flag is set.
 */
using UnityEngine;
using Prime31;

public class NoodleRateGameHandler {
	public static bool shouldShow;

	public static void show(){

		if(shouldShow){
			EtceteraAndroid.askForReviewNow("Please Rate", "Really Bad Chess",false);
		}
	}
}
