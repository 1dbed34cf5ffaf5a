/*
 * Wraps one banner view as the ad block in the module's rotation. The constructor builds the
 * request and banner once, starts loading while hidden, and shows the banner on load only if the
 * module still wants display and the ad slot is current. Refresh reloads and shows the banner.
 * When ads are removed, Refresh instead hands control straight to the module's Next.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace Advertisement
{
    public class AdBlockAdmob : AdBlockBase
    {
        private readonly BannerView _bannerView;
        private AdRequest _adRequest;

        public AdBlockAdmob(AdModule module) : base(module)
        {
            // With ads removed, neither the request nor the banner is created, so every other
            // method has to tolerate a null _bannerView.
            if (_.DataProvider.GlobalData.IsAdRemoved)
            {
                return;
            }
            _adRequest = new AdRequest.Builder()
                .AddKeyword("game")
                .TagForChildDirectedTreatment(false)
                .Build();
            _bannerView = new BannerView(Module.AdUnitId, Module.AdSize, Module.AdPosition);
            _bannerView.OnAdLoaded += (sender, args) =>
            {
                if (Module.MustShow && Module.CurrentBlockType == AdModule.BlockType.Ad)
                {
                    _bannerView.Show();
                }
            };
            _bannerView.LoadAd(_adRequest);
            // Hiding right after LoadAd keeps the banner off screen until the loaded handler,
            // Refresh or Show decides to display it.
            _bannerView.Hide();
        }

        public override void Refresh()
        {
            if (_.DataProvider.GlobalData.IsAdRemoved || _bannerView == null)
            {
                // Advancing the rotation means the slot never rests on a block that has nothing to
                // show.
                Module.Next();
                return;
            }
            _bannerView.LoadAd(_adRequest);
            _bannerView.Show();
        }

        public override void Show()
        {
            if (_bannerView != null)
            {
                _bannerView.Show();
            }
        }

        public override void Hide()
        {
            if (_bannerView != null)
            {
                _bannerView.Hide();
            }
        }

        public override void Dispose()
        {
            if (_bannerView != null)
            {
                _bannerView.Destroy();
            }
        }
    }
}
