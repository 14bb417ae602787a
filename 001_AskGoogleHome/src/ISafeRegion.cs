/*
 * Platform contract that switches the safe region for a content page.
 */
namespace AskGoogleHome
{
    public interface ISafeRegion
    {
        void SetSafeRegion(Xamarin.Forms.ContentPage p, bool b);
    }
}
