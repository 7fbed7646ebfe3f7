// Stand-in for GoogleMobileAds.Api and UnityEngine.Advertisements: ads load at once; rewarded outcome per ServiceHost.RewardedAdOutcome.
using System;
using System.Collections.Generic;
using Stubs;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class Reward : EventArgs { }

    public class AdFailedToLoadEventArgs : EventArgs { public string Message; }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string id) => this;
            public Builder AddExtra(string key, string value) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public static class MobileAds
    {
        public static void Initialize(string appId) => ServiceHost.Record("admob init " + appId);
    }

    public class InterstitialAd
    {
        private bool _loaded;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        public InterstitialAd(string adUnitId) { }
        /// <summary>
        /// Loads at once and raises OnAdLoaded before returning, where Google Mobile Ads loads
        /// asynchronously; a handler added after LoadAd never sees this event.
        /// </summary>
        public void LoadAd(AdRequest request) { _loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }
        public bool IsLoaded() => _loaded;
        /// <summary>
        /// Closes at once: OnAdClosed runs inside Show, where the real ad raises it only after the
        /// user dismisses the ad.
        /// </summary>
        public void Show() { ServiceHost.Record("admob interstitial shown"); _loaded = false; OnAdClosed?.Invoke(this, EventArgs.Empty); }
        public void Destroy() { }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public BannerView(string adUnitId, AdSize size, AdPosition position) { }
        public void LoadAd(AdRequest request) => OnAdLoaded?.Invoke(this, EventArgs.Empty);
        public void Show() => ServiceHost.Record("admob banner shown");
        public void Hide() { }
        public void Destroy() { }
        /// <summary>
        /// Fixed sizes, where the real banner reports its measured size in pixels, which depends on
        /// screen density.
        /// </summary>
        public float GetWidthInPixels() => 320;
        public float GetHeightInPixels() => 50;
    }

    public class RewardBasedVideoAd
    {
        private bool _loaded;
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            _loaded = ServiceHost.RewardedAdOutcome != RewardedAdOutcome.Fail;
            if (_loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        public bool IsLoaded() => _loaded;

        public void Show()
        {
            ServiceHost.Record("admob rewarded shown: " + ServiceHost.RewardedAdOutcome);
            _loaded = false;
            if (ServiceHost.RewardedAdOutcome == RewardedAdOutcome.Complete) OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions { public Action<ShowResult> resultCallback; }

    public class MetaData
    {
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public string category;
        public MetaData(string category) { this.category = category; }
        public void Set(string key, object value) => Values[key] = value;
    }

    public static class Advertisement
    {
        public static bool isSupported = true;
        public static bool isInitialized;
        public static void Initialize(string gameId, bool testMode) { isInitialized = true; ServiceHost.Record("unity ads init " + gameId); }
        public static void SetMetaData(MetaData metaData) => ServiceHost.Record("unity ads metadata " + metaData.category);
        /// <summary>
        /// Ready as soon as Initialize has run, for any placement, where Unity Ads needs that
        /// placement's ad to be loaded.
        /// </summary>
        public static bool IsReady(string placementId) => isInitialized;

        public static void Show(string placementId, ShowOptions options)
        {
            var outcome = ServiceHost.RewardedAdOutcome;
            var result = outcome == RewardedAdOutcome.Complete ? ShowResult.Finished : outcome == RewardedAdOutcome.Skip ? ShowResult.Skipped : ShowResult.Failed;
            ServiceHost.Record("unity ads shown " + placementId + ": " + result);
            options?.resultCallback?.Invoke(result);
        }
    }
}
