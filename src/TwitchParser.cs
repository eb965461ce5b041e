/*
 * Turns chat messages into team chess moves: players join a team, vote during their side's turn
 * for moves written like "e2-e4", and after turnTime seconds the move with the most votes is
 * played. input validates each vote, counts it in votes and shows the tally on voteWidget. Update
 * runs the turn timer and, once time is up and at least one vote exists, calls manager.moveViaText
 * and starts the next turn. Player records live in ParserData, which is loaded from PlayerPrefs in
 * Start and saved when the app pauses. playingTurn is false after Start, so voting only begins
 * once beginNewTurn is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class TwitchParser : MonoBehaviour {

    ParserData data;

    public cgChessBoardScript manager;

    public LineLimitTextBox textbox;

    public VoteWidget voteWidget;

    /// <summary>
    /// Maps move text to its vote count for the current turn only; beginNewTurn clears it.
    /// </summary>
    Dictionary<string, int> votes;

    public float turnTime = 60;

    bool playingTurn;
    float timer;

    void Start()
    {
        // Falls back to empty data when nothing has been saved under "twitch_data".
        data = PlayerPrefsSerializer.Load<ParserData>("twitch_data") as ParserData;

        if (data == null)
        {
            data = new ParserData();
        }

        resetPlayerTurnVotes();
        resetPlayerGameVotes();

        votes = new Dictionary<string, int>();
        timer = 0f;
        playingTurn = false;
    }
    // Update is called once per frame
    void Update () {
        if (playingTurn)
        {
            timer += Time.deltaTime;
            // With no votes the timer keeps running past turnTime, and the move is played on the
            // first frame after a vote arrives.
            if (timer > turnTime)
            {
                // play move
                var moves = new List<KeyValuePair<string, int>>();
                foreach (KeyValuePair<string, int> pair in votes)
                {
                    moves.Add(new KeyValuePair<string, int>(pair.Key, pair.Value));
                }

                if (moves.Count > 0)
                {
                    // Sorts by count, highest first. List.Sort is not stable, so which of several
                    // tied moves wins is not defined.
                    moves.Sort((pair1, pair2) => pair2.Value.CompareTo(pair1.Value));

                    // do move with string: moves[0].Key
                    manager.moveViaText(moves[0].Key);

                    playingTurn = false;
                    beginNewTurn();
                }
            }
        }
    }

    /// <summary>
    /// Clears the votes and every player's votedThisTurn flag, so each player gets one vote per
    /// turn. votedThisGame is reset only in Start.
    /// </summary>
    public void beginNewTurn()
    {
        timer = 0f;
        votes.Clear();
        resetPlayerTurnVotes();
        voteWidget.clear();
        playingTurn = true;
    }

    void OnApplicationPause(bool paused)
    {
        // Data is saved only on pause, so joins made since the last pause are lost if the app ends
        // without pausing.
        if (paused)
        {
            // Save
            PlayerPrefsSerializer.Save("twitch_data", data);
        }
    }

    /// <summary>
    /// Every five-character message is treated as a move vote, so a five-character "join" or
    /// "points" message never reaches the branches below. A vote counts only when it comes from a
    /// joined player who has not voted this turn and whose team matches manager.teamToMove(). Any
    /// other message is ignored without output.
    /// </summary>
    public void input(string username, string text)
    {
        // Move request
        if (text.Length == 5)
        {
            // ensure validity
            if (data.players.ContainsKey(username) && !data.players[username].votedThisTurn && data.players[username].whiteTeam == manager.teamToMove())
            {
                // if move exists, increment it
                if (votes.ContainsKey(text))
                {
                    data.players[username].votedThisGame = true;
                    data.players[username].votedThisTurn = true;
                    votes[text]++;
                }
                else // otherwise add move option, if it is a valid move.
                {
                    // Checks the format: files a to h at positions 0 and 3, ranks 1 to 8 at
                    // positions 1 and 4, and a dash at position 2. "e2-e4" passes, while "e9-e4"
                    // fails. Only new options are checked, because an existing key already passed.
                    if (text[0] < 'a' || text[0] > 'h') { return; }
                    if (text[3] < 'a' || text[3] > 'h') { return; }

                    if (text[1] < '1' || text[1] > '8') { return; }
                    if (text[4] < '1' || text[4] > '8') { return; }

                    if (text[2] != '-') { return; }

                    // parse to cgSimpleMove, ensure it is valid
                    byte originCellNum = cgGlobal.IndexFromCellName(text.Substring(0, 2));
                    byte destCellNum = cgGlobal.IndexFromCellName(text.Substring(3, 2));

                    // Before the move becomes a vote option it is built with flag 0 and checked
                    // with manager.isMoveLegal, so illegal moves never enter the tally.
                    cgSimpleMove move = new cgSimpleMove(originCellNum, destCellNum, 0);
                    if (move != null)
                    {
                        // validate cgMove
                        if (!manager.isMoveLegal(move)) { return; }

                        // add vote option and set vote information
                        votes.Add(text, 1);
                        data.players[username].votedThisGame = true;
                        data.players[username].votedThisTurn = true;
                    }
                    else
                    {
                        return;
                    }
                }

                // votes[text] is the count after this vote, so the first vote for a move prints
                // (1).
                output(getPlayerNameText(username) + " voted for " + text + "(" + votes[text] + ")</color>");

                voteWidget.updateText(votes);
            }
        }
        // Misc Information requests.
        else if (text.Contains("join"))
        {
            if (!data.players.ContainsKey(username))
            {
                // "white" is checked first, so a message naming both teams joins white. A join
                // message naming neither team does nothing, and a player who has already joined
                // cannot switch teams.
                if (text.Contains("white"))
                {
                    data.players.Add(username, new TwitchPlayer(true));
                    output(getPlayerNameText(username) + " joined the white team!</color>");
                } else if (text.Contains("black"))
                {
                    data.players.Add(username, new TwitchPlayer(false));
                    output(getPlayerNameText(username) + " joined the black team!</color>");
                }
            }
        }
        else if (text.Contains("points"))
        {
            if (data.players.ContainsKey(username))
            {
                output(getPlayerNameText(username) + " has " + data.players[username].score + " points.</color>");
            }
        }
    }

    void output(string text)
    {
        textbox.addLine(text);
    }

    /// <summary>
    /// Adds a rich-text color tag in front of the name, gray for white and black for black, and
    /// callers append the closing &lt;/color&gt;. It throws for a name not in data.players, so
    /// callers check membership first.
    /// </summary>
    string getPlayerNameText(string name)
    {
        if (data.players[name].whiteTeam)
        {
            name = "<#999999>" + name;
        } else
        {
            name = "<#000000>" + name;
        }

        return name;
    }

    void resetPlayerTurnVotes()
    {
        foreach(KeyValuePair<string, TwitchPlayer> pair in data.players)
        {
            pair.Value.votedThisTurn = false;
        }
    }

    void resetPlayerGameVotes()
    {
        foreach (KeyValuePair<string, TwitchPlayer> pair in data.players)
        {
            pair.Value.votedThisGame = false;
        }
    }
}
