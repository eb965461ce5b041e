// Stands in for the ironSource ads SDK: init and consent recorded, banners, interstitials and rewarded videos as printed lines.
using System;
using UnityEngine;

public class IronSource
{
    public static IronSource Agent { get; private set; } = new IronSource();
    string appKey;
    string[] adUnits;
    bool consent, started, bannerLoaded, bannerShown, interstitialLoaded;

    static IronSource()
    {
        EngineLoop.onReset += () =>
        {
            Agent = new IronSource();
            foreach (var f in typeof(IronSourceEvents).GetFields()) f.SetValue(null, null);
        };
    }

    public void init(string appKey, params string[] adUnits)
    {
        this.appKey = appKey;
        this.adUnits = adUnits;
        started = true;
        EngineLoop.Say("ad", "ads started (" + string.Join(", ", adUnits) + ")");
        EngineLoop.Later(() => IronSourceEvents.onRewardedVideoAvailabilityChangedEvent?.Invoke(true));
    }

    public void setConsent(bool consent)
    {
        this.consent = consent;
        EngineLoop.Say("ad", "ads consent " + (consent ? "given" : "refused"));
    }

    /// <summary>
    /// True as soon as init has run, with no loading or fill to wait for. In ironSource,
    /// availability follows the ads that have actually loaded.
    /// </summary>
    public bool isRewardedVideoAvailable() { return started; }

    // opened, rewarded and closed each on a later frame
    public void showRewardedVideo()
    {
        // Once started, every show opens, rewards and closes. The show-failed event is never
        // raised here, while ironSource can fail to show.
        if (!started) return;
        EngineLoop.Later(() =>
        {
            EngineLoop.Say("ad", "rewarded video shown");
            IronSourceEvents.onRewardedVideoAdOpenedEvent?.Invoke();
            EngineLoop.Later(() =>
            {
                IronSourceEvents.onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement());
                EngineLoop.Later(() =>
                {
                    EngineLoop.Say("ad", "rewarded video closed");
                    IronSourceEvents.onRewardedVideoAdClosedEvent?.Invoke();
                });
            });
        });
    }

    /// <summary>
    /// Size and position are ignored, and the load always succeeds once init has run.
    /// </summary>
    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
    {
        if (!started) return;
        bannerLoaded = true;
        EngineLoop.Later(() => IronSourceEvents.onBannerAdLoadedEvent?.Invoke());
    }

    public void displayBanner()
    {
        if (!bannerLoaded || bannerShown) return;
        bannerShown = true;
        EngineLoop.Say("ad", "banner shown");
    }

    public void hideBanner()
    {
        if (!bannerShown) return;
        bannerShown = false;
        EngineLoop.Say("ad", "banner hidden");
    }

    public void loadInterstitial() { interstitialLoaded = started; }

    public void showInterstitial()
    {
        if (!interstitialLoaded) return;
        interstitialLoaded = false;
        EngineLoop.Say("ad", "interstitial shown");
        EngineLoop.Later(() =>
        {
            IronSourceEvents.onInterstitialAdShowSucceededEvent?.Invoke();
            EngineLoop.Later(() =>
            {
                EngineLoop.Say("ad", "interstitial closed");
                IronSourceEvents.onInterstitialAdClosedEvent?.Invoke();
            });
        });
    }

    public void validateIntegration()
    {
        EngineLoop.Say("ad", "integration " + (started ? "valid: app key " + appKey + ", units " + string.Join(", ", adUnits) + ", consent " + (consent ? "given" : "refused") : "not started"));
    }
}

public static class IronSourceEvents
{
    public static Action onRewardedVideoAdOpenedEvent, onRewardedVideoAdClosedEvent;
    public static Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent, onRewardedVideoAdClickedEvent;
    public static Action<IronSourceError> onRewardedVideoAdShowFailedEvent, onInterstitialAdLoadFailedEvent, onBannerAdLoadFailedEvent;
    public static Action onInterstitialAdShowSucceededEvent, onInterstitialAdClickedEvent, onInterstitialAdClosedEvent;
    public static Action onBannerAdLoadedEvent, onBannerAdClickedEvent;
}

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedVideo", INTERSTITIAL = "interstitial", BANNER = "banner";
}

public enum IronSourceBannerSize { BANNER }
public enum IronSourceBannerPosition { BOTTOM }
public class IronSourceError { }
public class IronSourcePlacement { }
