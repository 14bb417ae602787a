using System.Collections.Generic;
using System;
using System.Text;
using System.Reflection;
using System.IO;
using AskGoogleHome.Helpers;
using System.Globalization;

namespace AskGoogleHome
{
	/// <summary>
	/// Holds the bundled sayings (sayingList) and the user's own (yourList), and keeps category
	/// counts and the comma-delimited favourites string in Settings in step with them.
	/// </summary>
	public class Sayings
	{
		
		protected string locale;
		protected Categories cat;
		public List<Saying> sayingList = new List<Saying>();
		public List<Saying> yourList = new List<Saying>();

		public Sayings(Categories catList)
		{
			// Only EN and DE tables are bundled; any other UI language falls back to EN so the
			// resource name always has a table to match.
			locale = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.ToUpper();
			if (locale != "EN" && locale != "DE") {
				locale = "EN";
			}

			var assembly = typeof(CategoryList).GetTypeInfo().Assembly;
			Stream stream = assembly.GetManifestResourceStream(GlobalSettings.DataFilePathSayings + "-" + locale + ".csv");

			string text = "";
			try
			{
				using (var reader = new System.IO.StreamReader(stream))
				{
					text = reader.ReadToEnd();
				}
			}
			catch (Exception ex)
			{
				// On a missing or unreadable resource the constructor returns early, leaving cat
				// null and both lists empty.
				return;
			}
			cat = catList;
			cat.CategoryFavSayings.SayingCount = 0;

			LoadSayingsFromString(text, sayingList, catList);
			SetupFavorites(sayingList);

		
			// Counts sayings above the last seen ID, assuming bundled IDs run 1..Count; e.g. 120
			// sayings with LastHighestSayingID 100 gives 20.
			cat.CategoryNewSayings.SayingCount = sayingList.Count-GlobalSettings.LastHighestSayingID;

			// Your list
			text = Settings.YourSayings;

			LoadSayingsFromString(text, yourList, catList);
			SetupFavorites(yourList);

		
			// Runs after both lists load so categories holding new sayings get flagged.
			PopulateCategoryNewFromSayingsNew();

			catList.CategoryYourSayings.SayingCount = yourList.Count;

		}

		public void PopulateCategoryNewFromSayingsNew()
		{
			foreach (Saying s in sayingList) {
				if (s.New) {
					foreach (Category c in cat.CategoryList) {
						if (c.Title == s.Category) {
							c.NewSayings = true;
							break;
						}
					}
				}
			}
		}

		public List<Saying> SayingsForCategory(string cat)
		{
			List<Saying> sl = new List<Saying>();

			// Favourites, Your Sayings and New are matched by localized title; any other title
			// filters sayingList by its Category text.
			if (cat == LocalizedStrings.GetLocalString(GlobalSettings.Favourites)) {
				// Favs--get from Settings and load from main list
				string favs = Settings.Favourites;
				foreach (Saying s in sayingList) {
					// Commas on both sides stop a partial match, so ID 2 is not found inside
					// ",12,".
					if (favs.IndexOf("," + s.ID.ToString()+",") >= 0) {
						sl.Add(s);
					}
				}
				foreach (Saying s in yourList) {
					if (favs.IndexOf("," + s.ID.ToString() + ",") >= 0) {
						sl.Add(s);
					}
				}

			} else if (cat == LocalizedStrings.GetLocalString(GlobalSettings.YourSayings)) {
				// Our list
				sl = yourList;
            } else if (cat == LocalizedStrings.GetLocalString(GlobalSettings.NewSayings)) {
                // our list
                foreach (Saying s in sayingList) {
                    if (s.New == true) {
                        sl.Add(s);
                    }   
                }
            } else {
				// from regular list where category matches
				foreach (Saying s in sayingList) {
					if (s.Category == cat) {
						sl.Add(s);
					}
				}
			}

			return sl;
		}
		public List<Saying> SayingsForSearch(string text)
		{
			List<Saying> sl = new List<Saying>();

					foreach (Saying s in sayingList) {
						// Culture-aware, case-insensitive substring match over both lists.
						if (s.Text.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0) {
							sl.Add(s);
						}
					}
					foreach (Saying s in yourList) {
						if (s.Text.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0) {
							sl.Add(s);
						}
					}
		

			return sl;
		}

		protected void SetupFavorites(List<Saying> list)
		{
			// come up with list of favourite saying id e.g. 1,2,3,4.
			// Check each sayng ID against this list in the form ","+id.ToString()+","
			string favs = Settings.Favourites;
			foreach (Saying s in list) {
				// Set fav based on string index of this id, e.g. "1, 2, 3,4," fav appears at index 2, since "2, will occur 
				// within the search "1, 22, 32, 4," 

				s.Fav = favs.IndexOf("," + s.ID.ToString() + ",") >= 0;

				// Increment fav count if yes.
				if (s.Fav) {
					// Adds to the running count, so the constructor zeroes it before the first
					// call.
					cat.CategoryFavSayings.SayingCount++;
				}
			}
		}

		public bool IsFavourite(string s)
		{
			// Takes the ID as text and uses the same ",id," match as SetupFavorites.
			return Settings.Favourites.IndexOf("," + s + ",") >= 0;
		}

		public void AddToFavourites(Saying s)
		{
			var f = Settings.Favourites;
			if (f.Length > 0) {
				f = f + s.ID.ToString() + ",";
			} else {
				// An empty string starts with a leading comma so every stored ID stays wrapped,
				// e.g. ",5," then ",5,7,".
				f = "," + s.ID.ToString() + ",";
			}
			cat.CategoryFavSayings.SayingCount++;
			Settings.Favourites = f;
			s.Fav = true;
		}
		public void RemoveFromFavourites(Saying s)
		{
			var f = Settings.Favourites;
			cat.CategoryFavSayings.SayingCount--;
			// Remove id from the string. Do this via indexOf, get string of the 2 parts each side of part to delete...
			var index = f.IndexOf("," + s.ID.ToString() + ",");
			if (index >= 0) {
				// Drops the leading comma and the digits, keeping the trailing one: ",5,7," minus
				// 5 gives ",7,".
				f = f.Substring(0, index) + f.Substring(index + 1 + s.ID.ToString().Length);

				// String left should be ","" if it isn't reset to "" as no Favs..
				if (f.Length <= 2) {
					f = "";
					cat.CategoryFavSayings.SayingCount = 0;
				}
				Settings.Favourites = f;
			}
			s.Fav = false;
		}

		/// <summary>
		/// Load saying list from string
		/// </summary>
		/// <param name="text"></param>
		/// <param name="list"></param>
		private void LoadSayingsFromString(string text, List<Saying> list, Categories catList)
		{
			try {
				// Parse Sayings CSV file, line by line. Normalize the line returns first
				text = NormalizeLineBreaks (text);

				if (text.Length > 0) {
					// The line walk below needs every row, the last one too, to end in CRLF.
					if (!text.EndsWith("\r\n")) {
						text += "\r\n";
					}

					// Remove header line by looking for start of Category and jumping past the crlf.
					if (text.StartsWith ("Category")) {
						text = text.Substring (text.IndexOf ("\r\n")+2);
					}
					// Get first line
					var last = text.IndexOf("\r\n") + 1;
					int loc, comma, nextComma;
					String one = text.Substring(0, last - 1);
					// Each row is Category,ID,Text; only the first two commas split, so the text
					// may hold commas.
					while (one.Length > 0 && last > 0) {
			
						// now split
						comma = one.IndexOf(",");
						nextComma = one.IndexOf(",", comma + 1);
						Saying s = new Saying();
						s.Category = one.Substring(0, comma);
						s.ID = int.Parse(one.Substring(comma+1, nextComma-comma-1));
						s.Text = one.Substring(nextComma+1).Trim();

						// Often these are stored with quotes because they can contain commas. We don't want these speaking or visible on screen
						if (s.Text.StartsWith("\"")) {
							s.Text = s.Text.Substring(1);
						}
						if (s.Text.EndsWith("\"")) {
							s.Text = s.Text.Substring(0, s.Text.Length-1);
						}
					
						// Determine if new
						s.New = s.ID > GlobalSettings.LastHighestSayingID;

						list.Add(s);

						// inc counter for Category
						foreach (Category c in catList.CategoryList) {
							if (c.Title == s.Category) {
								c.SayingCount = c.SayingCount+1;
								break;
							}
						}

						// next line
						last = last + 1;
						// last steps past the LF of the row just read; the next row runs from there
						// to the next CRLF.
						if (last + 1 < text.Length) {
							loc = text.IndexOf ("\r\n", last) + 2;
							one = text.Substring (last, loc - last - 1);
							last = loc - 1;
						} else {
							break;
						}
					}

					// Sort by descending ID, so that new ones sway at the top
					list.Sort(SortByNewestID);

				}
			} catch (Exception e) {
				// A malformed row ends parsing silently; rows already added stay in the list.
				return;
			}
		}
		private int SortByNewestID(Saying a, Saying b) {
						// Reversed compare gives descending IDs, newest first.
						return b.ID.CompareTo (a.ID);
				}
		public Saying addSaying(string saying)
		{
			Saying s = new Saying();
			s.Category = LocalizedStrings.GetLocalString(GlobalSettings.YourSayings);
			s.Text = saying;
			// The ID comes from Settings.YourSayingsNextValue.
			s.ID = Settings.YourSayingsNextValue;

			yourList.Add(s);
			cat.CategoryYourSayings.SayingCount++;

			return s;
		}
		/// <summary>
		/// Write out from our list
		/// </summary>
		public void WriteYourSayings()
		{
			StringBuilder sb = new StringBuilder();
			foreach (Saying s in yourList) {
				sb.Append(s.Category);
				sb.Append(",");
				sb.Append(s.ID.ToString());
				sb.Append(",");
				sb.Append(s.Text);
				sb.Append("\r\n");
			}

			// Stored in the same Category,ID,Text CRLF format LoadSayingsFromString reads back.
			Settings.YourSayings = sb.ToString();
		}

		// Random one
		public Saying GetRandomSaying()
		{
			Random rnd = new Random ();

			// Guards rnd.Next against an empty list.
			if (sayingList.Count == 0)
			{
				return null;
			}
			return sayingList [rnd.Next (0, sayingList.Count)];
		}

	    /// <summary>
	    /// Turns lone CR, lone LF and CRLF all into CRLF, the only break the parser expects.
	    /// </summary>
	    public string NormalizeLineBreaks(string input)
	    {
	        StringBuilder builder = new StringBuilder((int)(input.Length*1.1));
	        bool skip = false;

	        foreach(var c in input)
	        {
	            if (skip)
	            {
	                skip = false;
	                // The LF of a CRLF pair is dropped because the CR already wrote the pair.
	                if (c == '\n')
	                    continue;
	            }

	            switch (c)
	            {
	                case '\n':
	                    builder.Append("\r\n");
	                    break;

	                case '\r':
	                    builder.Append("\r\n");
	                    skip = true;
	                    break;

	                default:
	                    builder.Append(c);
	                    break;
	            }
	        }
	        return builder.ToString();
	    }

	}
}
