/*
 * Shows a news creative two seconds after launch, only on launches after the first and only while
 * the protected preference legalMovesRemain is false. The static afterFirstLaunch flag, read in
 * Start, also gates the static ShowCreative. That method therefore shows nothing before Start
 * runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class NoodleNewsHandler : MonoBehaviour{
    private static bool afterFirstLaunch = false;

	void Start(){
        // Any nonzero firstLaunch value counts as a later launch; a missing key reads as 0.
        afterFirstLaunch = PlayerPrefs.GetInt("firstLaunch", 0) != 0 ? true : false;
        StartCoroutine(ExecuteAfterTime(2f));
	}

    IEnumerator ExecuteAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        if(afterFirstLaunch && !ObscuredPrefs.GetBool("legalMovesRemain", false)){
            NoodleNewsClient.ShowCreative();
        }
    }

	void OnApplicationPause(bool pause){
		if (!pause) {
		}
	}

	private void moreGames(){
		NoodleNewsClient.ShowMoreGames();
	}

    public static void ShowCreative()
    {
        if(afterFirstLaunch && !ObscuredPrefs.GetBool("legalMovesRemain", false)){
            NoodleNewsClient.ShowCreative();
        }
    }
}
