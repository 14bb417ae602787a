/*
 * Builds the category tiles from a locale-specific CSV embedded in the assembly. Categories reads
 * the resource and parses one category per line. It remembers the three special categories (your,
 * favourite, new) by matching titles against localized strings, sorts with CategoryComparer and
 * wraps the result in a TrulyObservableCollection. CategoriesWithSayings later filters that
 * collection by SayingCount and sorts it again. ImageResourceExtension lets XAML name embedded
 * images.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.ComponentModel;
using System.Globalization;

using DLToolkit.Forms.Controls;
using FFImageLoading.Forms;
using Plugin.Settings;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AskGoogleHome.Helpers;
using System.Reflection;

namespace AskGoogleHome
{
	public class Category : INotifyPropertyChanged
	{
		public string Title { get; set; }
		public Color BackgroundColor { get; set; }
		public string ImageName { get; set; }
		public bool NewSayings { get; set; }

		/// <summary>
		/// Only this property raises PropertyChanged, so bound views refresh when a count changes
		/// but not when the other properties are reassigned.
		/// </summary>
		public int SayingCount { get { return _SayingCount; } set { _SayingCount = value; 
																						if (PropertyChanged != null) PropertyChanged ("SayingCount", new PropertyChangedEventArgs ("SayingCount"));						
																						}}
		int _SayingCount;
		
		static string newImageSelected = "NewIcon.png";

		public string NewImageName { get { return NewSayings ? newImageSelected : ""; } }

		public ImageSource ImageResource 
        {
            // A new ImageSource is created from the embedded resource on every read, so ImageName
            // must be a full resource name, such as the prefix plus file name built in Categories.
            get { return ImageSource.FromResource(ImageName); }
        }

		public event PropertyChangedEventHandler PropertyChanged;
	}

	public class Categories
	{
		string locale;

		public TrulyObservableCollection<Category> CategoryList = new TrulyObservableCollection<Category> ();
		public Category CategoryYourSayings;
		public Category CategoryFavSayings;
		public Category CategoryNewSayings;


		public Categories (string imgResourcePrefix)
		{
			List <Category> list = new List<Category> ();
			// Only EN and DE have data files. Any other language, e.g. FR, falls back to EN,
			// giving a resource named DataFilePathCategory + "-EN.csv".
			locale = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToUpper ();
			if (locale != "EN" && locale != "DE") locale = "EN";

			string fileData = "";
			// If the resource is missing or unreadable, the exception is swallowed, fileData stays
			// empty and the collection ends up empty.
			try 
			{	
				var assembly = typeof (CategoryList).GetTypeInfo ().Assembly;

				using (StreamReader sr = new StreamReader (assembly.GetManifestResourceStream (GlobalSettings.DataFilePathCategory + "-" + locale + ".csv"))) 
				{
					fileData = sr.ReadToEnd ();
				}

			} catch (Exception) {				
				//nothing
			}


			string fav = LocalizedStrings.GetLocalString(GlobalSettings.Favourites); // might as well start with it
			string your = LocalizedStrings.GetLocalString(GlobalSettings.YourSayings);
			string newS = LocalizedStrings.GetLocalString(GlobalSettings.NewSayings);

			if (fileData.Length > 0)
			{
				//confirm that it at least ends in a \r, add one if not.
				if (!fileData.EndsWith ("\r"))
					fileData += "\r";

				//get rid of 1st (headings) line.
				if (fileData.StartsWith ("Category")) 
				{
					fileData = fileData.Substring(fileData.IndexOf("\r") + 1);
				}

				//now parse out the data
				int cutPoint = fileData.IndexOf("\r");

				// Each line is Title,colour,image. For example, "Music,#FF0000,music" gives comma1
				// 5 and comma2 13, so Title is "Music", BackgroundColor comes from "#FF0000" and
				// ImageName is prefix + "music.png". Everything after the second comma goes into
				// the image name.
				string curCat = fileData.Substring(0, cutPoint);
				// cutPoint sits on the \r that ends curCat. The loop stops at the first empty line
				// or when the text runs out.
				while (curCat.Length > 0 && cutPoint > 0)
				{
					int comma1 = curCat.IndexOf (",");
					int comma2 = curCat.IndexOf (",", comma1 + 1);

					Category newCat = new Category ();

					newCat.Title = curCat.Substring (0, comma1);
					string cols = curCat.Substring (comma1 + 1, comma2 - comma1 - 1);
					newCat.BackgroundColor = Color.FromHex (cols);	
					newCat.ImageName = imgResourcePrefix + curCat.Substring (comma2 + 1) + ".png";

					// Special categories are found by localized title, so CSV titles must match
					// those strings exactly. If one is absent, its field stays null.
					if (newCat.Title == fav)
						CategoryFavSayings = newCat;
					if (newCat.Title == your)
						CategoryYourSayings = newCat;
					if (newCat.Title == newS)
						CategoryNewSayings = newCat;		


					list.Add (newCat);
					// Step past the \r to the start of the next line. The trailing \r added above
					// means the IndexOf below always finds one.
					cutPoint++;
					if (cutPoint >= fileData.Length)
						break;
					
					int newLinePlace = fileData.IndexOf("\r", cutPoint) + 1;
					curCat = fileData.Substring (cutPoint, newLinePlace - cutPoint -1);
					cutPoint = newLinePlace - 1;
				}
			}
							

			//sort of the list
			list.Sort (new CategoryComparer ());

			//and set up the observable collection (bit of a bodge this...)
			this.CategoryList = new TrulyObservableCollection<Category>(list);
		}

		public List<Category> CategoriesWithSayings()
		{
			List<Category> newList = new List<Category> ();

			string fav = LocalizedStrings.GetLocalString(GlobalSettings.Favourites); // might as well start with it
			string your = LocalizedStrings.GetLocalString(GlobalSettings.YourSayings); 
			string newS = LocalizedStrings.GetLocalString(GlobalSettings.NewSayings); 

			foreach (Category cat in this.CategoryList) 
			{
				// SayingCount is read as it stands at call time. A category with a zero count is
				// dropped unless it is one of the three special categories.
				if (cat.SayingCount > 0 || cat.Title == fav || cat.Title == your || cat.Title == newS)
					newList.Add (cat);
			}

			//sort it
			newList.Sort (new CategoryComparer ());	
			return newList;
		}
	}
	/// <summary>
	/// Pins your sayings first, then favourites, then new, ahead of other titles, which are ordered
	/// by string comparison.
	/// </summary>
	public class CategoryComparer : IComparer<Category>
	{
		string fav = LocalizedStrings.GetLocalString (GlobalSettings.Favourites);
		string your = LocalizedStrings.GetLocalString (GlobalSettings.YourSayings);
		string newS = LocalizedStrings.GetLocalString(GlobalSettings.NewSayings);

		public int Compare (Category x, Category y)
		{
			//special case: your sayings always come first, then fav sayings, then new, then everything else
			string xStr;
			string yStr;

			// Special titles are swapped for the keys AAA1 to AAA3, so they sort in that order
			// before titles that compare after "AAA3".
			if (x.Title == your)
				xStr = "AAA1";
			else if (x.Title == fav)
				xStr = "AAA2";
			else if (x.Title == newS)
				xStr = "AAA3";
			else 
				xStr = x.Title;

			if (y.Title == your)
				yStr = "AAA1";
			else if (y.Title == fav)
				yStr = "AAA2";
			else if (y.Title == newS)
				yStr = "AAA3";
			else 
				yStr = y.Title;
			
			return xStr.CompareTo (yStr);
		}
	}


	/// <summary>
	/// ContentProperty lets XAML give the resource name as the extension's positional value.
	/// ProvideValue turns it into an embedded-resource ImageSource, or null when no name is set.
	/// </summary>
	[ContentProperty ("Source")]
	public class ImageResourceExtension : IMarkupExtension
	{
		public string Source { get; set; }

		public object ProvideValue (IServiceProvider serviceProvider)
		{
			if (Source == null)
				return null;

			return ImageSource.FromResource (Source);
		}
	}
}
