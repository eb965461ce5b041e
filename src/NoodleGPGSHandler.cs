/*
 * Connects the game to Google Play Games sign-in and achievements, and keeps a sign-in button in
 * step with the login state. OpenGooglePlaySignIn works as a toggle. When signed in it signs out.
 * Otherwise it authenticates and, on success, syncs achievements, submits scores and restores
 * purchases. Update polls the authenticated flag each frame and compares it with the shared static
 * lastAuthenticated, so it reacts once per change. A stored preference records whether automatic
 * sign-in should be skipped.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

using GooglePlayGames.BasicApi.Multiplayer;

using UnityEngine.Advertisements;
using GooglePlayGames.BasicApi;


public class NoodleGPGSHandler : MonoBehaviour{
	/// <summary>
	/// Last login state seen. Update and OpenGooglePlaySignIn share it so each change in
	/// Social.localUser.authenticated is handled once.
	/// </summary>
	private static bool lastAuthenticated = false;
	/// <summary>
	/// Preference key where a stored 1 means "do not auto sign in". An absent key reads as 0, which
	/// allows it.
	/// </summary>
	public static string autoSignInPref = "Auto Sign-In";

	public const string LEADERBOARD_NORMAL_ID = "[LEADERBOARD_NORMAL_ID]";
	public const string LEADERBOARD_HARD_ID = "[LEADERBOARD_HARD_ID]";
	public const string LEADERBOARD_ENDLESS_ID = "[LEADERBOARD_ENDLESS_ID]";

	
	public const string RANKED_NAME = "ranked";
	public const string FREEPLAY_NAME = "freeplay";
	public const string VERSUS_NAME = "versus";
	public const string WEEKLY_NAME = "weekly";
	public const string DAILY_NAME = "daily";


	/// <summary>
	/// Guards Activate so the platform is configured and activated only once per run.
	/// </summary>
	private static bool activated = false;

	
	public static NoodleGPGSHandler instance;
	
	public NoodleGPGSButton button;
	
	/// <summary>
	/// Sets instance, which the static callbacks reach through other handlers. The button starts on
	/// the sign-in icon until Update sees a login.
	/// </summary>
	public void Start(){
		instance = this;
		button.ShowSignInIcon();
	}

	
	public static void Activate() {
		if(!activated){
			GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();
			PlayGamesPlatform.InitializeInstance(config);
			
			
			PlayGamesPlatform.DebugLogEnabled = true;
			PlayGamesPlatform.Activate();
			activated = true;
		}
	}


	public static void OpenGooglePlaySignIn(){
		Activate();
		// Recording the current state before signing out lets Update see the drop from true to
		// false next frame and swap the button back to the sign-in icon.
		lastAuthenticated = Social.localUser.authenticated;
		
		if (Social.localUser.authenticated) {
			Debug.Log("Signing Out!");

			PlayGamesPlatform.Instance.SignOut();

			// A manual sign-out also disables automatic sign-in for later launches.
			DontAutoSignIn();

		}else{
			Debug.Log("Attempting to Sign in!!!");

			Social.localUser.Authenticate((bool success) => {
				if (success){
					Debug.Log("Success!!!!!");
					Debug.Log("Social.localUser.authenticated: " + Social.localUser.authenticated);
					
					GamecenterHandler.instance.setLoggedIntoGamecenter(true);

					GamecenterHandler.SubmitScores();


					// Copies completions already recorded on the server into the local achievement
					// list. Each completed id is matched against androidID, and the matching
					// entry's appleID is granted.
					Social.LoadAchievements((IAchievement[] achievements) => {
						foreach(IAchievement achievement in achievements){
							if(achievement.completed){
								foreach(AchievementInfo aInfo in AchievementHandler.instance.achievements){
									if(aInfo.androidID == achievement.id){
										AchievementHandler.instance.achieve(aInfo.appleID);
										break;
									}
								}

							}
						}
					});


					GamecenterHandler.instance.manager.achievements.checkAchievementsSubmitted();												
					AchievementHandler.SyncAchievementsToGPGS();

					NoodleIAPHandler.instance.restore();
					// Only a successful sign-in clears the opt-out key, so ShouldAutoLogin returns
					// true again.
					DoAutoSignIn();

				}else{
					// A failed or cancelled sign-in is remembered as an opt-out.
					DontAutoSignIn();
				}
			});

		}
		
	}



	public static void DontAutoSignIn(){
		PlayerPrefs.SetInt(autoSignInPref, 1);
	}

	public static void DoAutoSignIn(){
		PlayerPrefs.DeleteKey(autoSignInPref);
	}

	public static bool ShouldAutoLogin(){
		return PlayerPrefs.GetInt(autoSignInPref, 0) == 0;
	}

	
	public static bool isLoggedIn(){
		return Social.localUser.authenticated;
	}
	
	public static string getDisplayName(){
		return PlayGamesPlatform.Instance.GetUserDisplayName();
	}
	
	public static string getUserId () {
		return PlayGamesPlatform.Instance.GetUserId();
	}

	public static void Achieve(string id){
		Debug.Log("Achieve: " + id);
		// Progress 100 reports the achievement as fully complete; the result is only logged.
		Social.ReportProgress(id, 100, delegate (bool success) {
			Debug.Log("Success: " + success);
		});
		
	}

	private void Update(){

		// Fires once on the change from false to true, switching the button to the leaderboards
		// icon.
		if(Social.localUser.authenticated && Social.localUser.authenticated != lastAuthenticated){
			lastAuthenticated = true;
			button.ShowLeaderBoardsIcon();


			
			GamecenterHandler.instance.setLoggedIntoGamecenter(true);
		}else if(Social.localUser.authenticated != lastAuthenticated){
			lastAuthenticated = false;

			if (ShouldAutoLogin ()) {
				DontAutoSignIn ();
			}


			GamecenterHandler.instance.setLoggedIntoGamecenter(false);
			button.ShowSignInIcon();

		}
	}
}
