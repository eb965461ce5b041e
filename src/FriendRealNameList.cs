/*
 * Maps user names to display names. addDisplayName inserts a name or overwrites an existing one.
 * getDisplayName falls back to the user name itself and shortens long results. getFriendsList
 * returns the stored user names.
 */
using System.Collections.Generic;
using System;

[System.Serializable]
public class FriendRealNameList
{
    public Dictionary <string, string> names;

    public FriendRealNameList()
    {
        names = new Dictionary<string, string>();
    }

    public void addDisplayName (string userName, string displayName)
    {
        if (names.ContainsKey(userName))
        {
            UnityEngine.Debug.Log("updated existing name");
            names[userName] = displayName;
        }
        else
        {
            UnityEngine.Debug.Log("added new name: "+userName+" / "+displayName);
            names.Add(userName, displayName);
        }
    }

    public string getDisplayName (string userName)
    {
        string toReturn = userName;
        if (names.ContainsKey(userName))
        {
            toReturn = names[userName];
        }
        // Names over 15 characters keep their first 15 and gain "...", so a 20-character name
        // becomes 18 characters.
        if (toReturn.Length > 15) { toReturn = toReturn.Substring(0, 15) + "..."; }
        return toReturn;
    }

    public string[] getFriendsList ()
    {
        // The order follows the dictionary's enumeration order, not the order in which names were
        // added.
        string[] toReturn = new string[names.Count];
        int i = 0;
        foreach(KeyValuePair<string, string> item in names)
        {
            toReturn[i] = item.Key;
            i++;
        }
        return toReturn;
    }
}
