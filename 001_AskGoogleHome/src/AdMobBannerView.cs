/*
 * Declares the advert contract a platform implements, covering interstitial caching, showing and
 * closing, banner height and placement, plus an empty banner view.
 */
using Xamarin.Forms;

namespace AskGoogleHome
{
    public delegate void AdMobInterstitalClosed();

    public interface IAdMobDisplay
    {
        event AdMobInterstitalClosed OnClosed;

        void CacheInterstitial();

        bool ShowInterstitial();

        int GetBannerAdvertHeight();

        void AddBannerAdvert(int y);

        void RemoveBannerAdvert();
    }

    public class AdMobBannerView : ContentView
    {
        public AdMobBannerView()
        {
        }
    }
}
