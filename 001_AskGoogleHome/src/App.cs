using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Globalization;
using AskGoogleHome;

namespace AskGoogleHome
{
    public partial class App : Application
    {
        /// <summary>
        /// Single shared instance of the first page, reachable from anywhere in the app.
        /// </summary>
        public static Page RootPage;

        public App()
        {
            InitializeComponent();

            CultureInfo ci = null;

            // Culture is resolved only on iOS and Android; on any other platform ci stays null and
            // MainAppPage receives null.
            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
                DependencyService.Get<ILocalize>().SetLocale(ci); // set the Thread for locale-aware methods
            }

            // FlowListView must be initialised before any page that uses it is constructed, so
            // this precedes MainAppPage.
            DLToolkit.Forms.Controls.FlowListView.Init();
            RootPage = new MainAppPage(ci);
            MainPage = RootPage;
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
