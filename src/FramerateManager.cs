/*
 * Counts requests for a smooth frame rate. Each high() raises a shared count and sets 60 fps;
 * low() drops back to 10 fps only when the count returns to zero.
 */
using UnityEngine;

public class FramerateManager : MonoBehaviour
{
    private static int lowRate  = 10;
    private static int highRate = 60;
    private static int highCount = 0;
    // Use this for initialization
    void Awake ()
    {
        Application.targetFrameRate = lowRate;
        highCount = 0;
    }

    public static void high ()
    {
        highCount++;
        Application.targetFrameRate = highRate;
    }
    public static void low ()
    {
        highCount--;
        // Clamping keeps extra low() calls from leaving later high() calls unmatched.
        if (highCount < 0) { highCount = 0; }
        if (highCount == 0) { Application.targetFrameRate = lowRate; }
    }
}
