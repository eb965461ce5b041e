/*
 * Wraps vibration in fixed strengths. Each duration is scaled by 0.8 and truncated, so VeryStrong,
 * Strong, Mid and Weak last 16, 12, 8 and 4 ms.
 */
using UnityEngine;

public class NoodleVibrate {

	public static void VeryStrong(){
		Vibration.Vibrate((long)(20*0.8f));
	}

	public static void Strong(){
		Vibration.Vibrate((long)(15*0.8f));
	}

	public static void Mid(){
		Vibration.Vibrate((long)(10*0.8f));
	}

	public static void Weak(){
		Vibration.Vibrate((long)(5*0.8f));
	}

	public static void Notify(){

		long[] pattern = {0, 10, 150, 10};  //Vibe for 10ms,pause 150ms and so on

		Vibration.Vibrate(pattern,-1);
	}
}
