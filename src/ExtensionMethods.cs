/*
 * Small helpers: linear remapping of floats, Vector3 copies with one component replaced or offset,
 * and a plain-text lookup of a string value in JSON text.
 */
using System;
using UnityEngine;

public static class ExtensionMethods
{
    public static float Remap (this float value, float from1, float to1, float from2, float to2)
    {
        // Straight linear interpolation with no clamping, so inputs outside the first range
        // extrapolate; 5 in 0 to 10 mapped to 100 to 200 gives 150.
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

    public static float RemapClamped(this float value, float from1, float to1, float from2, float to2)
    {
        // Clamps the input into the first range before mapping, so 15 in 0 to 10 maps to the end
        // of the second range.
        if (value < from1) value = from1;
        if (value > to1) value = to1;
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

    /// <summary>
    /// Vector3 is a struct, so v is a copy; the caller must use the returned value.
    /// </summary>
    public static Vector3 MoveXTo(this Vector3 v, float to) { v.x = to; return v; }
    public static Vector3 MoveYTo(this Vector3 v, float to) { v.y = to; return v; }
    public static Vector3 MoveZTo(this Vector3 v, float to) { v.z = to; return v; }

    public static Vector3 AddXTo(this Vector3 v, float to) { v.x += to; return v; }
    public static Vector3 AddYTo(this Vector3 v, float to) { v.y += to; return v; }
    public static Vector3 AddZTo(this Vector3 v, float to) { v.z += to; return v; }

    /// <summary>
    /// Returns the string inside v in a json dictionary
    /// </summary>
    public static string getJsonVar (this string text, string v)
    {
        if (text == "{}") {return string.Empty;}
        // Matches only the exact text "key":" with no spaces, so only string values are found, and
        // a value ends at the next quote; for {"a":"xy"} with key a this returns "xy".
        v = "\"" + v + "\":\"";
        int index = text.IndexOf(v);
        Debug.Log("!!!"+index);
        // A missing key has no value either.
        if (index == -1) {return string.Empty;}
        index = index + v.Length;
        int endOfString = text.Substring(index).IndexOf("\"");
        return text.Substring(index, endOfString);
    }
}
