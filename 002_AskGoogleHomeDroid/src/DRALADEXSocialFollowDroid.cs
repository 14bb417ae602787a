/*
 * Opens external pages by handing a URI to Android as a view intent, letting the system pick the
 * app that handles it. ShowFacebookPage first tries the Facebook app scheme. If starting that
 * activity throws, it falls back to the same page in the browser.
 */
using System;
using Android.Gms.Ads;
using Android.OS;
using AskGoogleHome;
using Plugin.InAppBilling.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(AskGoogleHome.Droid.DRALADEXSocialFollowDroid))]
namespace AskGoogleHome.Droid
{
    public class DRALADEXSocialFollowDroid : IRTASocialFollow
    {
        public DRALADEXSocialFollowDroid()
        {
        }

        public void LaunchOtherApp(string url)
        {
            var uri = Android.Net.Uri.Parse(url);
            var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
            // Started from the Forms context; a URL that no installed app can handle makes
            // StartActivity throw to the caller.
            Forms.Context.StartActivity(intent);
        }

        public void ShowAllDRALADEXApps()
        {
            var uri = Android.Net.Uri.Parse(GlobalSettings.AllAppsLinkAndroid);
            var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
            Forms.Context.StartActivity(intent);
        }

        public void ShowFacebookPage()
        {
            try
            {
                // First I try to call facebook if installed            
                var uri = Android.Net.Uri.Parse("fb://page/100000000000000");
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
                // NewTask is added so the Facebook page opens in its own task.
                intent.AddFlags(Android.Content.ActivityFlags.NewTask);
                Forms.Context.StartActivity(intent);
            }
            catch (Exception)
            {
                //if facebook is not installed then opens it in the browser    
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse("https://www.facebook.com/100000000000000"));
                // The browser fallback runs only when the app-scheme start threw; an exception
                // here is not caught.
                Forms.Context.StartActivity(intent);
            }
        }

        public void ShowTwitterPage()
        {
        }
    }
}
