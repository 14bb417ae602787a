/*
 * Drives the home page: a flow list of categories, a search box over sayings, a saying-of-the-day
 * panel, a rating prompt and adverts. The constructor loads Categories, then Sayings built from
 * them, then the filtered category list, and localizes control text. Tapping a category stores it
 * in lastCat and goes through ShowAdvert. Navigation to SayingsList happens in AdvertClosed,
 * either directly or when the interstitial's OnClosed event fires. Static flags keep advert,
 * banner, first-run and notification state across page instances for the life of the process.
 */
using System;

using Xamarin.Forms;

using AskGoogleHome.Helpers;

namespace AskGoogleHome
{
    public partial class CategoryList : ContentPage
    {
        MainAppPage parentMD;

        Categories categories;
        Category lastCat;
        Sayings sayings;

        /// <summary>
        /// Shared by every page instance. Null means adverts are off or unavailable, and ShowAdvert
        /// then goes straight to the list.
        /// </summary>
        public static IAdMobDisplay adverts;
        static bool firstRun = true;
        /// <summary>
        /// Starts true, so SetUpNotifications does nothing until Handle_DailyClicked clears it.
        /// </summary>
        static bool notificationsLoaded = true;
        static bool advertShown = false;
        static bool bannerShown = false;

        RatingManager rateMananger;
        RateState rateintInteraction;

        public CategoryList(MainAppPage p)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            if (Device.RuntimePlatform == Device.iOS)
            {
                ISafeRegion safeArea = DependencyService.Get<ISafeRegion>();
                if (safeArea != null)
                    safeArea.SetSafeRegion(this, true);
            }

            parentMD = p;
            categories = new Categories(GlobalSettings.ResourceImagePrefix);

            // Sayings is built from categories before CategoriesWithSayings runs, and that call
            // filters by each category's SayingCount at that moment.
            sayings = new Sayings(categories);
            flowListCategories.FlowItemsSource = categories.CategoriesWithSayings();

            NavigationPage.SetBackButtonTitle(this, LocalizedStrings.GetLocalString("Back"));

            this.Appearing += Handle_Appearing;


            try
            {
                if (Helpers.Settings.AdvertsRemoved == false)
                {
                    if (adverts == null)
                        adverts = DependencyService.Get<IAdMobDisplay>();

                    if (adverts != null)
                    {
                        // AdvertClosed is how a tapped category reaches its list once an
                        // interstitial is dismissed. Each constructed page adds its own handler.
                        adverts.OnClosed += AdvertClosed;
                        adverts.CacheInterstitial();
                    }

                    if (adverts != null)
                    {
                        boxBanner.MinimumHeightRequest = adverts.GetBannerAdvertHeight();
                        boxBanner.HeightRequest = adverts.GetBannerAdvertHeight();
                    }
                }
                else
                {
                    // With adverts removed, the static reference is cleared, so ShowAdvert
                    // navigates without an interstitial.
                    adverts = null;
                    boxBanner.IsVisible = false;
                    boxBanner.IsEnabled = false;
                }

            }
            catch (Exception e)
            {
                
            }

            try
            {
                // The texts set in XAML are used as keys and replaced by their localized strings.
                // A failure anywhere in this block stops the remaining replacements.
                lblSaying.Text = sayings.GetRandomSaying().Text;
                lblSayingOfDay.Text = LocalizedStrings.GetLocalString(lblSayingOfDay.Text);
               btnRemoveAdverts.Text = LocalizedStrings.GetLocalString(btnRemoveAdverts.Text);
                btnDailySaying.Text = LocalizedStrings.GetLocalString(btnDailySaying.Text);
               btnCancelSearch.Text = LocalizedStrings.GetLocalString (btnCancelSearch.Text);
                txtSearch.Placeholder =  LocalizedStrings.GetLocalString(txtSearch.Placeholder);

            }
            catch (Exception e1)
            {
               
            }

            //It is all set up now so let's do a ratings check
            rateMananger = new RatingManager ();
            // Rating takes priority: if the rating panel shows, the saying-of-day panel is hidden.
            panelRate.IsVisible= rateMananger.CheckRating ();
            if (panelRate.IsVisible)
                panelSayingOfDay.IsVisible = false;

            lblRateTitle.Text = LocalizedStrings.GetLocalString(lblRateTitle.Text);
            lblRatePrompt.Text = LocalizedStrings.GetLocalString(lblRatePrompt.Text);
            btnRateYes.Text = LocalizedStrings.GetLocalString(btnRateYes.Text);
            btnRateNo.Text = LocalizedStrings.GetLocalString(btnRateNo.Text);

        }
            
        void Handle_Appearing(object sender, EventArgs e)
        {
            IStatusBar statBar = DependencyService.Get<IStatusBar>();
            if (statBar != null)
                statBar.SetLightMode(true);
                
            // The ad banner strip is shown only on appearances after the first, so it stays hidden
            // on initial launch.
            if (!firstRun && !advertShown && !Helpers.Settings.AdvertsRemoved)
                stkAdBanner.IsVisible = true;
            
            if (firstRun)
            {
                firstRun = false;
            }

            //for iOS I need to set up a banner for display
            if (Device.RuntimePlatform == Device.iOS && !Helpers.Settings.AdvertsRemoved && !bannerShown)
            {
                // bannerShown is static, so the iOS banner is added once per process however many
                // times the page appears.
                adverts.AddBannerAdvert (-1);
                bannerShown = true;
               
            }
               
            SetUpNotifications();
        }

		public void SetUpNotifications()
		{
			
			if (Helpers.Settings.NotificationsEnabled && notificationsLoaded == false)
            {
				//do for the next 30 days
	            for (int id = 0; id < 30; id++)
				{
                    //one a day, stopping after 30 days so the user has to open the app to get more
                    Plugin.LocalNotifications.CrossLocalNotifications.Current.Show("Today's Alexa Command", GlobalSettings.ShareDevicePrompt + ", " + sayings.GetRandomSaying().Text, 100 + id, DateTime.Now.AddDays(1 + id));
				}

                Plugin.LocalNotifications.CrossLocalNotifications.Current.Show("Tap for Alexa Commands", "You have received 30 Alexa Commands of the day, if you would like to continue to recevie more then please tap and open the App!", 200, DateTime.Now.AddDays(30));

				// Set only after scheduling, so later appearances do not schedule the batch again
				// until Handle_DailyClicked resets it.
				notificationsLoaded = true;
            }            
        }

        /// <summary>
        /// Clears the selection straight away so no row stays highlighted. Taps are handled in
        /// Handle_ItemTapped.
        /// </summary>
        void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

		async void Handle_ItemTapped (object sender, ItemTappedEventArgs e)
        {
			// lastCat must be set before ShowAdvert, because AdvertClosed navigates to it, whether
			// it runs now or when the advert closes.
			lastCat = (Category)e.Item;
			ShowAdvert (lastCat);
		}


        void ShowMenu_Clicked(object sender, System.EventArgs e)
		{	
			parentMD.IsPresented = true;
		}


		/// <summary>
		/// Bypasses ShowAdvert and opens the Your Sayings list directly. lastCat is updated as
		/// well.
		/// </summary>
		public async void NaviagteToYourSayings()
		{		
			lastCat = categories.CategoryYourSayings;

			SayingsList sayingLister = new SayingsList (categories.CategoryYourSayings, this.sayings, this);
			await Navigation.PushAsync (sayingLister);

		}

        void Handle_DailyClicked(object sender, EventArgs e)
        {
            //register user to do notifications
            ILocalNotifications notDep = DependencyService.Get<ILocalNotifications>();
            if (notDep != null)
                notDep.AskForLocalNotifications();

            // Clearing the flag before calling SetUpNotifications makes it schedule a fresh 30-day
            // batch each time the button is used.
            notificationsLoaded = false;
            AskGoogleHome.Helpers.Settings.NotificationsEnabled = true;


            panelSayingOfDay.IsVisible = false;
            SetUpNotifications();
        }

        /// <summary>
        /// A first yes asks for a store rating and moves to rateRespondedLike. A later yes records
        /// positive feedback in that state, or negative feedback after a first no, and hides the
        /// panel.
        /// </summary>
        void RateLove_Clicked(object sender, EventArgs e)
        {
            if (rateintInteraction == RateState.rateRespondedLike)
            {
                rateMananger.FeedbackPositive();
                panelRate.IsVisible = false;
            }
            else if (rateintInteraction == RateState.rateRespondedNotLike)
            {
                rateMananger.FeedbackNegative();
                panelRate.IsVisible = false;
            }
            else
            {
                lblRatePrompt.Text = LocalizedStrings.GetLocalString("Would you mind rating our App, it only takes 1 second?");
                btnRateYes.Text = LocalizedStrings.GetLocalString("Sure");
                btnRateNo.Text = LocalizedStrings.GetLocalString("No Thanks");

                rateintInteraction = RateState.rateRespondedLike;
            }
        }

        /// <summary>
        /// A first no (state rateNotAsked) asks for feedback instead and moves to
        /// rateRespondedNotLike. Any other no just hides the panel without recording feedback.
        /// </summary>
        void RateNot_Clicked(object sender, EventArgs e)
        {
            if (rateintInteraction == RateState.rateNotAsked)
            {
                lblRatePrompt.Text = LocalizedStrings.GetLocalString("Would you mind giving us feedback to improve?");
                btnRateYes.Text = LocalizedStrings.GetLocalString("Sure");
                btnRateNo.Text = LocalizedStrings.GetLocalString("No Thanks");


                rateintInteraction = RateState.rateRespondedNotLike;
            }
            else
            {
                panelRate.IsVisible = false;
            }
        }

        void CloseSayingOfDay_Clicked(object sender, EventArgs e)
        {
            panelSayingOfDay.IsVisible = false;
        }

        public void ShowSayingOfDay ()
        {
            panelSayingOfDay.IsVisible = true;
        }

        /// <summary>
        /// Focusing the search box swaps the category grid for the sayings list.
        /// HandleCancel_Clicked swaps them back.
        /// </summary>
        void Handle_Focused(object sender, FocusEventArgs e)
        {
            btnCancelSearch.IsVisible = true; 
            flowListCategories.IsVisible = false;
            tblSayings.IsVisible = true;
        }

		void Handle_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (txtSearch.Text.Length > 0)
			{
				var matchSayings = sayings.SayingsForSearch (txtSearch.Text);

				tblSayings.ItemsSource = matchSayings;
			}
			else
				tblSayings.ItemsSource = null;
		}

		void HandleCancel_Clicked(object sender, System.EventArgs e)
		{
			txtSearch.Text = "";
			btnCancelSearch.IsVisible = false;
			flowListCategories.IsVisible = true;
			tblSayings.IsVisible = false;
		}

        void Handle_Clicked(object sender, System.EventArgs e)
        {
            parentMD.HandleIAP();
        }


        /// <summary>
        /// Acts only once AdvertsRemoved is true. It hides the banner areas, removes the native
        /// banner and clears the static adverts, so later taps skip interstitials.
        /// </summary>
        public void HideAdvert()
        {
            //remove the advert, now we have purchased it
            if (Helpers.Settings.AdvertsRemoved == true)
            {
                stkAdBanner.IsVisible = false;
                boxBanner.IsVisible = false;

                //remove the banner advert
                if (adverts != null)

                {
                    adverts.RemoveBannerAdvert();
                    adverts = null;
                }
            }
        }


		public void ShowAdvert(Category cat)
		{
			// Your Sayings never gets an interstitial. Navigation happens immediately, as it also
			// does when adverts is null.
			if (adverts == null || (cat != null && (cat.Title == LocalizedStrings.GetLocalString(GlobalSettings.YourSayings)))) //don't run advert on Your Sayings
            {
            	AdvertClosed();
				return;
			}
            
			// When the interstitial shows, navigation waits for the OnClosed event wired in the
			// constructor. If it cannot show, navigation happens now so the tap is not lost.
			if (adverts.ShowInterstitial() == false)
			{
            	AdvertClosed();
			}
		}

        public async void AdvertClosed()
        {
			// Opens the list for lastCat, so it relies on the last tap or NaviagteToYourSayings
			// having set it.
			SayingsList sayingLister = new SayingsList (lastCat, sayings, this);
			await Navigation.PushAsync (sayingLister);
        }
    }
}
