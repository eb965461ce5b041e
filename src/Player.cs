using System;using System.Collections.Generic;using System.Threading;using UnityEngine;

/// <summary>
/// In-memory representation of a twitch user the Tmi client is connected to
/// </summary>
[System.Serializable]
public class TwitchPlayer {
	/// <summary>
	/// Team the user voted for
	/// </summary>
	public bool whiteTeam;
	/// <summary>
	/// bool to limit a user to 1 vote (per game)
	/// </summary>
	public bool votedThisGame;
	/// <summary>
	/// bool to limit a user to 1 vote (per turn)
	/// </summary>
	public bool votedThisTurn;
	public int score;

	/// <summary>
	/// votedThisTurn and score keep their default false and 0.
	/// </summary>
	public TwitchPlayer(bool white) {
		whiteTeam = white;
		votedThisGame = false;
	}
}
[System.Serializable]
public class ParserData {

	public Dictionary<string, TwitchPlayer> players;
	public int rank;
	public ParserData () {
		// rank starts at 50 for every new instance.
		rank = 50;
		players = new Dictionary<string, TwitchPlayer> ();
	}
}
