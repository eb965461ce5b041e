/*
 * Holds an achievement's text and platform IDs, and loads its achieved state when constructed.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class AchievementInfo
{
	public AchievementInfo(string name, string desc, string appleID, string androidID)
	{
		this.name = name;
		this.desc = desc;
		this.appleID = appleID;
		this.androidID = androidID;
		// Reads the int stored under "achievement_" plus appleID; the default 0 gives false and
		// any nonzero value gives true.
		achieved = Convert.ToBoolean(ObscuredPrefs.GetInt("achievement_"+this.appleID, 0));
	}

	public string name;
	public string desc;
	public string appleID;
	public string androidID;
	public bool achieved;
}
