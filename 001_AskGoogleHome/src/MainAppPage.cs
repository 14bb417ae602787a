/*
 * Builds the root master-detail page, with a side menu of localised MasterPageItem entries and a
 * detail NavigationPage wrapping a CategoryList. Menu taps are dispatched on each item's action,
 * either to platform services fetched from DependencyService or to the shared CategoryList. Advert
 * removal runs as a round trip. The constructor registers this page with the purchase service,
 * HandleIAP offers buy or restore, and the service later calls IAPCallBack, which hides the advert
 * once the stored AdvertsRemoved flag is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AskGoogleHome
{
    public partial class MainAppPage : MasterDetailPage
    {
        /// <summary>
        /// Null when no platform implementation is registered, and every use in this class checks
        /// for that first.
        /// </summary>
        private IInAppPurchases iap;

        /// <summary>
        /// Created at the end of the constructor and shared by the tap handler and IAPCallBack.
        /// Taps are ignored while it is null.
        /// </summary>
        private CategoryList catHome;

        public List<MasterPageItem> menuList { get; set; }

        public CultureInfo ci;

        public MainAppPage(CultureInfo _ci)
        {
            InitializeComponent();

            try
            {
                ci = _ci;
            }
            catch (Exception)
            {
                ci = null;
            }

            // DependencyService.Get returns null when nothing is registered. Passing this page
            // lets the purchase service reach IAPCallBack later.
            iap = DependencyService.Get<IInAppPurchases>();

            if (iap != null)
            {
                iap.SetupCallBack(this);
            }

            menuList = new List<MasterPageItem>();

            // The title text also serves as the key into the localisation table, so each
            // platform's title is translated separately.
            if (Device.RuntimePlatform == Device.iOS)
            {
                lblApptitle.Text = LocalizedStrings.GetLocalString(GlobalSettings.AppTitleFulliOS);
            }
            else
            {
                lblApptitle.Text = LocalizedStrings.GetLocalString(GlobalSettings.AppTitleFullAndroid);
            }

            // build the menu
            menuList.Add(new MasterPageItem(LocalizedStrings.GetLocalString("Remove Adverts"), "SideMenuIAP.png", MasterPageItemAction.IAP));

            if (Device.RuntimePlatform == Device.iOS)
            {
                menuList.Add(new MasterPageItem(LocalizedStrings.GetLocalString("Like us on Facebook"), "SideMenuFacebook.png", MasterPageItemAction.FB));
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                menuList.Add(new MasterPageItem(LocalizedStrings.GetLocalString("See all our Apps"), "SideMenuDRALADEX.png", MasterPageItemAction.DRALADEX));
            }

            menuList.Add(new MasterPageItem(LocalizedStrings.GetLocalString("Todays Saying"), "SideMenuToday.png", MasterPageItemAction.TOD));

            menuList.Add(new MasterPageItem(LocalizedStrings.GetLocalString("Add Saying"), "SideMenuAdd.png", MasterPageItemAction.ADD));

            if (Device.RuntimePlatform == Device.iOS)
            {
                menuList.Add(new MasterPageItem(LocalizedStrings.GetLocalString(GlobalSettings.AppConfigTitle), "SideMenuAppStore.png", MasterPageItemAction.CFG));
            }

            menuList.Add(new MasterPageItem(LocalizedStrings.GetLocalString("Privacy Policy"), "SideMenuPrivacy.png", MasterPageItemAction.PRI));

            // set the data source for the menu
            navigationDrawerList.ItemsSource = menuList;

            // The detail is set last, after the menu list is bound. The NavigationPage gives
            // CategoryList its own navigation stack with white bar text.
            catHome = new CategoryList(this);
            NavigationPage mainPage = new NavigationPage(catHome);
            mainPage.BarTextColor = Color.White;
            this.Detail = mainPage; // this is for the popout menu
        }  // constructor()


        /// <summary>
        /// Clears the selection so no row stays highlighted and the same row can be tapped again.
        /// The clear raises ItemSelected once more with null, which just clears again. The real
        /// work happens in Handle_ItemTapped.
        /// </summary>
        void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            MasterPageItem menuOption = (MasterPageItem)e.Item;

            if (catHome != null)
            {
                // Each handled action runs and then closes the drawer by clearing IsPresented. An
                // action with no case leaves the drawer open.
                switch (menuOption.Action)
                {
                    // Launch about page on Facebook
                    case MasterPageItemAction.FB:
                        DependencyService.Get<IRTASocialFollow>().ShowFacebookPage();
                        IsPresented = false;
                        break;

                    // Launch page for the DRALADEX apps on Google Play
                    case MasterPageItemAction.DRALADEX:
                        DependencyService.Get<IRTASocialFollow>().ShowAllDRALADEXApps();
                        IsPresented = false;
                        break;

                    case MasterPageItemAction.IAP:
                        HandleIAP();
                        IsPresented = false;
                        break;

                    case MasterPageItemAction.CFG:
                        LaunchConfigure();
                        IsPresented = false;
                        break;

                    case MasterPageItemAction.ADD:
                        catHome.NaviagteToYourSayings();
                        IsPresented = false;
                        break;

                    case MasterPageItemAction.TOD:
                        catHome.ShowSayingOfDay();
                        IsPresented = false;
                        break;

                    // Launch generic policy page
                    case MasterPageItemAction.PRI:
                        DependencyService.Get<IRTASocialFollow>().LaunchOtherApp("http://www.appmaker.example/privacy-policy.html");
                        IsPresented = false;
                        break;
                }
            }
        }

        // from click
        public async void HandleIAP()
        {
            if (iap != null)
            {
                // The choice is matched by comparing the returned text with the same prompt
                // strings. Cancel, or dismissing the sheet, matches neither, so nothing is bought
                // or restored.
                string[] choices = { iap.GetPurchasePrompt(),
                                     LocalizedStrings.GetLocalString("Restore Previous Purchase") };

                var action = await DisplayActionSheet(LocalizedStrings.GetLocalString("Remove Adverts"),
                                                      LocalizedStrings.GetLocalString("Cancel"),
                                                      null,
                                                      choices);

                if (action == iap.GetPurchasePrompt())
                {
                    iap.BuyRemoveAdverts();
                }
                else if (action == LocalizedStrings.GetLocalString("Restore Previous Purchase"))
                {
                    iap.RestoreRemoveAdverts();
                }
            }
        }

        // from purchase complete
        public void IAPCallBack()
        {
            // Acts only on the stored AdvertsRemoved flag, not on any purchase result. The flag
            // must already be true when the service calls back, or the advert stays.
            if (Helpers.Settings.AdvertsRemoved)
            {
                catHome.HideAdvert();
            }
        }

        // from click
        private void LaunchConfigure()
        {
            // Stays empty on platforms other than iOS and Android and is passed on as an empty
            // string.
            var linkToSite = "";

            if (Device.RuntimePlatform == Device.iOS)
            {
                linkToSite = GlobalSettings.ConfigLinkiOS;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                linkToSite = GlobalSettings.ConfigLinkAndroid;
            }

            DependencyService.Get<IRTASocialFollow>().LaunchOtherApp(linkToSite);
        }
    }
}
