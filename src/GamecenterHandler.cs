/*
 * Fetches leaderboard pages from the cloud leaderboard service or from the local highscore store
 * and formats them as newline-separated name and score text. Each result is queued in
 * scoreReturnData instead of being written to the display directly. Update drains that queue once
 * waitTime has passed and shows only the entry whose id matches lastRequestedBoard, so every
 * request method sets that key and waitTime before its result can arrive. Sign-in state means
 * either the Game Center flag or the NoodleGPGSHandler state. A successful sign-in submits stored
 * personal bests and resubmits pending local scores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Prime31;
using AOT;
using System;
using UnityEngine.SocialPlatforms;
using CodeStage.AntiCheat.ObscuredTypes;

public class GamecenterHandler : MonoBehaviour
{

    /// <summary>
    /// Assigned in Start; the static SubmitScores reads instance.manager, so it needs Start to have
    /// run first.
    /// </summary>
    public static GamecenterHandler instance;
    public bool simConnectedInEditor;

    [Space(20)]
    public GameObject notConnectedAdvisory;

    public cgChessBoardScript manager;
    public bool loggedIntoGameCenter;
    public bool friendsListLoaded;
    public TMPro.TextMeshPro namesDisplay;
    public TMPro.TextMeshPro scoresDisplay;

    public GameLeaderboardObject leaderboardsDisplay;
    public ServerContactIdle idler;

    public LocalHighscoreListManager localScores;

    public bool morePages;
    /// <summary>
    /// Key of the page the display is waiting for, built as family + seed + page number: family
    /// "daily", seed "7" and page 2 give "daily72". Results with any other id are dropped when
    /// Update drains the queue.
    /// </summary>
    public string lastRequestedBoard;

    /// <summary>
    /// One formatted leaderboard page; id is built the same way as lastRequestedBoard.
    /// </summary>
    public struct ReturnData
    {
        public string names;
        public string scores;
        public string combined;

        public string id;
    }

    /// <summary>
    /// Filled by the leaderboard callbacks and getLocalPage, emptied by Update.
    /// </summary>
    public List<ReturnData> scoreReturnData;
    /// <summary>
    /// Time.time before which Update leaves queued results alone; each request sets it 0.5 s ahead.
    /// </summary>
    public float waitTime;

    public GameObject gcButton;

    /// <summary>
    /// The queue is created here rather than in Start, so it exists before any request method adds
    /// to it.
    /// </summary>
    private void Awake()
    {
        loggedIntoGameCenter = false;
        friendsListLoaded = false;

        scoreReturnData = new List<ReturnData>();
        waitTime = 0;
        
    }

    // Use this for initialization
    void Start()
    {
        instance = this;

        if(NoodleGPGSHandler.ShouldAutoLogin()){
            NoodleGPGSHandler.OpenGooglePlaySignIn();
        }
    }

    // Update is called once per frame
    void Update()
    {

		// Needs both a queued result and the 0.5 s delay to have passed. The first entry that
		// matches the requested key is shown, then the whole queue is cleared so unmatched or
		// stale entries never surface later.
		if(scoreReturnData != null && scoreReturnData.Count > 0 && Time.time > waitTime){
            Debug.Log(lastRequestedBoard + "_____" + scoreReturnData.Count);

			foreach(ReturnData returned in scoreReturnData){
				if(returned.id == lastRequestedBoard){
                    Debug.Log(returned.id + " / / / / " + lastRequestedBoard);
                    scoresDisplay.text = returned.scores;
                    namesDisplay.text = returned.names;
					break;
				}
            }

            scoreReturnData.Clear();

            // Clearing the key means a callback that arrives after this drain cannot match,
            // because every id ends in a page number and so is never empty.
            lastRequestedBoard = string.Empty;
            Debug.Log("Set - " + lastRequestedBoard);

		}


    }
	/// <summary>
	/// Reveals the Game Center button when either service is signed in, and the scores button only
	/// while the board's mode label reads "ranked"; nothing here hides them again.
	/// </summary>
	public void setupGCShowingButtons(){
		if(loggedIntoGameCenter || NoodleGPGSHandler.isLoggedIn()){
			gcButton.SetActive(true);
			if (manager.modeName.text == "ranked") {
				manager.scoresButton.SetActive(true);
			}
		}
	}

	

    // relating to gamecenter:

    public void getAndSyncLeaderboard(string family, string seed, string playerColor = "", int pageSize = 10)
    {
        // Syncs the friends leaderboard into the local store, then shows page 0 of the merged
        // local list. It asks for up to NUM_FRIENDS_TO_LOAD entries from rank 1, filtered to the
        // friends list. Each record is submitted locally: the local player's under
        // CURRENT_LOCAL_USER, everyone else's under their friend display name. On a failed request
        // nothing is queued, so the display keeps its text, but the idle indicator is still
        // hidden.
        idler.show(false);

        waitTime = Time.time + 0.5f;

        // The sync always targets page 0, whatever page was showing before.
        lastRequestedBoard = family + seed + "0";

        morePages = false;
        localScores.cloudLeaderboardsManager.GetLeaderboard(seed, family, 1, LocalHighscoreListManager.NUM_FRIENDS_TO_LOAD, LocalHighscoreListManager.SCORE_PLATFORM_FOR_SYNC, LocalHighscoreListManager.Friends_List.getFriendsList(),
            (LeaderboardResults results) =>
        {

            bool success = results.Success;
            ArrayList records = results.Records;

            if (success)
            {
                int recNo = 0;
                foreach (object o in records)
                {
                    recNo++;

                    LeaderboardRecord rec = (LeaderboardRecord)o;
                    if (rec.UserId == LocalHighscoreListManager.serviceAlias)
                    {
                        localScores.submitScore(rec.Score, LocalHighscoreListManager.CURRENT_LOCAL_USER, family, seed, rec.Provider);
                    }
                    else
                    {
                        localScores.submitScore(rec.Score, LocalHighscoreListManager.Friends_List.getDisplayName(rec.UserId), family, seed, rec.Provider);
                    }

                    if(LocalHighscoreListManager.verbose){
                        Debug.Log("Added Record " + recNo + ": " + rec.UserName + " - " + rec.Score);
                    }


                }

                // Reads back the merged list, which holds the records just submitted along with
                // scores already stored locally.
                LocalHighscoreList scoresLoaded = localScores.getScores(family, seed);

                ReturnData returnedData = new ReturnData();
                returnedData.id = family + seed + "0";
                if (scoresLoaded != null)
                {
                    // Saves the merged group, so the synced scores persist without another cloud
                    // request.
                    scoresLoaded.myGroup.saveGroup();

                    returnedData.scores = scoresLoaded.toStringScoresOnly(playerColor, 0, pageSize);
                    returnedData.names = scoresLoaded.toStringNamesOnly(playerColor, 0, pageSize);

                    // More pages exist once the list exceeds one page; with pageSize 10, 11 scores
                    // set morePages.
                    if (scoresLoaded.scores.Count > pageSize)
                    {
                        morePages = true;
                        leaderboardsDisplay.updatePageButtonsActive();
                    }
                }
                else
                {
                    // Scores stay null here, so only the names display shows the message.
                    returnedData.names = "no scores";
                }

                scoreReturnData.Add(returnedData);
                
            }

            idler.hide();

        });



    }
	/// <summary>
	/// Builds a page straight from the local store with no network call. The result is queued at
	/// once but still waits out the 0.5 s delay in Update.
	/// </summary>
	public void getLocalPage(string family, string seed, string playerColor = "", int page = 0, int pageSize = 10){
		waitTime = Time.time + 0.5f;

		LocalHighscoreList scoresLoaded = localScores.getScores(family, seed);

		lastRequestedBoard = family + seed + page;

		morePages = false;
        ReturnData returnedData = new ReturnData();
        returnedData.id = family + seed + page;
		if (scoresLoaded != null)
		{
			returnedData.scores = scoresLoaded.toStringScoresOnly(playerColor, page, pageSize);
            returnedData.names = scoresLoaded.toStringNamesOnly(playerColor, page, pageSize);

			// True when scores remain past this page's end. With page 1 and pageSize 10 the page
			// ends at 20, so 25 scores set morePages and exactly 20 do not.
			if (scoresLoaded.scores.Count > (page ) * pageSize + pageSize)
            {
				morePages = true;
				leaderboardsDisplay.updatePageButtonsActive();
			}

           
		} else {
            returnedData.names = "no scores";
		}
        scoreReturnData.Add(returnedData);
	}


    /// <summary>
    /// Shows one page of the global cloud leaderboard. Ranks are 1-based, so it requests pageSize +
    /// 1 records starting at page * pageSize + 1: page 2 with pageSize 10 asks for ranks 21 to 31.
    /// The extra record only signals that another page follows.
    /// </summary>
    public void getAndDisplayLeaderboard(string family, string seed, string playerColor = "", int page = 0, int pageSize = 10)
    {
        idler.show(false);

        waitTime = Time.time + 0.5f;

        // Without either sign-in the message is written directly, bypassing the queue, and
        // lastRequestedBoard stays unchanged.
        if (!localScores.cloudLeaderboardsManager.loggedIn() && !NoodleGPGSHandler.isLoggedIn())
        {
            namesDisplay.text = "no internet";
            idler.hide();
			return;
        }
        
        lastRequestedBoard = family + seed + page;

        localScores.cloudLeaderboardsManager.GetLeaderboard(seed, family, page * pageSize + 1, pageSize + 1, LocalHighscoreListManager.SCORE_PLATFORM_FOR_SYNC, null,
            (LeaderboardResults results) =>{
            bool success = results.Success;
            string message = results.Message;
            ArrayList records = results.Records;
            Debug.Log((success ? "Success received" : "Failed!") + " with message: " + message);

            ReturnData returnedData = new ReturnData();
            returnedData.id = family + seed + page;

            // Reset per response so it reflects only this response's overflow record.
            morePages = false;


            if (success)
            {
                string recordsAsString = string.Empty;
                string names = string.Empty;
                string scores = string.Empty;

                int count = 0;

                Debug.Log("List len: " + records.Count);

                foreach (object o in records)
                {
                    // Only the first pageSize non-null records are formatted; any further record
                    // just sets morePages.
                    if(count <= pageSize - 1)
                    {
                        LeaderboardRecord rec = (LeaderboardRecord)o;
                        

                        if (rec != null)
                        {
                            count += 1;
                        }

                        // recordsAsString is non-empty after the first entry, so a separator goes
                        // before every later entry, keeping names and scores aligned line for
                        // line.
                        if (recordsAsString != string.Empty)
                        {
                            recordsAsString += "\n";
                            names += "\n";
                            scores += "\n";
                        }

                        Debug.Log(rec.UserId + " " + count + ", " + pageSize + "----");

                        // The local player's entry reads "You"; with a playerColor such as
                        // "FF0000" it is wrapped in a TextMeshPro color tag.
                        if (rec.UserId == LocalHighscoreListManager.serviceAlias)
                        {
                            if (playerColor != string.Empty)
                            {
                                recordsAsString += "<#" + playerColor + ">You, " + rec.Score + "</color>";
                                names += "<#" + playerColor + ">You</color>";
                                scores += "<#" + playerColor + ">" + rec.Score + "</color>";
                            }
                            else
                            {
                                recordsAsString += "You, " + rec.Score;
                                names += "You";
                                scores += rec.Score;
                            }
                        }
                        else
                        {
                            recordsAsString += LocalHighscoreListManager.Friends_List.getDisplayName(rec.UserId) + ", " + rec.Score;
                            names += LocalHighscoreListManager.Friends_List.getDisplayName(rec.UserId);
                            scores += rec.Score;
                        }
                    }
                    else
                    {
                        morePages = true;
                    }
                }

                Debug.Log("Printing " + family + " " + seed + " scores:\n" + recordsAsString);
                returnedData.names = names;
                returnedData.scores = scores;
                // An empty page on a successful response reads "no scores", while a failed
                // response reads "no internet".
                if (returnedData.names == string.Empty)
                {
                    returnedData.names = "no scores";
                }
                // Runs after morePages is final, so the page buttons see this response's value.
                leaderboardsDisplay.updatePageButtonsActive();
            }
            else{
                returnedData.names = "no internet";
            }

            scoreReturnData.Add(returnedData);

            idler.hide();
            
        });

    }


    public void initGamecenter(){
        if(!loggedIntoGameCenter && !NoodleGPGSHandler.isLoggedIn())
        {
        }
    }

 
   
    /// <summary>
    /// On resume (pauseStatus false), pending local scores are resubmitted if either service is
    /// signed in.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if(!pauseStatus){
            if(loggedIntoGameCenter || NoodleGPGSHandler.isLoggedIn()){
                localScores.checkForScoresToReSubmit();
            }
        }
    }

    /// <summary>
    /// Maps each Game Center friend's alias to their display name, which getDisplayName later uses
    /// to label leaderboard records. friendsListLoaded is set only on success.
    /// </summary>
    void OnFriendsListLoaded(SA.Common.Models.Result result) {
		
        Debug.Log("OnFriendsListLoaded");
		if(result.IsSucceeded) {

            Debug.Log("OnFriendsListLoadedSuccess");

			foreach(string pId in GameCenterManager.FriendsList) {
				GK_Player p = GameCenterManager.GetPlayerById(pId);

                Debug.Log("Found Friend: " + p.Alias + " / " + p.DisplayName);

				LocalHighscoreListManager.AddNameToFriendsList(p.Alias, p.DisplayName);	
            }

            friendsListLoaded = true;

        } else {
			Debug.Log("load friends error: " + result.Error.Message);
		}
	}

    /// <summary>
    /// Order matters: the sign-in flag and service info are set first. Friends are requested,
    /// stored bests submitted and achievements checked next, and the buttons shown last, since
    /// setupGCShowingButtons checks the flag just set.
    /// </summary>
    void OnAuthFinished(SA.Common.Models.Result res)
    {

        if (res.IsSucceeded) {
            setLoggedIntoGamecenter(true);

			GameCenterManager.RetrieveFriends();

            SubmitScores();

			manager.achievements.checkAchievementsSubmitted();
			setupGCShowingButtons();

			
		} else {
            Debug.Log("Player auth failed");
            setLoggedIntoGamecenter(false);
		}
    }

    /// <summary>
    /// Reports each stored personal best to its leaderboard. -1 is the default for a key that was
    /// never saved, so missing values are skipped. The weekly streak goes through GameCenterManager
    /// and the rest through NoodleLeaderBoard. The achievement count is reported only when it is
    /// non-zero.
    /// </summary>
    public static void SubmitScores() {

        int temp;
        temp = ObscuredPrefs.GetInt("longestWeeklyStreak", -1);
        if (temp != -1) {
            GameCenterManager.ReportScore(temp, "weeklyWinStreak");
        }
        temp = ObscuredPrefs.GetInt("longestWeeklyProStreak", -1);
        if (temp != -1) {
            NoodleLeaderBoard.ReportScore(temp, "weeklyProWinStreak");
        }
        temp = ObscuredPrefs.GetInt("weeklyTotalStreakWins", -1);
        if (temp != -1) {
            NoodleLeaderBoard.ReportScore(temp, "weeklyMostWins");
        }

        temp = ObscuredPrefs.GetInt("longestDailyStreak", -1);
        if (temp != -1) {
            NoodleLeaderBoard.ReportScore(temp, "dailyWinStreak");
        }
        temp = ObscuredPrefs.GetInt("longestDailyProStreak", -1);
        if (temp != -1) {
            NoodleLeaderBoard.ReportScore(temp, "dailyProWinStreak");
        }
        temp = ObscuredPrefs.GetInt("dailyTotalStreakWins", -1);
        if (temp != -1) {
            NoodleLeaderBoard.ReportScore(temp, "dailyMostWins");
        }

        temp = ObscuredPrefs.GetInt("highscoreSpread", -1);
        if (temp != -1) {
            NoodleLeaderBoard.ReportScore(temp, "RankedModeHighscore");
        }

        if (instance.manager.achievements.getNumComplete() != 0) {
            NoodleLeaderBoard.ReportScore(instance.manager.achievements.getNumComplete(), "AchievementsAchieved");
        }
    }

    void OnScoreSubmited(GK_LeaderboardResult result) {
    }


    /// <summary>
    /// The effective flag is true when either the passed Game Center state or Google Play sign-in
    /// holds. On sign-in, the service identity is set from the Google Play display name with
    /// platform "android" and the not-connected advisory is hidden. Pending local scores are
    /// resubmitted either way.
    /// </summary>
    public void setLoggedIntoGamecenter(bool loggedIn)
    {
        if(loggedIn || NoodleGPGSHandler.isLoggedIn()){
            LocalHighscoreListManager.SetServiceInfo(NoodleGPGSHandler.getDisplayName(), NoodleGPGSHandler.getDisplayName(), "android");
            notConnectedAdvisory.SetActive(false);
        }

        loggedIntoGameCenter = loggedIn || NoodleGPGSHandler.isLoggedIn();
        LocalHighscoreListManager.loggedIntoService = loggedIn || NoodleGPGSHandler.isLoggedIn();
        localScores.checkForScoresToReSubmit();
    }


}
