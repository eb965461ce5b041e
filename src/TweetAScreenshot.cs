/*
 * Captures the screen to a PNG and opens the native share sheet with the caller's text.
 * takeScreenshot only arms a flag. On the next cull of the camera this script sits on, OnPreCull
 * hides the listed renderers and objects and sets readyToCapture. OnPostRender then reads the
 * rendered frame, writes it to the temporary cache, shares it and restores what was hidden.
 */
using System.IO;
using UnityEngine;
using GameAnalyticsSDK;
using Prime31;

public class TweetAScreenshot : MonoBehaviour
{
    public Renderer[] hideOnScreenshot;
    public GameObject[] hideOnScreenshotGO;
    public bool _capture = false;
    bool readyToCapture = false;
    public string shareText;
    public void takeScreenshot(string txt)
    {
        shareText = txt;
        _capture = true;
        // Clearing readyToCapture makes OnPostRender wait until OnPreCull has hidden the objects
        // for this frame.
        readyToCapture = false;
    }
    void OnPreCull()
    {
        if (_capture)
        {
            foreach (Renderer ourRenderer in hideOnScreenshot)
            {
                ourRenderer.enabled = false;
            }
            foreach (GameObject ourObject in hideOnScreenshotGO)
            {
                ourObject.SetActive(false);
            }
            readyToCapture = true;
        }
    }

    void OnPostRender()
    {
        if (_capture && readyToCapture)
        {
            Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            tex.Apply();

            // The file name is fixed, so each capture overwrites the previous one.
            string filepath = Path.Combine(Application.temporaryCachePath, "shared img.png");
            File.WriteAllBytes(filepath, tex.EncodeToPNG());
            Destroy(tex);

            new NativeShare().AddFile(filepath).SetText(shareText + " - http://www.game-site.example").Share();

            _capture = false;
            foreach (Renderer ourRenderer in hideOnScreenshot)
            {
                ourRenderer.enabled = true;
            }
            foreach (GameObject ourObject in hideOnScreenshotGO)
            {
                ourObject.SetActive(true);
            }
        }
    }
    private string getEndingForNumber(int number)
    {
        if (number == 11 || number == 12 || number == 13)
        {
            return "th";
        }
        int lastDigit;
        if (number < 10)
        {
            lastDigit = number;
        }
        else
        {
            // Integer division drops the ones digit. Example: 23/10 = 2, so lastDigit = 23 - 20 =
            // 3, which gives "rd".
            lastDigit = number - (Mathf.FloorToInt((number / 10)) * 10);
        }
        if (lastDigit == 1)
        {
            return "st";
        }
        if (lastDigit == 2)
        {
            return "nd";
        }
        if (lastDigit == 3)
        {
            return "rd";
        }
        return "th";
    }
}
