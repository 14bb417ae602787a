// Stand-in for Google Play Services Ads: an interstitial loads at once; shown, it is printed with its
// request's network extras and closes. A banner loads and shows nothing.
using System;
using Android.Content;
using Android.OS;

namespace Google.Ads.Mediation.Admob
{
    public class AdMobAdapter
    {
    }
}

namespace Android.Gms.Ads
{
    public abstract class AdListener
    {
        public virtual void OnAdLoaded()
        {
        }

        public virtual void OnAdFailedToLoad(int errorCode)
        {
        }

        public virtual void OnAdOpened()
        {
        }

        public virtual void OnAdClosed()
        {
        }

        public virtual void OnAdLeftApplication()
        {
        }
    }

    public class AdRequest
    {
        Bundle networkExtras;

        public class Builder
        {
            Bundle networkExtras;

            public Builder AddNetworkExtrasBundle(Java.Lang.Class adapterClass, Bundle networkExtras)
            {
                this.networkExtras = networkExtras;
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest { networkExtras = networkExtras };
            }
        }

        public override string ToString()
        {
            return networkExtras?.ToString() ?? "";
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class InterstitialAd
    {
        public InterstitialAd(Context context)
        {
        }

        public string AdUnitId { get; set; }

        public AdListener AdListener { get; set; }

        public bool IsLoaded { get; private set; }

        AdRequest request;

        /// <summary>
        /// Loads at once and calls OnAdLoaded before returning, while the real SDK fetches the ad
        /// over the network and reports later, success or failure.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            this.request = request;
            IsLoaded = true;
            AdListener?.OnAdLoaded();
        }

        public void Show()
        {
            IsLoaded = false;
            AdListener?.OnAdOpened();
            Console.WriteLine(("advert: interstitial " + AdUnitId + " " + request).TrimEnd());
            AdListener?.OnAdClosed();
        }
    }

    public class AdView : IDisposable
    {
        public AdView(Context context)
        {
        }

        public AdSize AdSize { get; set; }

        public string AdUnitId { get; set; }

        /// <summary>
        /// Ignores the request, while the real view fetches and shows a banner.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
        }

        public void Dispose()
        {
        }
    }
}
