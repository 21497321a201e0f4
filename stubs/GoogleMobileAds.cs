// Stand-in for the Google Mobile Ads SDK: interstitial and rewarded video ads that load at once and show in the console.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        // Set only by tests: while true, no load fills.
        public static bool NoFill;

        public static void Initialize(string appId)
        {
            Console.WriteLine("[admob] initialized " + appId);
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = !MobileAds.NoFill;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (loaded)
            {
                loaded = false;
                Console.WriteLine("[admob] interstitial shown " + adUnitId);
            }
        }

        /// <summary>Releases the ad: it can no longer be shown.</summary>
        public void Destroy()
        {
            loaded = false;
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        string adUnitId;
        bool loaded;

        RewardBasedVideoAd()
        {
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            loaded = !MobileAds.NoFill;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        // A shown video is watched to its end: it rewards, then closes.
        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            Console.WriteLine("[admob] rewarded video shown " + adUnitId);
            OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
