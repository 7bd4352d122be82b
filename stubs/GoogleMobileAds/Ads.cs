// Stand-in for the mobile ads SDK: a banner and an interstitial whose LoadAd raises loaded (or
// failed, when a test asks for it); nothing is drawn.
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddKeyword(string keyword) { return this; }
            public Builder TagForChildDirectedTreatment(bool tag) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public abstract class AdBase
    {
        /// <summary>Set by a test to make loading fail.</summary>
        public static bool FailToLoad;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
        public bool IsDestroyed { get; private set; }

        /// <summary>
        /// Here the events are raised inside this call. The SDK raises them only after the request
        /// finishes, once LoadAd has returned.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            if (FailToLoad)
            {
                if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs {Message = "No fill"});
            }
            else if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
        }

        public virtual void Destroy() { IsDestroyed = true; }
    }

    public class BannerView : AdBase
    {
        public static int Live { get; private set; }

        public BannerView(string adUnitId, AdSize size, AdPosition position) { Live++; }

        public override void Destroy()
        {
            if (!IsDestroyed) Live--;
            base.Destroy();
        }
    }

    public class InterstitialAd : AdBase
    {
        bool _showing;

        /// <summary>Interstitials shown and not yet destroyed.</summary>
        public static int Showing { get; private set; }

        public InterstitialAd(string adUnitId) { }

        /// <summary>
        /// No OnAdOpening is raised here, unlike the SDK, which raises it when the interstitial
        /// appears.
        /// </summary>
        public void Show()
        {
            if (IsDestroyed || _showing) return;
            _showing = true;
            Showing++;
        }

        public override void Destroy()
        {
            if (_showing) Showing--;
            _showing = false;
            base.Destroy();
        }
    }
}
