/*
 * Runs the main menu. At start it disables the menu's colliders until the GDPR consent popup
 * reports a decision. It then re-enables them and starts analytics, the news session and the ad
 * SDK according to that decision. show and hide toggle the menu root, frame rate, news overlay and
 * Game Center dismissal handler together. The options panel slides in after the button slider
 * hides and pushes hideOptions onto the back stack, which hideOptions pops again.
 */
using UnityEngine;


public class MainMenuObject : MonoBehaviour {

	public GameObject stuff;
	public cgChessBoardScript game;
	public NewsOverlayManager newsOverlay;
	public ButtonSlider buttonSlider;
	public GameObject optionsMenu;
    public TMPro.TextMeshPro supportID;
    public bool showing;
    public GameObject privacybutton;
    private GameObject OptionMenu;
    public GameObject VersusTutorialButton;
    public GameObject Answer1;
    public GameObject Answer2;
    public GameObject Answer3;
    public GameObject MenuQuit;


    public void Awake(){
		stuff.SetActive(true);
	}

    public void Update()
    {
        // Checked every frame, so the privacy button follows GDPR applicability as soon as it
        // changes.
        if (Noodle.Gdpr.Gdpr.IsGdprApplicable == true)
        {
            privacybutton.SetActive(true);
        }else
        {
            privacybutton.SetActive(false);
        }
    }
    

    // Use this for initialization
    public void Start () {
        UnityEngine.Debug.Log("[MainMenuObject] Start () -- before show gdpr popup ");

        StartUpGdprPopUp();

        UnityEngine.Debug.Log("[MainMenuObject] Start () -- after show gdpr popup ");

        // A missing key reads as 0, so on a first launch the menu is not shown from here.
        int firstLaunch = PlayerPrefs.GetInt("firstLaunch", 0);

        if(firstLaunch != 0){
            show();
        }
    }

    void StartUpGdprPopUp()
    {
        // Looks up an active object named "options"; if none exists, the GetComponent call fails
        // and the rest of the setup does not run.
        OptionMenu = GameObject.Find("options");
        OptionMenu.GetComponent<Collider>().enabled = false;
        VersusTutorialButton.GetComponent<Collider>().enabled = false;
        this.MenuQuit.GetComponent<Collider>().enabled = false;


        // The three answer objects are optional, unlike the other buttons.
        if (Answer1 != null)
        {
            Answer1.GetComponent<Collider>().enabled = false;
        }

        if (Answer2 != null)
        {
            Answer2.GetComponent<Collider>().enabled = false;
        }

        if (Answer3 != null)
        {
            Answer3.GetComponent<Collider>().enabled = false;
        }
        
        // The callback receives the user's decision, and the same colliders disabled above are
        // re-enabled inside it.
        Noodle.Gdpr.UI.GdprConsentPopupWindow.ShowIfRequired((trackingAllowed) =>
        {

            // Flurry analytics starts only with consent.
            if (trackingAllowed) {
                Prime31.FlurryAnalytics.startSession (NoodleFlurryHandler.flurryAPIKey, false);
            }
            NoodleNewsClient.StartSession ("google", !trackingAllowed);

            OptionMenu.GetComponent<Collider>().enabled = true;
            VersusTutorialButton.GetComponent<Collider>().enabled = true;
             if (Answer1 != null)
            {
               Answer1.GetComponent<Collider>().enabled = true;
            }

            if (Answer2 != null)
            {
              Answer2.GetComponent<Collider>().enabled = true;
            }

            if (Answer3 != null)
            {
              Answer3.GetComponent<Collider>().enabled = true;
            }
            this.MenuQuit.GetComponent<Collider>().enabled = true;
           

            // Consent is handed to IronSource before init, so the ad units start with it.
            IronSource.Agent.setConsent(trackingAllowed);
            IronSource.Agent.init ("YOUR_IRONSOURCE_APP_KEY", IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL, IronSourceAdUnits.BANNER);

        });
    }
    

    public void hide(){
        showing = false;
		stuff.SetActive(false);
		FramerateManager.low();
        newsOverlay.hide();
        // Removes the handler added by show.
        GameCenterManager.OnGameCenterViewDismissed -= gamecenterViewDismissed;
	}

    public void show(){
        showing = true;
        stuff.SetActive(true);
        FramerateManager.high();
        newsOverlay.show();
        // The banner ad is hidden whenever the menu is shown.
        game.adManager.hideBannerAd();
        GameCenterManager.OnGameCenterViewDismissed += gamecenterViewDismissed;

        NoodleNewsHandler.ShowCreative();
    }


    public void goToOptions(){
        // Registers hideOptions so the back key closes the panel; hideOptions pops this entry.
        NoodleBackHandler.backHandlerInstance.PushToBackStack(hideOptions);
        buttonSlider.hide();
        LeanTween.cancel(optionsMenu);
        // The delay covers the staggered hide of all slidable buttons plus a third of one hide
        // time. For example, hideDelay 0.05, six buttons and hideTime 0.3 start the panel after
        // 0.4 s.
        LeanTween.moveLocalY(optionsMenu, 0, 0.5f).setEase(LeanTweenType.easeOutCubic).setDelay((buttonSlider.hideDelay) * buttonSlider.slidableButtons.Length + (buttonSlider.hideTime) / 3);

        supportID.text = "v" + Application.version + "\n" + NoodleNewsClient.GetSupportIdentifier();

        LeanTween.cancel(supportID.gameObject);
        LeanTween.moveLocalY(supportID.gameObject, 4.4f, 0.5f).setEase(LeanTweenType.easeOutCubic).setDelay((buttonSlider.hideDelay) * buttonSlider.slidableButtons.Length + (buttonSlider.hideTime) / 3);
    }
    public void hideOptions(){
        UnityEngine.Debug.Log("[MainMenuObject] hideOptions () -- Back button in setting menu is pressed at this time ");
        // Pops the top entry, which must be the one pushed by goToOptions.
        NoodleBackHandler.backHandlerInstance.PopStack();
        UnityEngine.Debug.Log("[MainMenuObject] hideOptions () -- pop stack is called ");
        LeanTween.cancel(optionsMenu);
        // The buttons slide back only after the panel has moved down.
        LeanTween.moveLocalY(optionsMenu, -6.5f, 0.5f).setEase(LeanTweenType.easeInCubic).setOnComplete(buttonSlider.show);

        LeanTween.cancel(supportID.gameObject);
        LeanTween.moveLocalY(supportID.gameObject, 5.5f, 0.5f).setEase(LeanTweenType.easeOutCubic);

    }

    /// <summary>
    /// Mode starts are ignored while the news overlay is open.
    /// </summary>
    void startDaily(){
        if(!newsOverlay.showing){
            game.startMode("daily");
            hide();
        }
    }
    void startWeekly(){
        if (!newsOverlay.showing)
        {
            game.startMode("weekly");
            hide();
        }
    }
    public void startRanked(){
        if (!newsOverlay.showing)
        {
            game.startMode("ranked");
            hide();
        }
    }
    void startFreeplay(){
        if (!newsOverlay.showing)
        {
            game.startMode("freeplay");
            hide();
        }
    }
    void startVersus(){
        if (!newsOverlay.showing)
        {
            game.startMode("versus");
            hide();
        }
    }

	void showGPLogin(){
		NoodleGPGSHandler.OpenGooglePlaySignIn();
	}

	void showGPGSLeaderboards(){
		GooglePlayGames.PlayGamesPlatform.Instance.SetDefaultLeaderboardForUI(null);
		GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI();
	}

	void showMoreGames(){
		NoodleNewsClient.ShowMoreGames ();
	}

	void showGamecenterLeaderboards(){
	}

    /// <summary>
    /// Re-shows the news overlay once the Game Center view closes.
    /// </summary>
    void gamecenterViewDismissed(){
        newsOverlay.show();
    }

}
