// Stands in for the studio's news SDK: the news session, its creatives, the menu's news overlay, more games and the support id.
using System;
using UnityEngine;

public static class NoodleNewsClient
{
    const string supportKey = "NewsSupportIdentifier";
    static bool session, creativeOpen, overlayShown;

    static NoodleNewsClient() { EngineLoop.onReset += () => session = creativeOpen = overlayShown = false; }

    public static void StartSession(string store, bool optOut)
    {
        session = true;
        EngineLoop.Say("news", "session started (" + store + (optOut ? ", tracking refused)" : ")"));
    }

    // a creative over the game, closing by itself after 3 s; the NewsOverlay object is told when it opens and closes
    public static void ShowCreative()
    {
        if (!session || creativeOpen) return;
        creativeOpen = true;
        EngineLoop.Say("news", "creative shown");
        GameObject overlay = GameObject.Find("NewsOverlay");
        overlay.SendMessage("NewsOpened");
        EngineLoop.Later(() =>
        {
            creativeOpen = false;
            EngineLoop.Say("news", "creative closed");
            overlay.SendMessage("NewsClosed");
        }, 3f);
    }

    public static void ShowNewsOverlay()
    {
        if (overlayShown) return;
        overlayShown = true;
        EngineLoop.Say("news", "overlay shown");
    }

    public static void HideNewsOverlay()
    {
        if (!overlayShown) return;
        overlayShown = false;
        EngineLoop.Say("news", "overlay hidden");
    }

    // opens or closes the scene's more-games drawer (the page's close message comes back here too)
    public static void ShowMoreGames()
    {
        EngineLoop.Say("news", "more games");
        foreach (GameObject o in EngineLoop.objects.ToArray())
        {
            NoodleMoreGamesView view = o.GetComponent<NoodleMoreGamesView>();
            if (view != null && o.activeInHierarchy) view.toggle();
        }
    }

    public static string GetSupportIdentifier()
    {
        if (!PlayerPrefs.HasKey(supportKey))
        {
            PlayerPrefs.SetString(supportKey, Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant());
            PlayerPrefs.Save();
        }
        return PlayerPrefs.GetString(supportKey);
    }
}
