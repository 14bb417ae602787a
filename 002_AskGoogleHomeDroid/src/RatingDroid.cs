/*
 * Lets the user send feedback by e-mail or rate the app in the store, both through Android
 * intents. SupportRating checks whether any installed activity can open the store link. Callers
 * can use it to hide the rating option when PerformRating would do nothing.
 */
using System;
using Android.Content.PM;
using Android.Net;
using AskGoogleHome;
using AskGoogleHome.Droid;
using Xamarin.Forms;
using Exception = System.Exception;

[assembly: Dependency(typeof(RatingDroid))]
namespace AskGoogleHome.Droid
{
    public class RatingDroid : IRating
    {
        public RatingDroid()
        {
        }

        /// <summary>
        /// Explicit interface implementation, so it is callable only through an IRating reference.
        /// </summary>
        void IRating.PerformFeedback()
        {
            // Via mail
            var email = new Android.Content.Intent(Android.Content.Intent.ActionSend);
            email.PutExtra(Android.Content.Intent.ExtraEmail, new string[] { "feedback@contact.example" });
            email.PutExtra(Android.Content.Intent.ExtraSubject, "Commands for Alexa Feedback");
            // The message/rfc822 type targets e-mail apps; with none installed, StartActivity
            // throws and a toast is shown instead.
            email.SetType("message/rfc822");
            try
            {
                Forms.Context.StartActivity(email);
            }
            catch (Exception)
            {
                ToastNotification.TostMessage("No e-mail app found to send feedback");
            }
        }

        public void PerformRating()
        {
            // Via the store
            var context = Android.App.Application.Context;
            var packageName = context.PackageName;
            // The store link is built from the running package name, so it points at this app's
            // own listing.
            var uri = Android.Net.Uri.Parse("market://details?id=" + packageName);
            var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
            intent.AddFlags(Android.Content.ActivityFlags.NewTask);
            // If no store app can open the link, the failure is swallowed and nothing happens.
            try
            {
                Forms.Context.StartActivity(intent);
            }
            catch (Exception)
            {
            }
        }

        public bool SupportRating()
        {
            var context = Android.App.Application.Context;
            var packageName = context.PackageName;
            var uri = Android.Net.Uri.Parse("market://details?id=" + packageName);
            var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
            intent.AddFlags(Android.Content.ActivityFlags.NewTask);
            var pm = Forms.Context.PackageManager;
            // True when at least one activity resolves the same intent that PerformRating starts.
            if (pm.QueryIntentActivities(intent, 0).Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
