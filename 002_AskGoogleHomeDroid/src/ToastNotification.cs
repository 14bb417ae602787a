/*
 * Shows a long toast on the application context, so the purchase and rating code can report
 * messages without an activity reference.
 */
using Android.Content;
using Android.Widget;
using AskGoogleHome;
using AskGoogleHome.Droid;
using Xamarin.Forms;

namespace AskGoogleHome.Droid
{
    public static class ToastNotification
    {
        public static void TostMessage(string message)
        {
            Toast.MakeText(Android.App.Application.Context, message, ToastLength.Long).Show();
        }
    }
}
