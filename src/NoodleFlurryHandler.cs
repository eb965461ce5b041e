using System.Collections.Generic;
using Prime31;
using UnityEngine;

public static class NoodleFlurryHandler {

	public static string flurryAPIKey = "YOUR_FLURRY_API_KEY";

	public static void StartFlurry(){
		FlurryAnalytics.startSession (flurryAPIKey, true);
	}

	/// <summary>
	/// Should be called at the end of each game
	/// </summary>
	/// <param name="mode">Game Mode</param>
	/// <param name="outcome">0 - surrender, 1 - loss, 2 - win</param>
	/// <param name="rank">Rank.</param>
	public static void GameEnded(string mode, int outcome, int rank){

		// Outcome codes outside 0–2 are logged as "unknown".
		string outcomeString = "unknown";
		if (mode == "versus") {
			// In versus mode the codes mean 0 draw, 1 black wins and 2 white wins, not the
			// surrender/loss/win in the summary.
			switch (outcome) {
			case 0:
				outcomeString = "draw";
				break;
			case 1:
				outcomeString = "black wins";
				break;
			case 2:
				outcomeString = "white wins";
				break;
			}
		} else {
			switch (outcome) {
			case 0:
				outcomeString = "surrender";
				break;
			case 1:
				outcomeString = "loss";
				break;
			case 2:
				outcomeString = "win";
				break;
			}
		}

		var parameters = new Dictionary<string, string> { {
				"mode",
				mode
			}, {
				"outcome",
				outcomeString
			}
		};

		// Versus games have no board rank, so the parameter is left out.
		if(mode != "versus")
			parameters.Add ("board rank", rank.ToString()); 

		FlurryAnalytics.logEvent ("Game Ended", parameters);
	}

	/// <summary>
	/// Should be called each time a new game is started.
	/// </summary>
	/// <param name="mode">Mode.</param>
	public static void StartGame(string mode){
		FlurryAnalytics.logEvent ("Started New Game", new Dictionary<string, string> { {
				"mode",
				mode
			}
		});
	}

	public static void AdShown(string type){
		FlurryAnalytics.logEvent ("Ad Shown", new Dictionary<string, string> { {
				"type",
				type
			}
		});
	}

	public static void AdClicked(string type){
		FlurryAnalytics.logEvent ("Ad Clicked", new Dictionary<string, string> { {
				"type",
				type
			}
		});
	}


}
