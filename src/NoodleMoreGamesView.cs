    /*
     * Shows a bundled web page in a slide-down drawer. Start creates a hidden web view and copies
     * the page and its assets from streaming assets into persistent storage, one file at a time.
     * It then loads the copied index.html from disk. toggle slides the drawer in or out with a
     * backdrop fade and registers itself on the back-button stack. Update keeps the web view's
     * bottom edge locked to the drawer's on-screen position. Messages from the page's JavaScript
     * either open an external URL or call NoodleNewsClient.ShowMoreGames.
     */
    using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class NoodleMoreGamesView : MonoBehaviour {
    public Camera cam;
    public SpriteRenderer fadeBG;
    private WebViewObject webViewObject;

    private int margin;

    IEnumerator Start () {
        margin = Screen.height;
        webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        webViewObject.Init((msg) => {
            Debug.Log(string.Format("Robin CallFromJS[{0}]", msg));
            // The first character of each JavaScript message picks the action. '0' opens the rest
            // of the message with Application.OpenURL, and '1' calls
            // NoodleNewsClient.ShowMoreGames. Other leading characters do nothing.
            switch(msg.ToCharArray()[0]){
                case '0':
                    Application.OpenURL(msg.Substring(1));
                    break;
                case '1':
                    //close the more games
                    Debug.Log("[NoodleMoreGamesView] Start () -- Before showmoregames() execute ");
                    Debug.Log("[NoodleMoreGamesView] Start () -- before showmoregame, the number of stacks exist is " + NoodleBackHandler.backHandlerInstance.GetCurrentCount());
                    NoodleNewsClient.ShowMoreGames();      
                    Debug.Log("[NoodleMoreGamesView] Start () -- After showmoregame, the number of stacks exist is " + NoodleBackHandler.backHandlerInstance.GetCurrentCount());

                    Debug.Log("[NoodleMoreGamesView] Start () -- After showmoregames() execute ");                    
                    break;
            }
        },
        false,
        "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53",
        (msg) => {
            Debug.Log(string.Format("Robin CallOnError[{0}]", msg));
        },
        (msg) => {
            Debug.Log(string.Format("Robin CallOnLoaded[{0}]", msg));
        },
        true);
        // A bottom margin equal to the full screen height leaves the view no visible area until
        // toggle and Update move the margin to the drawer's position.
        webViewObject.SetMargins(0, 0, 0, Screen.height);
        webViewObject.SetVisibility(false);




        // Directories are created first because File.WriteAllBytes does not create missing
        // folders.
        var dirs = new string[]{
            "assets",
            "assets/css",
            "assets/img",
            "assets/js",
            "assets/js/min",
            "assets/scss",
        };
        foreach(var dir in dirs){
            System.IO.Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, dir));
        }

        // Each path is relative to both streaming assets and persistent data. index.html must stay
        // last: the page is loaded right after the final file is written, when every asset it
        // references is already on disk.
        var urls = new string[]{
            "assets/css/style.css",
            "assets/img/zalmevel_logo.png",
            "assets/img/member2.jpg",
            "assets/js/plugins.js",
            "assets/js/retina.js",
            "assets/js/script.js",
            "assets/js/min/jquery-3.1.1.min.js",
            "assets/js/min/plugins.min.js",
            "assets/js/min/retina.min.js",
            "assets/js/min/script.min.js",
            "assets/scss/style.scss",
            "index.html"
        };
        
        for (var i=0;i<urls.Length;++i){
            var src = Path.Combine(Application.streamingAssetsPath, urls[i]);
            var dst = Path.Combine(Application.persistentDataPath, urls[i]);

            Debug.Log("url saving: " + dst);

            byte[] result = null;
            // Streaming assets are read through WWW because on Android they sit inside the package
            // and plain file APIs cannot open them. Each yield waits for one file, so the copy is
            // sequential.
            WWW www = new WWW(src);
            yield return www;
            Debug.Log("url saving2: " + dst);
            result = www.bytes;
            www.Dispose();
            System.IO.File.WriteAllBytes(dst, result);
            
            if (i == urls.Length-1){
                
                // Spaces in the persistent path would break the file URL, so they are escaped as
                // %20.
                webViewObject.LoadURL("file://" + dst.Replace(" ", "%20"));
            }
        }
    }
    
    
    /// <summary>
    /// showing tracks which way the drawer last moved; animating stays true until the slide tween
    /// completes.
    /// </summary>
    bool showing = false;
    bool animating = false;
    
    public void toggle() {
        // Calls made during a slide are dropped.
        if(animating){return;}
        Debug.Log("toggle");
        
        animating = true;
        
        if(!showing){
            //  Disable back while the drawer opens and register this toggle on the back stack
            NoodleBackHandler.backHandlerInstance.backEnabled = false;
            // Pushing toggle itself means the back button closes the drawer by calling this method
            // again.
            NoodleBackHandler.backHandlerInstance.PushToBackStack(this.toggle);

            //MOVE UI
            webViewObject.SetVisibility(true);
            showing = true;
            fadeBG.gameObject.SetActive(true);
            fadeBG.color = new Color(0, 0, 0, 0);
            
            LeanTween.cancel(fadeBG.gameObject);
            // Fades the backdrop from transparent to 80% black over 0.5 s, while the drawer slides
            // to local y -3.35 over 0.7 s.
            LeanTween.value(fadeBG.gameObject, fadeBG.color, new Color(0,0,0, 0.8f), 0.5f)
            .setEase(LeanTweenType.easeOutCubic)
            .setOnUpdate((Color val)=>{
                fadeBG.color = val;
            });
            
            LeanTween.cancel(gameObject);
            LeanTween.moveLocalY(gameObject, -3.35f, 0.7f).setEase(LeanTweenType.easeOutCubic)
            .setOnComplete(()=>{ 
                //Prevent the drawer from being close by toggling it to early
                NoodleBackHandler.backHandlerInstance.backEnabled = true;            
                animating = false;
            });

        }else{
            //  Disable back while the drawer closes and pop this toggle from the back stack
            NoodleBackHandler.backHandlerInstance.backEnabled = false;
            // Removes the entry pushed when opening, so back no longer targets the closed drawer.
            NoodleBackHandler.backHandlerInstance.PopStack();
            Debug.Log("[NoodleMoreGamesView] toggle () -- pop stack is called ");                        

            showing = false;
            
            LeanTween.cancel(fadeBG.gameObject);
            // The fade-out runs 0.8 s, 0.1 s longer than the slide, and deactivates the backdrop
            // only when it finishes.
            LeanTween.value(fadeBG.gameObject, fadeBG.color, new Color(0,0,0, 0.0f), 0.8f)
            .setEase(LeanTweenType.easeInCubic)
            .setOnUpdate((Color val)=>{
                fadeBG.color = val;
            }).setOnComplete(() => {
                fadeBG.gameObject.SetActive(false);
            });
            
            LeanTween.cancel(gameObject);
            LeanTween.moveLocalY(gameObject, 4.58f, 0.7f).setEase(LeanTweenType.easeOutCubic)
            .setOnComplete(() => {
                // The web view is hidden only after the drawer reaches local y 4.58, so the page
                // stays visible while it slides away.
                hide();
                //Prevent the drawer from being close by toggling it to early
                NoodleBackHandler.backHandlerInstance.backEnabled = true;            
                              
                animating = false;

            });
        }
        
        // Sets the margin immediately from the current position so the view lines up before the
        // next Update.
        webViewObject.SetMargins(0, 0, 0,(int)cam.WorldToScreenPoint(transform.position).y);
    }
        
    private void hide(){
        webViewObject.SetVisibility(false);
    }

    void Update () {
        // Each frame, the bottom margin is set to the drawer's screen y in pixels, so during the
        // tweens the page's lower edge follows the drawer.
        webViewObject.SetMargins(0, 0, 0,(int)cam.WorldToScreenPoint(transform.position).y);

    }
}
