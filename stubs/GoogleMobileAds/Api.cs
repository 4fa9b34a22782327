// Stand-in for the AdMob SDK (GoogleMobileAds.Api, not its code): no ad network here. It prints
// what would be shown as "ad: ..." lines; a load succeeds unless NoFill says there is no ad to
// serve, and a shown interstitial is closed by the person at once.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static bool NoFill;

        public static void Initialize(string appId)
        {
            Console.WriteLine("ad: initialized " + appId);
        }
    }

    public enum AdSize
    {
        Banner,
    }

    public enum AdPosition
    {
        Top,
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class BannerView
    {
        private readonly string _unit;
        private readonly AdPosition _position;

        public BannerView(string unit, AdSize size, AdPosition position)
        {
            _unit = unit;
            _position = position;
        }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("ad: banner " + _position + " " + _unit);
        }
    }

    public class InterstitialAd
    {
        private readonly string _unit;
        private bool _loaded;

        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string unit)
        {
            _unit = unit;
        }

        public void LoadAd(AdRequest request)
        {
            _loaded = !MobileAds.NoFill;
            Console.WriteLine("ad: interstitial " + (_loaded ? "loaded " : "failed to load ") + _unit);
            if (!_loaded)
            {
                OnAdFailedToLoad?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsLoaded()
        {
            return _loaded;
        }

        public void Show()
        {
            Console.WriteLine("ad: interstitial shown " + _unit);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            _loaded = false;
            Console.WriteLine("ad: interstitial destroyed");
        }
    }
}
