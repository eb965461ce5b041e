// Stands in for the web view plugin: a page loaded from a file, shown or hidden, whose script calls back into the game.
using System;
using System.IO;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    Action<string> onJS, onError, onLoaded;
    string page;
    bool visible;

    public void Init(Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> ld, bool enableWKWebView)
    {
        onJS = cb; onError = err; onLoaded = ld;
    }

    public void LoadURL(string url)
    {
        try { page = File.ReadAllText(new Uri(url).LocalPath); }
        catch (Exception e) { onError(e.Message); return; }
        onLoaded(url);
    }

    // nothing is drawn, so the margins change nothing
    public void SetMargins(int left, int top, int right, int bottom) { }

    public void SetVisibility(bool show)
    {
        if (show == visible) return;
        visible = show;
        EngineLoop.Say("web", show ? "page shown" : "page hidden");
    }

    // the page's script sends a message (host command `web MESSAGE`); only a shown page can be used
    public void CallFromJS(string message)
    {
        if (visible && page != null) onJS(message);
        else EngineLoop.Say("web", "no page shown");
    }
}
