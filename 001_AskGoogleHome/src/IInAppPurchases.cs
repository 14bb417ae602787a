/*
 * Platform contract for buying or restoring advert removal, calling MainAppPage back.
 */
namespace AskGoogleHome
{
    public interface IInAppPurchases
    {
        void SetupCallBack(MainAppPage m);

        void BuyRemoveAdverts();

        void RestoreRemoveAdverts();

        string GetPurchasePrompt();
    }
}
