// Stands in for the vibration plugin: prints each vibration.
using UnityEngine;

public static class Vibration
{
    public static void Vibrate(long milliseconds) { EngineLoop.Say("vibrate", milliseconds + " ms"); }

    public static void Vibrate(long[] pattern, int repeat)
    {
        EngineLoop.Say("vibrate", "pattern " + string.Join(" ", pattern) + (repeat < 0 ? "" : " repeating from " + repeat));
    }
}
