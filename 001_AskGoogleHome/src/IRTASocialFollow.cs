/*
 * Platform contract that opens social pages, the app list, or URLs.
 */
namespace AskGoogleHome
{
    public interface IRTASocialFollow
    {
        void ShowFacebookPage();

        void ShowAllDRALADEXApps();

        void ShowTwitterPage();

        void LaunchOtherApp(string url);
    }
}
