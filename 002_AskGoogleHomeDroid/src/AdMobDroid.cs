/*
 * Provides the Android side of the shared advert interface: an interstitial ad that is loaded
 * ahead of time and shown on request, plus a single smart banner view. The constructor wires a
 * listener whose close callback raises OnClosed and then loads the next interstitial. After the
 * first CacheInterstitial, the ad therefore reloads itself after each showing. ShowInterstitial
 * shows an ad only once it has finished loading, and otherwise starts a load for a later call.
 * AdMobListenerDroid forwards SDK events to optional actions set by its owner.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.OS;
using Google.Ads.Mediation.Admob;
using AskGoogleHome;
using AskGoogleHome.Droid;
using Xamarin.Forms;


[assembly: Dependency(typeof(AdMobDisplayDroid))]
namespace AskGoogleHome.Droid
{
    public class AdMobDisplayDroid : IAdMobDisplay
    {
        /// <summary>
        /// Static, so it is shared by every instance; each constructor call replaces it with a new
        /// ad bound to that instance's listener.
        /// </summary>
        static InterstitialAd interstitial;
        public AdMobListenerDroid listener;
        public AdView adView;

        public event AdMobInterstitalClosed OnClosed;

        public AdMobDisplayDroid()
        {
            this.listener = new AdMobListenerDroid();
            interstitial = new InterstitialAd(Forms.Context)
            {
                AdUnitId = GlobalSettings.AdMobAndroidInterstitial,
                AdListener = this.listener
            };
            // Links the closing of an interstitial to InterstitialClosed, which is what keeps the
            // next ad loading.
            this.listener.AdClosedAction = InterstitialClosed;
        }

        public void CacheInterstitial()
        {
            try
            {
                var extras = new Bundle();
                // The G rating is passed as AdMob adapter network extras, so it limits the content
                // of this request; any load failure is swallowed and leaves IsLoaded false.
                extras.PutString("max_ad_content_rating", "G");
                var request = new AdRequest.Builder().AddNetworkExtrasBundle(Java.Lang.Class.FromType(typeof(AdMobAdapter)), extras);
                interstitial.LoadAd(request.Build());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Return true if the interstitial is displayed, else false
        /// </summary>
        /// <returns></returns>
        public bool ShowInterstitial()
        {
            try
            {
                // When no ad is ready, a load is started and false is returned, so the caller
                // carries on without waiting for the ad.
                if (interstitial.IsLoaded)
                {
                    interstitial.Show();
                    return true;
                }
                else
                {
                    CacheInterstitial();
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void InterstitialClosed()
        {
            // Subscribers are told first, then a fresh request is made so the next
            // ShowInterstitial call can succeed.
            OnClosed?.Invoke();
            this.CacheInterstitial();
        }

        public int GetBannerAdvertHeight()
        {
            // A fixed value that does not depend on the size of the banner actually created.
            return 50;
        }

        public void AddBannerAdvert(int y)
        {
            // Only one banner is kept; RemoveBannerAdvert must run before another can be created.
            if (adView != null)
            {
                // Already done.
                return;
            }

            adView = new AdView(Forms.Context);
            adView.AdSize = AdSize.SmartBanner;
            adView.AdUnitId = GlobalSettings.AdMobAndroidBanner;
            adView.LoadAd(new AdRequest.Builder().Build());
        }

        public void RemoveBannerAdvert()
        {
            if (adView != null)
            {
                // Nulling after disposal lets a later AddBannerAdvert build a new banner.
                adView.Dispose();
                adView = null;
            }
        }
    }

    /// <summary>
    /// Each SDK callback runs its matching action when one is set; with the action unset, the
    /// callback does nothing, except that load failures still map their code to text.
    /// </summary>
    public class AdMobListenerDroid : AdListener
    {
        public System.Action AdLoadedAction { set; get; }
        public System.Action AdClosedAction { get; set; }
        public System.Action AdFailedToLoadAction { get; set; }

        public AdMobListenerDroid()
        {

        }

        public override void OnAdLoaded()
        {
            if (AdLoadedAction != null)
            {
                AdLoadedAction();
                return;
            }
        }

        public override void OnAdFailedToLoad(int errorCode)
        {
            if (AdFailedToLoadAction != null)
            {
                AdFailedToLoadAction();
                return;
            }
            // With no failure action set, codes 0 to 3 are turned into text; any other code leaves
            // the description empty.
            string errorDescription = string.Empty;
            switch (errorCode)
            {
                case 0:
                    errorDescription = "Internal error";
                    break;
                case 1:
                    errorDescription = "Invalid request";
                    break;
                case 2:
                    errorDescription = "Network Error";
                    break;
                case 3:
                    errorDescription = "No fill";
                    break;
            }
        }

        public override void OnAdOpened()
        {

        }

        public override void OnAdClosed()
        {
            if (AdClosedAction != null)
            {
                AdClosedAction();
                return;
            }
        }

        public override void OnAdLeftApplication()
        {
        }
    }

}
