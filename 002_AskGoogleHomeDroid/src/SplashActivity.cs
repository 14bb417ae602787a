/*
 * Launcher activity shown with the splash theme that starts MainActivity straight away. The start
 * is made from a task begun in OnResume. NoHistory keeps the splash off the back stack once the
 * main activity is up.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Support.V7.App;
using Android.Graphics;
using Color = Android.Graphics.Color;

namespace AskGoogleHome.Droid
{
    [Activity(Theme = "@style/MyTheme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : AppCompatActivity
    {
        /// <summary>
        /// Log tag built from the class name.
        /// </summary>
        static readonly string TAG = "X:" + typeof(SplashActivity).Name;

        public override void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            base.OnCreate(savedInstanceState, persistentState);
            Log.Debug(TAG, "SplashActivity.OnCreate");
        }

        protected override void OnResume()
        {
            base.OnResume();

            Task startupWork = new Task(() =>
            {
                SimulateStartup();
            });

            // The launch runs as a separate task rather than inline in OnResume.
            startupWork.Start();
        }

        /// <summary>
        /// Left empty so Back does nothing while the splash is showing.
        /// </summary>
        public override void OnBackPressed()
        {
        }

        async void SimulateStartup()
        {
            StartActivity(new Intent(Android.App.Application.Context, typeof(MainActivity)));
        }
    }
}
