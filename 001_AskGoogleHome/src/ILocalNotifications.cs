/*
 * Platform contract with a single call asking for local notifications.
 */
namespace AskGoogleHome
{
    public interface ILocalNotifications
    {
        void AskForLocalNotifications();
    }
}
