/*
 * Supplies the app's ILocalize service on Android through the assembly's Dependency attribute.
 * GetCurrentCultureInfo turns Java's default locale into a .NET culture, and SetLocale applies a
 * culture to the calling thread's formatting and resource lookup.
 */
using System.Globalization;
using System.Threading;
using AskGoogleHome.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(Localize))]
namespace AskGoogleHome.Droid
{
    public class Localize : ILocalize
    {
        /// <summary>
        /// The device language, e.g. Android's "de_DE" as "de-DE".
        /// </summary>
        public CultureInfo GetCurrentCultureInfo()
        {
            return new CultureInfo(Java.Util.Locale.Default.ToString().Replace("_", "-"));
        }

        public void SetLocale(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }
    }
}
