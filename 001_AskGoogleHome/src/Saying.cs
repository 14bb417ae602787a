/*
 * Holds one saying with its category, favourite and new flags, and derives the icon names from
 * those flags. IsYourSaying compares Category with the localized Your Sayings title, which the
 * first constructed instance caches in a static field.
 */
using System.Xml.Serialization;

using Xamarin.Forms;
using AskGoogleHome.Helpers;

using X = Xamarin.Forms;

namespace AskGoogleHome
{
	public class Saying
	{
        public string Category { get; set; }
		public int ID {get;set;}
		public string Text {get;set;}

		public bool Fav { get; set; }
		static string favImageSelected = "FavSet.png";
		static string favImageNotSelected = "FavUnSet.png";

		public string FavImageName { get { return Fav ? favImageSelected : favImageNotSelected ; } }

		public bool New { get; set; }
		static string newImageSelected = "NewIcon.png";	    

        static string your = null;


        public Saying ()
        {

            if (your == null)
            {
                your = LocalizedStrings.GetLocalString (GlobalSettings.YourSayings);
            }
        }

		public string NewImageName { get { return New ? newImageSelected : ""; } }

        public bool IsYourSaying { get { return (Category == your); } }

    }
}
