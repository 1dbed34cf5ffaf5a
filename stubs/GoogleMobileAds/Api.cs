// Stand-in for Google Mobile Ads (AdMob): no ad ever loads, so no event ever fires.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public Builder AddKeyword(string keyword) => this;

            public Builder TagForChildDirectedTreatment(bool tag) => this;

            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class Reward : EventArgs
    {
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public event EventHandler<EventArgs> OnAdLoaded { add { } remove { } }

        public void LoadAd(AdRequest request) { }

        public void Show() { }

        public void Hide() { }

        public void Destroy() { }
    }

    public class InterstitialAd
    {
        public InterstitialAd(string adUnitId) { }

        public event EventHandler<EventArgs> OnAdClosed { add { } remove { } }

        public void LoadAd(AdRequest request) { }

        public bool IsLoaded() => false;

        public void Show() { }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded { add { } remove { } }

        public event EventHandler<EventArgs> OnAdClosed { add { } remove { } }

        public void LoadAd(AdRequest request, string adUnitId) { }

        /// <summary>
        /// Always false, unlike the real SDK, which reports true once LoadAd has fetched a video;
        /// handlers added to the events here are discarded.
        /// </summary>
        public bool IsLoaded() => false;

        public void Show() { }
    }
}
