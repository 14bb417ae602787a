/*
 * Handles the single in-app product that removes adverts, using the InAppBilling plugin. Each
 * store operation is an async void method that connects, does its work and disconnects in finally.
 * Callers therefore cannot await it, and results arrive only as toasts, the AdvertsRemoved setting
 * and the page callback. The constructor starts loading product details, and the price stays
 * unknown until that finishes. SetupCallBack must be called with the page before a purchase or
 * restore, or the page is not told to drop the adverts.
 */
using Android.App;
using Android.Content;
using AskGoogleHome.Droid;
using AskGoogleHome.Helpers;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using System;
using System.Linq;
using Xamarin.Forms;

[assembly: Dependency(typeof(InAppPurchasesDroid))]
namespace AskGoogleHome.Droid
{
    public class InAppPurchasesDroid : IInAppPurchases
    {
        /// <summary>
        /// Page to notify after a successful purchase or restore; null until SetupCallBack runs.
        /// </summary>
        MainAppPage callback;
        string androidKey;
        /// <summary>
        /// Filled in by GetProducts; stays null if the store is unreachable or the lookup fails.
        /// </summary>
        private InAppBillingProduct iapRemoveAdverts;

        public InAppPurchasesDroid()
        {
            // Fire-and-forget: the constructor returns before the store replies.
            this.GetProducts();
        }

        public void BuyRemoveAdverts()
        {
            this.PurchaseProduct();
        }

        public string GetPurchasePrompt()
        {
            if (this.iapRemoveAdverts != null)
            {
                // For example, a localized price of 0.99 gives "Purchase Remove Advert (0.99)".
                return "Purchase Remove Advert (" + this.iapRemoveAdverts.LocalizedPrice + ")";
            }
            else
            {
                // Shown until product details have loaded, or when they could not be loaded.
                return "Puchase Remove Adverts";
            }
        }

        public void RestoreRemoveAdverts()
        {
            this.RestoreProducts();
        }

        public void SetupCallBack(MainAppPage m)
        {
            this.callback = m;
        }

        async void PurchaseProduct()
        {
            ToastNotification.TostMessage("(PurchaseProduct)");
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    //we are offline or can't connect, don't try to purchase
                    ToastNotification.TostMessage("Cannot Connect to Store (PurchaseProduct)");
                    return;
                }

                //try to purchase item
                var purchase = await billing.PurchaseAsync(GlobalSettings.RemoveAdvertsIAPProductIDAndroid, ItemType.InAppPurchase, "", null);
                // Only a null result and a Purchased state are handled; any other state ends with
                // no message.
                if (purchase == null)
                {
                    ToastNotification.TostMessage("Cannot Purchase the Product, usually due to no Purchase Method available (PurchaseProduct)");
                }
                else if (purchase.State == PurchaseState.Purchased)
                {
                    ToastNotification.TostMessage("Thank you for your purchase, it helps us to keep adding great new content to our App!");
                    // The flag is set whether or not a page callback exists.
                    Settings.AdvertsRemoved = true;
                    if (this.callback != null)
                    {
                        this.callback.IAPCallBack();
                    }
                    else
                    {
                        ToastNotification.TostMessage("Could not call back to remove the adverts");
                    }
                }
            }
            catch (InAppBillingPurchaseException)
            {
                //Couldn't purchase this product
                ToastNotification.TostMessage("Unable to Purchase the Product, this is usually because you have already purchased the product, so please try the Restore feature");
            }
            catch (Exception ex)
            {
                //Something else has gone wrong
                ToastNotification.TostMessage(ex.ToString());
            }
            finally
            {
                // Runs on every path, including the early return after a failed connect.
                await CrossInAppBilling.Current.DisconnectAsync();
            }
        }

        async void GetProducts()
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                string[] productIds = { GlobalSettings.RemoveAdvertsIAPProductIDAndroid };
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    //we are offline or can't connect, don't try to purchase
                    ToastNotification.TostMessage("Cannot Connect to Store for Product details (GetProducts)");
                    return;
                }

                var items = await billing.GetProductInfoAsync(ItemType.InAppPurchase, productIds);
                // Only one id is requested; the loop keeps whichever item comes last.
                foreach (var item in items)
                {
                    this.iapRemoveAdverts = item;
                }
            }
            catch (InAppBillingPurchaseException)
            {
            }
            catch (Exception)
            {
                //Something else has gone wrong
            }
            finally
            {
                // Disconnects even when the lookup failed or the connect returned false.
                await CrossInAppBilling.Current.DisconnectAsync();
            }
        }

        async void RestoreProducts()
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    //we are offline or can't connect, don't try to restore
                    ToastNotification.TostMessage("Cannot Connect to Store for Product details (RestoreProducts)");
                    return;
                }
                var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);


                // Restore succeeds when any owned in-app purchase carries the remove-adverts id; a
                // null list counts as no purchases.
                if (purchases != null && purchases.Any(p => p.ProductId == GlobalSettings.RemoveAdvertsIAPProductIDAndroid))
                {
                    Settings.AdvertsRemoved = true;
                    if (this.callback != null)
                    {
                        this.callback.IAPCallBack();
                    }
                    else
                    {
                        ToastNotification.TostMessage("Could not refresh after the Purchase");
                    }
                }
                else
                {
                    ToastNotification.TostMessage("No purchases found: " + purchases);
                }
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                // Errors from the restore are shown to the user in full as toasts.
                ToastNotification.TostMessage(purchaseEx.ToString());
            }
            catch (Exception ex)
            {
                ToastNotification.TostMessage(ex.ToString());
            }
            finally
            {
                await CrossInAppBilling.Current.DisconnectAsync();
            }
        }
    }
}
