/*
 * Maps internal board names to platform leaderboard ids and reports scores through Unity's Social
 * API. The map is built lazily on the first report.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoodleLeaderBoard {
	private static Dictionary<string, string> names;

	
	private static void init(){
		names = new Dictionary<string, string>();
		names.Add("RankedModeHighscore", "[LEADERBOARD_RANKED_MODE_HIGHSCORE_ID]");
		names.Add("dailyMostWins", "[LEADERBOARD_DAILY_MOST_WINS_ID]");
		names.Add("weeklyMostWins", "[LEADERBOARD_WEEKLY_MOST_WINS_ID]");
		names.Add("dailyWinStreak", "[LEADERBOARD_DAILY_WIN_STREAK_ID]");
		names.Add("weeklyWinStreak", "[LEADERBOARD_WEEKLY_WIN_STREAK_ID]");
		names.Add("dailyProWinStreak", "[LEADERBOARD_DAILY_PRO_WIN_STREAK_ID]");
		names.Add("weeklyProWinStreak", "[LEADERBOARD_WEEKLY_PRO_WIN_STREAK_ID]");
		names.Add("AchievementsAchieved", "[LEADERBOARD_ACHIEVEMENTS_ACHIEVED_ID]");
		names.Add("dailyProMostWins", "[LEADERBOARD_DAILY_PRO_MOST_WINS_ID]");
		names.Add("weeklyProMostWins", "[LEADERBOARD_WEEKLY_PRO_MOST_WINS_ID]");
	}
	
	/// <summary>
	/// board must be one of the keys added in init. Any other name makes the dictionary indexer
	/// throw KeyNotFoundException before anything is sent. The report's success flag is ignored.
	/// </summary>
	public static void ReportScore(long score, string board){
		if(names == null){
			init();
		}
		
		Social.ReportScore(score, names[board], delegate(bool success)
		                                                               {});
		
	}
}
