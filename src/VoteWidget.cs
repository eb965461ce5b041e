/*
 * Shows the move options with the most votes on a TextMeshPro object, most votes first, up to
 * numOptionsToShow lines.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class VoteWidget : MonoBehaviour
{
    public int numOptionsToShow = 5;

    public TextMeshPro topVotes;

    public void clear()
    {
        topVotes.text = string.Empty;
    }

    /// <summary>
    /// Rebuilds the whole text on every call, so it clears first and then appends. For example,
    /// {e2-e4: 3, d2-d4: 1} gives "e2-e4 (3 votes)" and then "d2-d4 (1 vote)".
    /// </summary>
    public void updateText(Dictionary<string, int> votes)
    {

        var moves = new List<KeyValuePair<string, int>>();
        foreach(KeyValuePair<string, int> pair in votes)
        {
            moves.Add(new KeyValuePair<string, int>(pair.Key, pair.Value));
        }

        moves.Sort((pair1, pair2) => pair2.Value.CompareTo(pair1.Value));

        clear();

        for (int i = 0; i < numOptionsToShow && i < moves.Count; i++)
        {
            if (i != 0)
            {
                topVotes.text += "\n";
            }

            if (moves[i].Value > 1)
            {
                topVotes.text += moves[i].Key + " (" + moves[i].Value + " votes)";
            }
            else
            {
                topVotes.text += moves[i].Key + " (" + moves[i].Value + " vote)";
            }
        }
    }
    
}
