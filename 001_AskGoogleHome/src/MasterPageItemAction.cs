/*
 * Actions a side-menu item carries, and MainAppPage's tap handler switches on these values.
 */
namespace AskGoogleHome
{
    public enum MasterPageItemAction
    {
        IAP = 0,
        FB = 1,
        DRALADEX = 2,
        TOD = 3,
        ADD = 4,
        CFG = 5,
        PRI = 6
    }
}
