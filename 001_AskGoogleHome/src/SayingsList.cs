/*
 * Shows the sayings of one Category, fetched from a shared Sayings object through
 * SayingsForCategory. The user can favourite, share or speak a saying, and in the Your Sayings
 * category can also add, edit or delete one. The category title decides which extra controls and
 * instruction text appear. Each change goes through Sayings, and the list is then fetched again:
 * on Appearing (after returning from AddEditSaying), after a delete, and after a favourite toggle
 * inside Favourites.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Plugin.Share;
using AskGoogleHome.Helpers;
using Plugin.TextToSpeech;
using Plugin.TextToSpeech.Abstractions;

namespace AskGoogleHome
{
	public partial class SayingsList : ContentPage
	{
		public Category currentCategory;
		protected CategoryList _cl;
		public Sayings sayings;
		static bool firstRun = true;

		public SayingsList (Category c, Sayings say, CategoryList cl)
		{
			NavigationPage.SetHasNavigationBar (this, false);
			currentCategory = c;
			_cl = cl;
			sayings = say;
			// The named controls exist only after InitializeComponent, so every control assignment
			// below must follow it.
			InitializeComponent ();
			this.Title = c.Title;
			NavigationPage.SetBackButtonTitle(this, LocalizedStrings.GetLocalString("Cancel"));
			if (Device.RuntimePlatform == Device.iOS) {
				ISafeRegion safeRegion = DependencyService.Get<ISafeRegion> ();
				if (safeRegion != null) {
					safeRegion.SetSafeRegion (this, true);
				}
			}

			// Appearing also fires on the first display, so the list built below is fetched a
			// second time then. That is harmless, and it picks up edits made in AddEditSaying.
			this.Appearing += Handle_Appearing;

			List<Saying> d = sayings.SayingsForCategory(currentCategory.Title);
			tblSayings.ItemsSource = d;
			lblCategory.Text = c.Title;
			imgCategory.Source = c.ImageResource;
			hdrColour.BackgroundColor = c.BackgroundColor;
			this.BackgroundColor = c.BackgroundColor;
			// The instruction text is shown only when the category has no sayings.
			lblInstructions.IsVisible = d.Count == 0;

			// When adverts are shown, space for the banner is reserved at the height
			// CategoryList.adverts reports. Otherwise the placeholder is hidden and disabled.
			if (!Settings.AdvertsRemoved) {
				boxBanner.MinimumHeightRequest = CategoryList.adverts.GetBannerAdvertHeight();
				boxBanner.HeightRequest = CategoryList.adverts.GetBannerAdvertHeight();
			} else {
				boxBanner.IsVisible = false;
				boxBanner.IsEnabled = false;
			}

			// The return skips the Favourites check below. Only this category shows the Add
			// button.
			if (c.Title == LocalizedStrings.GetLocalString(GlobalSettings.YourSayings)) {
				lblInstructions.Text = LocalizedStrings.GetLocalString("Here you can add your own Sayings and share them with your friends. Click Add top right to add a Saying.");
				btnAdd.IsVisible = true;
				imgAddBtn.IsVisible = true;
				return;
			}
			if (c.Title == LocalizedStrings.GetLocalString(GlobalSettings.Favourites)) {
				lblInstructions.Text = LocalizedStrings.GetLocalString("Add or share your favourite sayings here. Simply select one of the saying categories, and then click on the star next to a favourite saying. Your favourite sayings will then be stored here for quick reference.");
			}
		}

		private async void Add_Clicked (object sender, EventArgs e)
		{
			AddEditSaying aes = new AddEditSaying (sayings);
			await Navigation.PushAsync(aes);
		}
		private void Fav_Clicked (object sender, EventArgs e)
		{
			var b = sender as Button;

			// The button's CommandParameter carries the Saying of its row.
			Saying s = b.CommandParameter as Saying;
			// AddToFavourites and RemoveFromFavourites also set Fav, update the favourites count
			// and rewrite Settings.Favourites. The assignments here only make the new state
			// explicit.
			if (s.Fav) {
				s.Fav = false;
				sayings.RemoveFromFavourites(s);
			} else {
				s.Fav = true;
				sayings.AddToFavourites(s);
			}
			// Replace ImageSource -- obtain values from attached saying from b (button) (parent (grid)(first child))
			(((Grid)b.Parent).Children[0] as FFImageLoading.Forms.CachedImage).Source = s.FavImageName;

			// IF favs category, refresh list to show its changed data (remove from list)
			if (currentCategory.Title == LocalizedStrings.GetLocalString(GlobalSettings.Favourites)) {
				// Inside Favourites, a saying that was just unstarred drops out of the refetched
				// list. Nulling ItemsSource first makes the view discard the old rows.
				tblSayings.ItemsSource = null;
				List<Saying> d = sayings.SayingsForCategory(currentCategory.Title);
				tblSayings.ItemsSource = d;
				lblInstructions.IsVisible = d.Count == 0;
			}

		}
		private void Share_Clicked (object sender, EventArgs e)
		{
			var b = sender as Button;
			Saying s = b.CommandParameter as Saying;
			string link = "";
			string title = "";

			// The built text is the localised prompt and device name, a full stop and a CRLF, then
			// the wake word, a comma and the saying text.
			string t = LocalizedStrings.GetLocalString ("Try saying this to your") + " " + 
			           LocalizedStrings.GetLocalString(GlobalSettings.ShareDevicePrompt)+".\r\n" +
					   LocalizedStrings.GetLocalString(GlobalSettings.ShareDeviceWakeWord) + ", "+
			           s.Text;

			// Each platform gets its own store link and share title. Any platform other than iOS
			// uses the Android values.
			if (Device.RuntimePlatform == Device.iOS) {
				link = GlobalSettings.ShareAppLinkiOS;
				title = GlobalSettings.ShareAppTitleiOS;
			} else {
				link = GlobalSettings.ShareAppLinkAndroid;
				title = GlobalSettings.ShareAppTitleAndroid;
			}

			CrossShare.Current.Share (new Plugin.Share.Abstractions.ShareMessage { Title = title, Text = t, Url = link });
		}

		private void Handle_Appearing (object sender, EventArgs e)
		{
			// Back from Add or Edit Saying: show the list as it is now.
			Refresh();
			IStatusBar sb = DependencyService.Get<IStatusBar>();
			if (sb != null)
			{
				// Light or dark status-bar content is chosen from the category's background colour
				// through MakeItLight.
				sb.SetLightMode(sb.MakeItLight(currentCategory.BackgroundColor));
			}
		}

		private void HandleAddAction()
		{
		}

		private void Refresh()
		{
			// For Your Sayings, SayingsForCategory returns yourList itself, the same reference
			// each time. Resetting to null first forces the view to read the changed list again.
			this.tblSayings.ItemsSource = null;
			List<Saying> d = sayings.SayingsForCategory(currentCategory.Title);
			this.tblSayings.ItemsSource = d;
			lblInstructions.IsVisible = d.Count == 0;
		}

		async void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
		{
			// Only entries in Your Sayings open the editor. In other categories the selection is
			// cleared so the row does not stay highlighted.
			if (currentCategory.Title == LocalizedStrings.GetLocalString(GlobalSettings.YourSayings)) {
				var s = e.Item as Saying;
				AddEditSaying aes = new AddEditSaying(sayings, s);
				await Navigation.PushAsync(aes);
			} else {
				// Deselect it
				tblSayings.SelectedItem = null;
			}
		}


		void Handle_BackClicked (object sender, EventArgs e)
		{
			Navigation.PopAsync (true);
		}

		void Handle_SpeakClicked (object sender, EventArgs e)
		{
			var b = sender as Button;
			Saying s = b.CommandParameter as Saying;

			// Unlike the share text, the wake word here is used as stored, without going through
			// LocalizedStrings.
			string speak = GlobalSettings.ShareDeviceWakeWord + "," + s.Text;
		
			// Change rate to be quicker depending on application iOS typically is much faster
			float rate = 1.0f;
			if (Device.OS == TargetPlatform.iOS) {
				rate = 0.5f;
			}
			else if (Device.OS == TargetPlatform.Android) {
				rate = 0.7f;
			}

			// The call passes no locale, a pitch of 0.8, the platform rate chosen above and full
			// volume.
			CrossTextToSpeech.Current.Speak(speak, null, 0.8f, rate, 1);
		}

		async void Handle_DeleteClicked (object sender, EventArgs e)
		{
			// The Saying comes from the context MenuItem's CommandParameter. After it is removed
			// and persisted, Refresh shows the shorter list at once.
			Saying s = ((MenuItem)sender).CommandParameter as Saying;
			sayings.yourList.Remove(s);
			sayings.WriteYourSayings();
			Refresh();

		}
	}
}
