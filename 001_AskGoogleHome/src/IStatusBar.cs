/*
 * Platform contract for status bar light mode, given a colour or flag.
 */
using Xamarin.Forms;

namespace AskGoogleHome
{
    public interface IStatusBar
    {
        bool MakeItLight(Color c);

        void SetLightMode(bool on);
    }
}
