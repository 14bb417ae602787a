/*
 * Holds app-wide tuning values as static fields: display titles, advert unit ids, embedded
 * resource name prefixes, store product ids, share and configuration links, and the saying-of-day
 * bound. Most per-platform values come in iOS and Android pairs, so code reads the field for the
 * running platform. The fields are static and not readonly, so other code can reassign them at
 * runtime. The empty constructor sets nothing.
 */
namespace AskGoogleHome
{
    /// <summary>
    /// This is used to hold globally used app tuning parameters
    /// </summary>
    public class GlobalSettings
    {
        public GlobalSettings()
        {
        }

        /// <summary>
        /// Titles are also lookup keys. MainAppPage passes them through
        /// LocalizedStrings.GetLocalString, so a translation file must contain this exact English
        /// text for them to be translated.
        /// </summary>
        public static string AppTitleFulliOS = "Ask Alexa";
        public static string AppTitleFullAndroid = "Ask for Alexa";

        public static string AppConfigTitle = "Configure Alexa";

        // Android
        public static string AdMobAndroidAppKey = "YOUR_ADMOB_ANDROID_APP_ID";
        public static string AdMobAndroidBanner = "YOUR_ADMOB_ANDROID_BANNER_UNIT_ID";
        public static string AdMobAndroidInterstitial = "YOUR_ADMOB_ANDROID_INTERSTITIAL_UNIT_ID";

        // iOS
        public static string AdMobiOSAppKey = "YOUR_ADMOB_IOS_APP_ID";
        public static string AdMobiOSBanner = "YOUR_ADMOB_IOS_BANNER_UNIT_ID";
        public static string AdMobiOSInterstitial = "YOUR_ADMOB_IOS_INTERSTITIAL_UNIT_ID";

        // static resources
        public static string ResourceImagePrefix = "AskGoogleHome.Images.";

        // store product ids
        public static string RemoveAdvertsIAPProductIDAndroid = "com.rtaapps.askforalexa.removeadverts";
        public static string RemoveAdvertsIAPProductIDiOS = "com.dorlatix.askalexaapp.removeadverts";


        // data file paths
        public static string DataFilePathCategory = "AskGoogleHome.DataFiles.DataCategories";
        public static string DataFilePathSayings = "AskGoogleHome.DataFiles.DataSayings";

        // App locale strings
        public static string AppTextFilePath = "AskGoogleHome.Helpers.";

        // all apps link
        public static string AllAppsLinkAndroid = "https://play.google.com/store/apps/developer?id=DRALADEX+Apps+Ltd";

        // share links
        public static string ShareAppLinkiOS = "https://apps.apple.com/gb/app/ask-for-amazon-alexa-app/id1174507869";
        public static string ShareAppLinkAndroid = "https://play.google.com/store/apps/details?id=com.rtaapps.askforalexa";
        public static string ShareDevicePrompt = "Alexa";
        public static string ShareDeviceWakeWord = "Alexa";
        public static string ShareAppTitleiOS = "Ask Alexa";
        public static string ShareAppTitleAndroid = "Ask for Alexa";

        // Favourites Name - this is localisable so cannot be checked at runtime
        public static string Favourites = "Favorites";

        // your sayings
        public static string YourSayings = "Your Sayings";
        public static string NewSayings = "New Sayings";

        // control for saying of day
        public static int LastHighestSayingID = 1141;

        // configure Alexa app
        public static string ConfigLinkiOS = "https://appsto.re/gb/KLhr4.i";
        /// <summary>
        /// LaunchConfigure in MainAppPage picks ConfigLinkiOS on iOS and this link on Android, then
        /// hands it to the platform launcher.
        /// </summary>
        public static string ConfigLinkAndroid = "https://play.google.com/store/apps/details?id=com.amazon.dee.app";
    }
}
