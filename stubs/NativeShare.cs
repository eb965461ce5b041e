// Stands in for the native share sheet plugin: prints the shared file and text.
using UnityEngine;

public class NativeShare
{
    string file = "", text = "";

    public NativeShare AddFile(string path) { file = path; return this; }
    public NativeShare SetText(string value) { text = value; return this; }
    public void Share() { EngineLoop.Say("share", file + " " + text); }
}
