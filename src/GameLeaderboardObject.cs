/*
 * Leaderboard panel that pauses the engine while it is open and fills its texts through
 * game.gamecenter. show pushes hide onto the back stack, clears the texts, switches to the global
 * view and loads the first page from the server. Page and day changes all go through
 * displayCurrentLeaderboard, which picks a seed from the mode and seedBack, chooses a server or
 * local fetch, then refreshes the page buttons and the rank column. Passing -1 as the page means
 * "first page, fetched fresh".
 */
using UnityEngine;

public class GameLeaderboardObject : MonoBehaviour
{
    public GameObject       stuff;
    public TMPro.TextMeshPro    names;
    public TMPro.TextMeshPro    scores;
    public TMPro.TextMeshPro    title;
    public TMPro.TextMeshPro    ranks;
    public TWButton         friendsBtn;
    public TWButton         globalBtn;
    public GameObject       friendsConnector;
    public GameObject       globalConnector;
    public GameObject       prevPageButton;
    public GameObject       nextPageButton;
    public cgChessBoardScript game;
    public MainMenuObject   menu;
    public ServerContactIdle idler;

    /// <summary>
    /// How many days or weeks back the shown board is; prevDay caps it at 7 and nextDay floors it
    /// at 0.
    /// </summary>
    public int seedBack = 0;

    /// <summary>
    /// Zero-based page index, with ten rows per page.
    /// </summary>
    public int curPage = 0;

    public bool friendsOnly;


    public void quit()
    {
        // Cancels the engine before hide unpauses it, then returns to the main menu.
        game._engine.cancel();
        hide();
        menu.show();
    }

    public void hide ()
    {
        // Pops the entry pushed in show, so the back button no longer points here.
        NoodleBackHandler.backHandlerInstance.PopStack();
        idler.hide();
        stuff.SetActive(false);
        game._engine.paused = false;
    }

    public void show ()
    {
        NoodleBackHandler.backHandlerInstance.PushToBackStack(hide);
        stuff.SetActive(true);

        game._engine.paused = true;

        this.names.text = string.Empty;
        this.scores.text= string.Empty;
        seedBack        = 0;

        // Nothing in this file turns the friends button or its connector back on.
        friendsBtn.gameObject.SetActive(false);
        friendsConnector.SetActive(false);
        setFriends(false); 
        displayCurrentLeaderboard(-1);
        setupPage();
    }

    public void nextPage ()
    {
        displayCurrentLeaderboard(curPage + 1);
        setupPage();
    }

    public void prevPage ()
    {
        displayCurrentLeaderboard(curPage - 1);
        setupPage();
    }

    public void setupPage()
    {
        this.ranks.text    = string.Empty;
        for (int i = 0; i < 10; i++)
        {
            // Page 2 gives ranks 21 to 30.
            int rank        = i + 1 + curPage * 10;
            // Leading zeros are drawn in a nearly transparent colour so the numbers line up; rank
            // 7 becomes a faint "00" followed by "7".
            this.ranks.text += "<#00000022>";
            if (rank < 100) { ranks.text += "0"; }
            if (rank < 10) { ranks.text += "0"; }
            this.ranks.text += "</color>";
            this.ranks.text += rank;
            this.ranks.text += "\n";
        }
    }

    public void prevDay ()
    {
        if (seedBack < 7)
        {
            seedBack += 1;
            displayCurrentLeaderboard(-1);
        }
    }

    public void nextDay ()
    {
        // At 0 this clamps and skips the reload; from 1 it reloads today's board.
        seedBack -= 1;
        if (seedBack < 0) { seedBack = 0; }
        else { displayCurrentLeaderboard(-1); }
    }

    public void displayCurrentLeaderboard (int page)
    {
        bool loadFromBackServer = false;
        // The -1 sentinel resets to page 0 and marks the fetch as a server refresh.
        if (page == -1) { page = 0; loadFromBackServer = true; }
        curPage             = page;
        this.names.text     = string.Empty;
        this.scores.text    = string.Empty;

        string seed = string.Empty;
        // Strips any earlier offline suffix before it may be added again, so it never piles up.
        title.text = title.text.Replace(" // offline", "");

        // Modes other than daily and weekly leave the seed empty and the title unchanged.
        if      (game.modeName.text == "daily")     { seed = MyRandom.getDailySeed(seedBack).ToString(); title.text = MyRandom.getDayTitle(seedBack); }
        else if (game.modeName.text == "weekly")    { seed = MyRandom.getWeeklySeed(seedBack).ToString(); title.text = MyRandom.getWeekTitle(seedBack); }
        if (LocalHighscoreListManager.loggedIntoService)
        {
            if (friendsOnly)
            {
                // The friends view hits the server only on a fresh load; paging reads local data.
                // When offline, every fetch is local.
                if (loadFromBackServer) { game.gamecenter.getAndSyncLeaderboard(game.modeName.text, seed, "A7DBDB", 10); }
                else { game.gamecenter.getLocalPage(game.modeName.text, seed, "A7DBDB", page, 10); }
             }
            else
            {
                game.gamecenter.getAndDisplayLeaderboard(game.modeName.text, seed, "A7DBDB", page, 10);
            }
        }
        else
        {
            title.text += " // offline";
            game.gamecenter.getLocalPage(game.modeName.text, seed, "A7DBDB", page, 10);
        }
        updatePageButtonsActive();
        setupPage();
    }

    public void updatePageButtonsActive()
    {
        prevPageButton.SetActive(curPage > 0);
        nextPageButton.SetActive(game.gamecenter.morePages);
    }

    public void showFriends()
    {
        setFriends(true);
        displayCurrentLeaderboard(-1);
    }
    
    public void showGlobal()
    {
        setFriends(false);
        displayCurrentLeaderboard(-1);
    }

    /// <summary>
    /// Disables the button for the view already shown, so only the other one can be pressed.
    /// </summary>
    public void setFriends (bool friends)
    {
        friendsOnly                 = friends;
        globalConnector.SetActive(friends);

        friendsBtn.enabled          = !friends;
        globalBtn.enabled           = friends;
    }
}
