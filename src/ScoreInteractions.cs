/*
 * Plain data types for leaderboard traffic: a score-validation record with public fields, an
 * exception type, a result that bundles a success flag, a message and a list of records, and a
 * per-user record with id, name, score and provider. None of them holds logic beyond defaults and
 * accessors.
 */
using System;
using System.Collections;

public class ScoreValidationObject
{
    public string leaderboard_id;
    public string leaderboard_family;
    public string user_id;
    public int score;
}

/// <summary>
/// The three constructors follow the standard Exception pattern, passing the message and inner
/// exception to the base class.
/// </summary>
public class LeaderboardsManagerException : Exception
{
    public LeaderboardsManagerException() : base() {}
    public LeaderboardsManagerException(string message) : base(message) {}
    public LeaderboardsManagerException(string message, Exception inner) : base(message, inner) {}
}

public class LeaderboardResults {
    private bool _success = false;

    private string _message = String.Empty;
    
    /// <summary>
    /// Elements of the untyped ArrayList are object and must be cast when read.
    /// </summary>
    private ArrayList _records = new ArrayList();

    public LeaderboardResults() {
    }

    public LeaderboardResults(bool success, string message = "", ArrayList records = null) {
        _success = success;
        _message = message;
        // A null argument becomes an empty list, so this constructor never leaves Records null;
        // the setter can still assign null.
        _records = (records == null) ? new ArrayList() : records;
    }

    public bool Success {
        get { return _success; }
        set { _success = value; }
    }

    public string Message {
        get { return _message; }
        set { _message = value; }
    }

    public ArrayList Records {
        // Returns the list itself, so changes made through it change this result.
        get { return _records; }
        set { _records = value; }
    }
}

public class LeaderboardRecord
{
    private string _user_id = String.Empty;

    private string _user_name = String.Empty;

    /// <summary>
    /// Defaults of empty strings and zero mean the parameterless constructor leaves no null fields.
    /// </summary>
    private int _score = 0;
    
    private string _provider = String.Empty;
    
    public LeaderboardRecord () {
    }
    
    public LeaderboardRecord (string user_id, string user_name, int score, string provider) {
        _user_id = user_id;
        _user_name = user_name;
        _score = score;
        _provider = provider;
    }

    public string UserId {
        get { return _user_id; }
        set { _user_id = value; }
    }
    
    public string UserName {
        get { return _user_name; }
        set { _user_name = value; }
    }
    
    public int Score {
        get { return _score; }
        set { _score = value; }
    }
    
    public string Provider {
        get { return _provider; }
        set { _provider = value; }
    }
}
