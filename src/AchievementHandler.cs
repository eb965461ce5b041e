/*
 * Keeps a fixed list of achievements and stores each unlock under an "achievement_" key in
 * ObscuredPrefs. It reports unlocks to Google Play Games and the completion count to a
 * leaderboard, and draws the list in pages. achieve queues notification ids in notifiersToShow,
 * and Update shows them one at a time through showNotifier, notifierShown and hidNotifier;
 * showingNotifier stops two banners from overlapping. show and hide open and close the list panel,
 * register with the back-button stack, and raise or lower the frame rate around their animations.
 * Start must run before achieve or the static SyncAchievementsToGPGS, because it builds the array
 * and sets instance.
 */
using UnityEngine;
using TMPro;

using System.Collections.Generic;

public class AchievementHandler : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, not Awake; the static SyncAchievementsToGPGS reaches the array through
    /// it.
    /// </summary>
    public static AchievementHandler instance;

    public cgChessBoardScript manager;

    public GameObject everything;
    public SpriteRenderer fadeBG;
    public Transform content;
    public TextMeshPro achievementText;
    public TextMeshPro descriptionText;
    public TextMeshPro pctComplete;
    public GameObject GCIcon;
    public TWButton GCButton;
    public TWButton btn_next;
    public TWButton btn_prev;
    public AnimationCurve contentFallIn;
    public AnimationCurve contentPullOut;

    public GameObject notification;
    public TextMeshPro notificationText;

    /// <summary>
    /// Index order is both the display order and the number shown in the list (index + 1); achieve
    /// looks entries up by appleID, not by index.
    /// </summary>
    public AchievementInfo[] achievements;
    private int curPage;
    /// <summary>
    /// Rows per page in renderPage; with 24 entries this gives pages 0, 1 and 2.
    /// </summary>
    private int pageSize = 8;

    /// <summary>
    /// FIFO of pending banners. A value of 0 or more is an index into achievements, -1 is the daily
    /// pro streaks banner and -2 the weekly one. The head stays in the list while it is on screen
    /// and is removed only by hidNotifier.
    /// </summary>
    private List<int> notifiersToShow;
    /// <summary>
    /// True from showNotifier until hidNotifier, so Update starts the next banner only after the
    /// current one has fully left.
    /// </summary>
    private bool showingNotifier;

    private void Awake()
    {
        // Cleared here and rebuilt in Start, so the array is null between the two.
        achievements = null;
    }

    private void Start()
    {
        instance = this;

        // achieve and the showUnlocked methods add to this list, so they need Start to have run
        // first.
        notifiersToShow = new List<int>();
        showingNotifier = false;

        // The array length sets the total in "count/total Complete" and the number of pages.
        achievements = new AchievementInfo[24];
		achievements[0] = new AchievementInfo("First of many", "Win your first ranked board", "FIRSTOFMANY", "GPGS_ACHIEVEMENT_ID_00");
		achievements[1] = new AchievementInfo("Day one", "Win your first daily board", "DAYONE", "GPGS_ACHIEVEMENT_ID_01");
		achievements[2] = new AchievementInfo("Week one", "Win your first weekly board", "WEEKONE", "GPGS_ACHIEVEMENT_ID_02");
		achievements[3] = new AchievementInfo("Even footing", "Reach rank 50 in ranked mode", "EQUAL", "GPGS_ACHIEVEMENT_ID_03");
		achievements[4] = new AchievementInfo("Underdog", "Reach rank 75 in ranked mode", "STRONG", "GPGS_ACHIEVEMENT_ID_04");
		achievements[5] = new AchievementInfo("Champion", "Reach rank 100 in ranked mode (<#F7CF00E5>!</color>)", "STRONGEST", "GPGS_ACHIEVEMENT_ID_05");
		achievements[6] = new AchievementInfo("Day by day", "Win 7 dailies in a row", "WEEKSTRAIGHT", "GPGS_ACHIEVEMENT_ID_06");
		achievements[7] = new AchievementInfo("Lunatior", "Win 4 weeklies in a row", "MONTHSTRAIGHT", "GPGS_ACHIEVEMENT_ID_07");
		achievements[8] = new AchievementInfo("No time to waste", "Win a game in 15 moves or less", "NOTIME15", "GPGS_ACHIEVEMENT_ID_08");
		achievements[9] = new AchievementInfo("No time at all", "Win a game in 5 moves or less (<#F7CF00E5>!</color>)", "NOTIME5", "GPGS_ACHIEVEMENT_ID_09");
		achievements[10] = new AchievementInfo("Rebel", "Checkmate the AI with a pawn (<#F7CF00E5>!</color>)", "PAWN", "GPGS_ACHIEVEMENT_ID_10");
		achievements[11] = new AchievementInfo("Hero", "Checkmate the AI with a knight", "KNIGHT", "GPGS_ACHIEVEMENT_ID_11");
		achievements[12] = new AchievementInfo("Crusader", "Checkmate the AI with a bishop", "BISHOP", "GPGS_ACHIEVEMENT_ID_12");
		achievements[13] = new AchievementInfo("Traitor", "Checkmate the AI with a rook", "ROOK", "GPGS_ACHIEVEMENT_ID_13");
		achievements[14] = new AchievementInfo("Regnant", "Checkmate the AI with a queen", "QUEEN", "GPGS_ACHIEVEMENT_ID_14");
		achievements[15] = new AchievementInfo("Usurper", "Checkmate the AI with your king", "KING", "GPGS_ACHIEVEMENT_ID_15");
		achievements[16] = new AchievementInfo("Fool's mate", "Win in two moves (<#F7CF00E5>!</color>)", "FOOLSCHECK", "GPGS_ACHIEVEMENT_ID_16");
		achievements[17] = new AchievementInfo("Fool's mated", "Lose in two moves (<#F7CF00E5>!</color>)", "FOOLSCHECKED", "GPGS_ACHIEVEMENT_ID_17");
		achievements[18] = new AchievementInfo("Wait, that works here?", "Perform a castling move, not in freeplay", "CASTLED", "GPGS_ACHIEVEMENT_ID_18");
		achievements[19] = new AchievementInfo("Surprise!", "Capture a pawn en passant, not in freeplay (<#F7CF00E5>!</color>)", "ENPASSANTED", "GPGS_ACHIEVEMENT_ID_19");
		achievements[20] = new AchievementInfo("Movin' on up", "Promote a pawn, not in freeplay", "PAWNPROMOTED", "GPGS_ACHIEVEMENT_ID_20");
		achievements[21] = new AchievementInfo("Perfection", "Win a game without losing a single piece (<#F7CF00E5>!</color>)", "PERFECTION", "GPGS_ACHIEVEMENT_ID_21");
		achievements[22] = new AchievementInfo("Longest game ever recorded", "Play a game longer than 269 moves (<#F7CF00E5>!</color>)", "LONGESTEVER", "GPGS_ACHIEVEMENT_ID_22");
		achievements[23] = new AchievementInfo("Knowing is half the battle", "Read all the tutorials", "FULLYINFORMED", "GPGS_ACHIEVEMENT_ID_23");
        
        foreach (var achievement in achievements)
        {
            // lets register our ids with apples game center GameCenterManager
            GameCenterManager.RegisterAchievement(achievement.appleID);
        }

        // Each AchievementInfo read its achieved flag from prefs, so the count includes earlier
        // unlocks.
        updateNumComplete();
		
	}

    void Update()
    {
        // Passes the head of the queue without removing it; while showingNotifier is true this
        // check just waits frame after frame.
        if(!showingNotifier && notifiersToShow.Count > 0)
        {
            showNotifier(notifiersToShow[0]);
        }
    }

    public void showUnlockedDailyProStreaks()
    {
        notifiersToShow.Add(-1);
    }

    public void showUnlockedWeeklyProStreaks()
    {
        notifiersToShow.Add(-2);
    }

    /// <summary>
    /// whichAchievement is an appleID such as "PAWN". If its pref is already set, nothing happens,
    /// so repeated calls never queue a second banner. The streak banners are queued even when the
    /// id is not found in the array, as long as its pref was unset.
    /// </summary>
    public void achieve(string whichAchievement)
    {
        // The stored pref, not the in-memory achieved flag, decides whether this counts as a new
        // unlock.
        bool achieved = System.Convert.ToBoolean(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("achievement_" + whichAchievement, 0));
        if (!achieved)
        {
            int whichOne = -1;
            // Linear search by appleID; the first match wins.
            for (int i = 0; i < achievements.Length; i++)
            {
                if (achievements[i].appleID == whichAchievement)
                {
                    whichOne = i;
                    break;
                }
            }
            
            if (whichOne != -1)
            {
                achievements[whichOne].achieved = true;
                
				// Only queued here; the banner appears on a later frame through Update.
				notifiersToShow.Add(whichOne);
                
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("achievement_" + whichAchievement, 1);

				// Submission to GPGS happens only while signed into either service; unlocks made
				// while signed out rely on checkAchievementsSubmitted or SyncAchievementsToGPGS
				// later.
				if (manager.gamecenter.loggedIntoGameCenter || NoodleGPGSHandler.isLoggedIn())
				{
					NoodleGPGSHandler.Achieve(achievements[whichOne].androidID);
				}

				updateNumComplete();
            }
            else
            {
                Debug.Log("Error: couldn't find achievement: " + whichAchievement);
            }

			// Queued after the achievement's own banner, so for WEEKSTRAIGHT the player sees the
			// achievement first and then "Daily Pro Streaks unlocked".
			if (whichAchievement == "WEEKSTRAIGHT")
			{
				showUnlockedDailyProStreaks();
			}
			else if (whichAchievement == "MONTHSTRAIGHT")
			{
				showUnlockedWeeklyProStreaks();
			}
        }


    }

    /// <summary>
    /// Resubmits every unlocked achievement to GPGS from the in-memory flags, without checking
    /// sign-in.
    /// </summary>
    public void checkAchievementsSubmitted()
	{
		foreach (var ach in achievements)
		{
			if (ach.achieved)
			{
				NoodleGPGSHandler.Achieve(ach.androidID);
			}
		}
	}

	#region notifiers
    public void testNotifier()
    {
        notifiersToShow.Add(-1);
    }

    /// <summary>
    /// number follows the notifiersToShow encoding; any other negative value keeps the previous
    /// banner text. The banner slides from y 3 down to 1.9 in 0.35 s, then notifierShown holds it.
    /// </summary>
    public void showNotifier(int number)
    {
		FramerateManager.high();
        showingNotifier = true;
        AUDIO.AudioManager.PlayNotificatonSound();

        if (number >= 0)
        {
			// While signed into GPGS, achievement banners are dropped at once through hidNotifier,
			// which dequeues the head and drops the frame rate again. Streak banners (negative
			// numbers) still show. The sound has already played by this point.
			if (NoodleGPGSHandler.isLoggedIn())
			{
				hidNotifier();
				return;
			}
			
			notificationText.text = "<b><#4B8BCC>" + achievements[number].name + "</color></b> Achievement Complete!\n" + "<#aaaaaa>" + achievements[number].desc;
        }
		else if (number == -1)
		{
			notificationText.text = "Congratulations! <b><#4B8BCC>Daily Pro Streaks</color></b> unlocked!";
		}
		else if (number == -2)
		{
			notificationText.text = "Congratulations! <b><#4B8BCC>Weekly Pro Streaks</color></b> unlocked!";
		}

        // Cancelling and snapping to y 3 starts every banner from the same off-screen spot, even
        // if an earlier tween was mid-flight.
        LeanTween.cancel(notification);
        notification.transform.localPosition = notification.transform.localPosition.MoveYTo(3f);
        LeanTween.moveLocalY(notification, 1.9f, 0.35f).setEase(LeanTweenType.easeOutCubic).setOnComplete(notifierShown);
    }

    /// <summary>
    /// Holds the banner at 1.9 for 5 s, then slides it back to 3 over 0.35 s, so each banner is on
    /// screen for about 5.7 s in all.
    /// </summary>
    void notifierShown()
    {
        LeanTween.cancel(notification);
        notification.transform.localPosition = notification.transform.localPosition.MoveYTo(1.9f);
        LeanTween.moveLocalY(notification, 3f, 0.35f).setDelay(5f).setEase(LeanTweenType.easeInCubic).setOnComplete(hidNotifier);
    }

    void hideNotifier()
    {
        LeanTween.cancel(notification);
        LeanTween.moveLocalY(notification, 3f, 0.35f).setEase(LeanTweenType.easeInCubic).setOnComplete(hidNotifier);
    }

    /// <summary>
    /// Ends one banner: dequeues the head and clears showingNotifier so Update can start the next;
    /// the low frame rate pairs with the high call in showNotifier.
    /// </summary>
    void hidNotifier()
    {
        notifiersToShow.RemoveAt(0);
        showingNotifier = false;
		FramerateManager.low();
    }
	#endregion

	#region getters
    public void show()
    {
        // Pushing hide lets the back action close the panel; hide pops it again.
        NoodleBackHandler.backHandlerInstance.PushToBackStack(hide);

        manager.mainMenu.newsOverlay.hide();

		FramerateManager.high();

		// Signed in: the icon is shown and the button enabled at x -1.65. Otherwise the icon is
		// hidden, the button disabled and moved to x -1.97.
		if (manager.gamecenter.loggedIntoGameCenter || NoodleGPGSHandler.isLoggedIn())
		{
			GCIcon.SetActive(true);
			GCButton.enable();
			GCButton.gameObject.transform.localPosition = GCButton.gameObject.transform.localPosition.MoveXTo(-1.65f);
		}
		else
		{
			GCIcon.SetActive(false);
            GCButton.disable();
            GCButton.gameObject.transform.localPosition = GCButton.gameObject.transform.localPosition.MoveXTo(-1.97f);
        }

        // The page text is rebuilt on every open from the pref values, so recent unlocks appear;
        // curPage keeps the last page viewed.
        renderPage();

        everything.SetActive(true);

        // fall in content
        Vector3 pos = content.localPosition;
        pos.y = 18f;
        content.localPosition = pos;

        // Cancelling stops an unfinished hide tween from later running setInactive and switching
        // the panel off. Content falls from y 18 to -6.18 over 0.6 s along contentFallIn.
        LeanTween.cancel(content.gameObject);
        LeanTween.moveLocalY(content.gameObject, -6.18f, 0.6f).setEase(contentFallIn);

        // fade in content bg
        fadeBG.gameObject.SetActive(true);
        fadeBG.color = new Color(0, 0, 0, 0);

        // Stops a running hide fade, whose completion would deactivate the background and lower
        // the frame rate; the new fade goes from clear to 80% black over 0.5 s.
        LeanTween.cancel(fadeBG.gameObject);
        LeanTween.value(fadeBG.gameObject, fadeBG.color, new Color(0, 0, 0, 0.8f), 0.5f).setEase(LeanTweenType.easeOutCubic).setOnUpdate((Color val) =>
        {
            fadeBG.color = val;
        });
    }

    /// <summary>
    /// Content leaves over 0.7 s and the background over 0.8 s; the frame rate drop and the news
    /// overlay return only when the longer background fade ends.
    /// </summary>
    public void hide()
    {
        NoodleBackHandler.backHandlerInstance.PopStack();
        
        LeanTween.cancel(content.gameObject);
        LeanTween.moveLocalY(content.gameObject, 3.6f, 0.7f).setEase(contentPullOut).setOnComplete(setInactive);

        // fade out content bg
        LeanTween.cancel(fadeBG.gameObject);
        LeanTween.value(fadeBG.gameObject, fadeBG.color, new Color(0, 0, 0, 0), 0.8f).setEase(LeanTweenType.easeOutCubic).setOnUpdate((Color val) =>
        {
            fadeBG.color = val;
        }).setOnComplete(() =>
        {
            fadeBG.gameObject.SetActive(false);
			FramerateManager.low();
            manager.mainMenu.newsOverlay.show();
        });
    }

    void setInactive()
    {
        everything.SetActive(false);
    }

    /// <summary>
    /// Rebuilds both text columns for curPage. With pageSize 8, page 1 covers indices 8 to 15,
    /// labelled 9 to 16, and only label 9 gets the padding space. Unlocked rows are read from
    /// ObscuredPrefs and drawn with translucent colour tags and a check mark.
    /// </summary>
    void renderPage()
    {
        achievementText.text = string.Empty;
        descriptionText.text = string.Empty;		
        
        // Mathf.Min clips the last page at the end of the array when its length is not a multiple
        // of pageSize.
        for (int i = curPage * pageSize; i < Mathf.Min((curPage * pageSize) + pageSize, achievements.Length); i++)
        {
            string numberPadding = string.Empty;
            if((i+1) < 10)
            {
                numberPadding = " ";
            }
            
            if (System.Convert.ToBoolean(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("achievement_" + achievements[i].appleID, 0)))
            {
                achievementText.text += "<size=95%><#aaaaaa66><sup>" + (i+1) + "</sup></color> " + numberPadding + "<#F7CF0066>" + achievements[i].name + " √</color></size>\n";
                descriptionText.text += "<size=65%><#FFFFFF66>" + achievements[i].desc + "</color></size>\n";
            }
            else
            {
                achievementText.text += "<size=95%><#aaaaaa><sup>" + (i+1) + "</sup></color> " + numberPadding + achievements[i].name + "</size>\n";
                descriptionText.text += "<size=65%>" + achievements[i].desc + "</size>\n";
            }
        }

        if (curPage == 0)
        {
            btn_prev.gameObject.SetActive(false);
        }
        else
        {
            btn_prev.gameObject.SetActive(true);
        }

        // Next is hidden once this page reaches the end: for page 2, 2*8+8 = 24 >= 24.
        if ((curPage * pageSize) + pageSize >= achievements.Length)
        {
            btn_next.gameObject.SetActive(false);
        }
        else
        {
            btn_next.gameObject.SetActive(true);
        }
    }

    void nextPage()
    {
        // Same bound as the next-button check in renderPage, so this does nothing on the last
        // page.
        if (curPage * pageSize + pageSize < achievements.Length)
        {
            curPage++;
            this.renderPage();
        }
    }

    void prevPage()
    {
        if (curPage > 0)
        {
            curPage--;
            this.renderPage();
        }
    }
	#endregion

    /// <summary>
    /// Counts the in-memory achieved flags, which come from prefs at load plus any unlocks made
    /// through achieve.
    /// </summary>
    public int getNumComplete()
    {
        int count = 0;
        foreach (var ach in achievements)
        {
            if (ach.achieved)
                count++;
        }

        return count;
    }

    public void updateNumComplete()
    {
        int count = getNumComplete();
        
        // Full completion gets a colour tag. The count goes to the "AchievementsAchieved"
        // leaderboard on every call, including the one at Start.
        if (count == achievements.Length)
        {
            pctComplete.text = "<#FCCD32>" + count + "/" + achievements.Length + " Complete";
        }
        else
        {
            pctComplete.text = count + "/" + achievements.Length + " Complete";
        }

		NoodleLeaderBoard.ReportScore(count, "AchievementsAchieved");
    }

	#region gamecenter/gpgs
	void showGCAchievements()
    {
        GameCenterManager.ShowAchievements();
    }

    /// <summary>
    /// Static, so it reaches the array through instance. Unlike checkAchievementsSubmitted, it
    /// reads the stored pref values rather than the achieved flags.
    /// </summary>
    public static void SyncAchievementsToGPGS()
    {
        foreach (var ach in AchievementHandler.instance.achievements)
        {
            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("achievement_" + ach.appleID) == 1)
            {
                NoodleGPGSHandler.Achieve(ach.androidID);
            }
        }
    }
	#endregion
}
