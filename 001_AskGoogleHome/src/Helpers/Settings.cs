/*
 * Wraps the Plugin.Settings key-value store in typed static properties for favourites, advert
 * state, user sayings, rating prompts and notifications. Each getter asks CrossSettings.Current
 * for the value under a fixed key and falls back to the matching default when that key has never
 * been written. Each setter adds or overwrites the key. YourSayingsNextValue differs from the rest
 * because reading it also writes, advancing a stored counter.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace AskGoogleHome.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Fetched from CrossSettings.Current on every access rather than cached, so every property
        /// goes through the plugin's current instance.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        #region Setting Constants

        /// <summary>
        /// Key strings are each value's stored identity. Changing one leaves the old value
        /// unreachable, and the property reads its default again.
        /// </summary>
        private const string FavKey = "FavKey";
        private static readonly string FavDefault = string.Empty;

        private const string RemovedAdverts = "com.dorlatix.askalexaapp.removeadvertsstate";
        private static readonly bool RemovedDefault = false;

        private const string AdMobAdvertsKey = "com.dorlatix.askalexaapp.useadmob";
        /// <summary>
        /// On a fresh store AdvertsRemoved reads false and AdMobAdverts reads true until something
        /// writes them.
        /// </summary>
        private static readonly bool AdMobDefault = true;

        private const string YourSayingsKey = "YourSayings";
        private static readonly string YourSayingsDefault = string.Empty;

        /// <summary>
        /// Stores the raw counter, starting at 0. The 1000 offset is added only when
        /// YourSayingsNextValue is read.
        /// </summary>
        private const string YourSayingsNextValueKey = "YourSayingsValue";
        private static readonly int YourSayingsNextValueDefault = 0;

        private const string RatingCountKey = "RatingCount";
        private static readonly int RatingCountDefault = 0;

        private const string AskForRatingKey = "AskedRating";
        private static readonly bool AskForRatingDefault = false;

        private const string NotificationsEnabeldKey = "NotificationEnabled";
        private static readonly bool NotificationsEnabledDefault = false;

        #endregion

        public static string Favourites
        {
            get { return AppSettings.GetValueOrDefault(FavKey, FavDefault); }
            set { AppSettings.AddOrUpdateValue(FavKey, value); }
        }

        public static bool AdvertsRemoved
        {
            get { return AppSettings.GetValueOrDefault(RemovedAdverts, RemovedDefault); }
            set { AppSettings.AddOrUpdateValue(RemovedAdverts, value); }
        }

        public static bool AdMobAdverts
        {
            get { return AppSettings.GetValueOrDefault(AdMobAdvertsKey, AdMobDefault); }
            set { AppSettings.AddOrUpdateValue(AdMobAdvertsKey, value); }
        }

        public static string YourSayings
        {
            get { return AppSettings.GetValueOrDefault(YourSayingsKey, YourSayingsDefault); }
            set { AppSettings.AddOrUpdateValue(YourSayingsKey, value); }
        }

        public static int YourSayingsNextValue
        {
            get
            {
                // Reading allocates an id. The counter is incremented and saved through the
                // setter, and the getter returns 1000 plus the new count. From a fresh store the
                // first read saves 1 and returns 1001, and the next saves 2 and returns 1002.
                // Every read, even one whose result is discarded, uses up an id.
                var nextVal = AppSettings.GetValueOrDefault(YourSayingsNextValueKey, YourSayingsNextValueDefault);

                nextVal++;

                YourSayingsNextValue = nextVal;

                return 1000 + nextVal;
            }
            // Writes the counter as given, so assigning 5 makes the next read return 1006.
            set { AppSettings.AddOrUpdateValue(YourSayingsNextValueKey, value); }
        }

        public static int RatingCount
        {
            get { return AppSettings.GetValueOrDefault(RatingCountKey, RatingCountDefault); }
            set { AppSettings.AddOrUpdateValue(RatingCountKey, value); }
        }

        public static bool AskedRating
        {
            get { return AppSettings.GetValueOrDefault(AskForRatingKey, AskForRatingDefault); }
            set { AppSettings.AddOrUpdateValue(AskForRatingKey, value); }
        }

        public static bool NotificationsEnabled
        {
            get { return AppSettings.GetValueOrDefault(NotificationsEnabeldKey, NotificationsEnabledDefault); }
            set { AppSettings.AddOrUpdateValue(NotificationsEnabeldKey, value); }
        }
    }
}
