/*
 * A page for creating or editing one of the user's own sayings, working on a shared Sayings
 * collection. The one-argument constructor opens it in new mode: the delete controls are hidden
 * and the title reads New Saying. The two-argument constructor binds an existing Saying and loads
 * its text into the editor. Done rejects empty text, strips double quotes, then either appends
 * through addSaying or overwrites the bound Saying's Text. It then persists yourList with
 * WriteYourSayings and pops back. Delete removes the bound Saying from yourList, persists the list
 * and pops.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using DLToolkit.Forms.Controls;
using FFImageLoading.Forms;

namespace AskGoogleHome
{
	public partial class AddEditSaying : ContentPage
	{
		/// <summary>
		/// SetupUI reads this flag to hide the delete controls and pick the title, so both
		/// constructors set it before calling SetupUI.
		/// </summary>
		bool newSaying;
		/// <summary>
		/// The one-argument constructor never assigns this, so it is only read on the edit and
		/// delete paths.
		/// </summary>
		Saying saying;
		Sayings sayings;

		public AddEditSaying (Sayings s)
		{
			InitializeComponent ();
			sayings = s;
			newSaying = true;
			SetupUI ();
		}

		public AddEditSaying (Sayings s, Saying edit)
		{
			InitializeComponent ();

			sayings = s;
			newSaying = false;
			SetupUI ();

			// Pass in cell to edit data

			saying = edit;
			// The editor is filled only after SetupUI has run, so the title and button visibility
			// are already settled.
			this.editorSaying.Text = saying.Text;


		}

		private void SetupUI ()
		{
			NavigationPage.SetHasNavigationBar (this, false);

			// On iOS the safe-region adjustment is applied only when a platform ISafeRegion
			// implementation is registered; with none registered the step is skipped.
			if (Device.RuntimePlatform == Device.iOS) {
				ISafeRegion safeRegion = DependencyService.Get<ISafeRegion> ();
				if (safeRegion != null) {
					safeRegion.SetSafeRegion (this, true);
				}
			}

			if (newSaying) {
				btnDelete.IsVisible = false;
				imgDeleteBtn.IsVisible = false;

			}
			lblTitle.Text = newSaying ? LocalizedStrings.GetLocalString("New Saying"): LocalizedStrings.GetLocalString("Edit Saying");
		}

		void HandleBack_Clicked (object sender, EventArgs e)
		{
			Navigation.PopAsync ();
		}

		void HandleDonePress (object sender, EventArgs e)
		{
			// Null or empty text only shows an alert; nothing is saved and the page stays open.
			if (string.IsNullOrEmpty(editorSaying.Text))
			{
				if (Device.RuntimePlatform == Device.iOS)
				{
					this.DisplayAlert(LocalizedStrings.GetLocalString(GlobalSettings.ShareAppTitleiOS), LocalizedStrings.GetLocalString("Please add some text"), LocalizedStrings.GetLocalString("OK"));
				}
				else
				{
					this.DisplayAlert(LocalizedStrings.GetLocalString(GlobalSettings.ShareAppTitleAndroid), LocalizedStrings.GetLocalString("Please add some text"), LocalizedStrings.GetLocalString("OK"));
				}
			} else {
				// Update
				// Remove any quote marks
				editorSaying.Text = editorSaying.Text.Replace("\"", "");

				if (newSaying) {
					sayings.addSaying (editorSaying.Text);
					sayings.WriteYourSayings ();
					Navigation.PopAsync ();
				} else {
					// The Saying object is updated in place rather than replaced, so
					// WriteYourSayings persists the change as long as this object is in yourList.
					saying.Text = editorSaying.Text;
					sayings.WriteYourSayings ();
					Navigation.PopAsync ();
				}

			}
		}

		void HandleDeletePress (object sender, EventArgs e)
		{
			// The Saying is removed by reference, so only that exact object leaves yourList before
			// the list is rewritten to Settings.
			sayings.yourList.Remove(saying);
			sayings.WriteYourSayings ();
			Navigation.PopAsync ();
		}

		void Handle_Completed (object sender, EventArgs e)
		{
		}
	}
}
