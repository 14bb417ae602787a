/*
 * Platform contract to read and set the current culture.
 */
using System.Globalization;

namespace AskGoogleHome
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();

        void SetLocale(CultureInfo ci);
    }
}
