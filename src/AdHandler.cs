/*
 * Connects the IronSource ad SDK to the chess board: Start subscribes to rewarded video,
 * interstitial and banner events, and public methods show or hide each kind of ad. A rewarded
 * video pauses manager._engine while it plays. The closed, failed and rewarded callbacks each
 * unpause it, and only the rewarded callback grants undos through manager.updateUndosAvailable. A
 * coroutine checks once per second until a rewarded video is available, then asks the board to set
 * up its undo button for ads. Ad opens and clicks are reported to NoodleFlurryHandler with a
 * placement label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class AdHandler : MonoBehaviour
{
    public cgChessBoardScript manager;

    /// <summary>
    /// Number of undos granted for each completed rewarded video, passed to
    /// manager.updateUndosAvailable. It is held as an ObscuredInt, so the value is not kept in
    /// plain form in memory.
    /// </summary>
    public ObscuredInt undosRewardedPerVideo = 4;

    public bool bannerVisible;

    // Start is called before the first frame update
    void Start()
    {
        // For Banners
        bannerVisible = false;

        // For Rewarded Video
        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
        IronSourceEvents.onRewardedVideoAdClickedEvent += onRewardedVideoAdClickedEvent;

        // For Interstitials
        IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdClickedEvent += onInterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += onInterstitialAdClosedEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent += onInterstitialAdLoadFailedEvent;

        // For Banners
        IronSourceEvents.onBannerAdLoadedEvent += BannerAdLoadedEvent;
        IronSourceEvents.onBannerAdLoadFailedEvent += BannerAdLoadFailedEvent;
        IronSourceEvents.onBannerAdClickedEvent += BannerAdClickedEvent;

        // RewardedVideoAvailabilityChangedEvent can also call setupUndoButtonForAds, so that setup
        // may run more than once.
        StartCoroutine(checkVideoAvailable());

        ObscuredString undosPer = string.Empty;
        if (undosPer != string.Empty)
        {
            undosRewardedPerVideo = int.Parse(undosPer);
            Debug.Log("undos from server " + undosRewardedPerVideo);
        }
    }

    /// <summary>
    /// Waits one second before each check, so the earliest setup happens after one second. The loop
    /// ends after the first successful check and does not start again.
    /// </summary>
    IEnumerator checkVideoAvailable() {
        bool found = false;
        while (!found)
        {
            yield return new WaitForSeconds(1f);
            if (isVideoAdAvailable())
            {
                manager.setupUndoButtonForAds();
                found = true;
            }
        }
    }

    #region Video
    public bool isVideoAdAvailable()
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }

    /// <summary>
    /// Does nothing when no video is ready. Pausing the engine and hiding the news overlay are
    /// undone by the event handlers below: a close, a failure or a reward each unpause, but only
    /// the reward handler shows the overlay again.
    /// </summary>
    public void showVideoAd()
    {
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            IronSource.Agent.showRewardedVideo();
            manager._engine.paused = true;

            if (manager.mainMenu.showing)
            {
                manager.mainMenu.newsOverlay.hide();
            } 
        }
    }
    #endregion

    #region Banner
    public void showBannerAd()
    {
        // Loads the banner and then requests display straight away, at the standard banner size
        // and at the bottom of the screen.
        IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, IronSourceBannerPosition.BOTTOM);
        IronSource.Agent.displayBanner();
    }

    public void hideBannerAd()
    {
        IronSource.Agent.hideBanner();
    }
    #endregion

    #region Interstitial
    public void showInterstitialAd()
    {
        Debug.Log("Show Interstitial");
        // Show is requested right after load. If the load fails, onInterstitialAdLoadFailedEvent
        // requests another load, so a later call may find an ad ready.
        IronSource.Agent.loadInterstitial();
        IronSource.Agent.showInterstitial();
    }
    #endregion

    #region Events

    // Rewarded Video
    void RewardedVideoAdOpenedEvent()
    {
        NoodleFlurryHandler.AdShown("Incentivized");
    }

    void RewardedVideoAdClosedEvent()
    {
        manager._engine.paused = false;
    }

    void RewardedVideoAvailabilityChangedEvent(bool available)
    {
        if (available)
        {
            manager.setupUndoButtonForAds();
        }
    }
    
    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        // The engine is unpaused here as well as in the closed handler, so it ends up running
        // whichever of the two callbacks comes first.
        manager.updateUndosAvailable(undosRewardedPerVideo, true);
        manager._engine.paused = false;
        if (manager.mainMenu.showing)
        {
            manager.mainMenu.newsOverlay.show();
        }
    }
    
    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        manager._engine.paused = false;
    }
    
    void onRewardedVideoAdClickedEvent(IronSourcePlacement placement)
    {
        NoodleFlurryHandler.AdClicked("Incentivized");
    }

    // Interstitial
    void InterstitialAdShowSucceededEvent()
    {
        NoodleFlurryHandler.AdShown("Interstitial");
    }

    void onInterstitialAdClickedEvent()
    {
        NoodleFlurryHandler.AdClicked("Interstitial");
    }

    void onInterstitialAdClosedEvent()
    {
        
    }

    void onInterstitialAdLoadFailedEvent(IronSourceError error)
    {
        IronSource.Agent.loadInterstitial();
    }

    // Banner
    void BannerAdLoadedEvent()
    {
        NoodleFlurryHandler.AdShown("Banner");
    }

    void BannerAdLoadFailedEvent(IronSourceError error)
    {

    }


    void BannerAdClickedEvent()
    {
        NoodleFlurryHandler.AdClicked("Banner");
    }
    #endregion
}
