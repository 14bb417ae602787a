/*
 * Checks the data and settings rules against the app's classes directly rather than through the
 * screen. It covers categories read from CSV and their order, parsing of sayings, favourites and
 * own sayings kept in Settings, translation lookup and the rating counter. Most tests seed
 * Settings first and then build Categories and Sayings, which read that state. The translation
 * test swaps a private static field by reflection and puts it back in a finally block, so later
 * tests stay in English.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AskGoogleHome.Helpers;
using Xamarin.Forms;
using Xunit;

namespace AskGoogleHome.Tests
{
    /// <summary>
    /// The rules the jobs rest on: reading the data, the category order, favourites, your sayings,
    /// translations and the rating count.
    /// </summary>
    public class RuleTests
    {
        public RuleTests()
        {
            Phone.Reset();
        }

        [Fact]
        public void CategoriesAreReadFromTheirCsvWithTheSpecialOnesFirst()
        {
            // The argument is prepended to each category's image file name, as the music image
            // shows.
            var categories = new Categories("Prefix.");

            // The three special categories come first, then the rest alphabetically.
            Assert.Equal(new[] { "Your Sayings", "Favorites", "New Sayings", "Jokes", "Music", "Shopping", "Sports", "Weather" }, categories.CategoryList.Select(c => c.Title));
            var music = categories.CategoryList[4];
            Assert.Equal(Color.FromHex("#3366CC"), music.BackgroundColor);
            Assert.Equal("Prefix.music.png", music.ImageName);
            // The favourite and new categories are the very objects in the list, so counts set on
            // them show there too.
            Assert.Same(categories.CategoryList[1], categories.CategoryFavSayings);
            Assert.Same(categories.CategoryList[2], categories.CategoryNewSayings);
        }

        [Fact]
        public void CategoryOrderPutsTheSpecialTitlesBeforeEvenEarlierOnes()
        {
            // Alphabetically Animals would precede Favorites, but the comparer still puts the
            // three special titles first, in this fixed order.
            var list = new[] { "Zoo", "New Sayings", "Animals", "Favorites", "Your Sayings" }.Select(t => new Category { Title = t }).ToList();
            list.Sort(new CategoryComparer());
            Assert.Equal(new[] { "Your Sayings", "Favorites", "New Sayings", "Animals", "Zoo" }, list.Select(c => c.Title));
        }

        [Fact]
        public void SayingsAreReadWhateverTheLineBreaksUntilAMalformedRow()
        {
            // Rows end in "\n", "\r" or "\r\n". A quoted field keeps its comma, and spaces are
            // trimmed. The header yields no saying, and reading stops at "no id here", so 1004 is
            // lost.
            Settings.YourSayings = "Category,ID,Text\nYour Sayings,1001,First\rYour Sayings,1002,\"Quoted, with a comma\"\r\nYour Sayings,1003,  Trimmed  \nno id here\nYour Sayings,1004,Lost\n";
            var categories = new Categories("");
            var sayings = new Sayings(categories);

            Assert.Equal(new[] { "First", "Quoted, with a comma", "Trimmed" }, sayings.yourList.OrderBy(s => s.ID).Select(s => s.Text));
            // Sayings are listed by descending ID, so 3, 2, 1.
            Assert.Equal(new[] { 3, 2, 1 }, sayings.SayingsForCategory("Music").Where(s => s.ID < 100).Select(s => s.ID));
            Assert.Equal(2, categories.CategoryList.Single(c => c.Title == "Weather").SayingCount);
            // New Sayings gets its own list, here IDs 1143 and 1142.
            Assert.Equal(new[] { 1143, 1142 }, sayings.SayingsForCategory("New Sayings").Select(s => s.ID));
            Assert.True(categories.CategoryList.Single(c => c.Title == "Jokes").NewSayings);
            Assert.False(categories.CategoryList.Single(c => c.Title == "Weather").NewSayings);
        }

        [Fact]
        public void FavouritesAreKeptAsCommaWrappedIds()
        {
            // Favourites are stored as IDs with a comma before and after each.
            Settings.Favourites = ",2,5,";
            var categories = new Categories("");
            var sayings = new Sayings(categories);
            // The favourites list comes out as 5 then 2.
            Assert.Equal(new[] { 5, 2 }, sayings.SayingsForCategory("Favorites").Select(s => s.ID));
            Assert.Equal(2, categories.CategoryFavSayings.SayingCount);

            Settings.Favourites = "";
            var twelve = new Saying { ID = 12 };
            var three = sayings.sayingList.Single(s => s.ID == 3);
            sayings.AddToFavourites(twelve);
            sayings.AddToFavourites(three);
            // Starting from "", adding 12 gives ",12," and adding 3 gives ",12,3,".
            Assert.Equal(",12,3,", Settings.Favourites);
            Assert.True(sayings.IsFavourite("12"));
            // "2" is not found, although "2," occurs inside ",12,", because the leading comma is
            // part of the match.
            Assert.False(sayings.IsFavourite("2"));

            sayings.RemoveFromFavourites(twelve);
            Assert.Equal(",3,", Settings.Favourites);
            sayings.RemoveFromFavourites(three);
            // Removing the last ID leaves "", not ",".
            Assert.Equal("", Settings.Favourites);
            Assert.Equal(0, categories.CategoryFavSayings.SayingCount);
            Assert.False(three.Fav);
        }

        [Fact]
        public void YourSayingsGetIdsFrom1001AndComeBackFromSettings()
        {
            var sayings = new Sayings(new Categories(""));
            // Own sayings are numbered from 1001 upward.
            Assert.Equal(1001, sayings.addSaying("One").ID);
            Assert.Equal(1002, sayings.addSaying("Two, with a comma").ID);
            sayings.WriteYourSayings();

            var categories = new Categories("");
            var again = new Sayings(categories);
            // A fresh Sayings reads the written rows back newest first, with the comma in the text
            // kept.
            Assert.Equal(new[] { "Two, with a comma", "One" }, again.SayingsForCategory("Your Sayings").Select(s => s.Text));
            Assert.All(again.yourList, s => Assert.True(s.IsYourSaying));
            Assert.Equal(2, categories.CategoryYourSayings.SayingCount);
            // Numbering continues after the highest ID read back.
            Assert.Equal(1003, again.addSaying("Three").ID);
        }

        [Fact]
        public void TranslationsMatchQuotedAndPlainRowsIgnoringCase()
        {
            LocalizedStrings.GetLocalString("");
            var locale = typeof(LocalizedStrings).GetField("locale", BindingFlags.NonPublic | BindingFlags.Static);
            locale.SetValue(null, "DE");
            try
            {
                // Reloads the table for the locale that was just set.
                LocalizedStrings.RefreshLangauge();
                Assert.Equal("Würdest du unsere App bewerten, es dauert nur 1 Sekunde?", LocalizedStrings.GetLocalString("Would you mind rating our App, it only takes 1 second?"));
                Assert.Equal("Abbrechen", LocalizedStrings.GetLocalString("Cancel"));
                // Lookup ignores case.
                Assert.Equal("Abbrechen", LocalizedStrings.GetLocalString("CANCEL"));
                // A text missing from the table comes back unchanged.
                Assert.Equal("Not in the table", LocalizedStrings.GetLocalString("Not in the table"));
            }
            finally
            {
                // Restored even when an assertion fails, so other tests keep English.
                locale.SetValue(null, "EN");
            }
        }

        [Fact]
        public void RatingCountsOnlyAfterAdvertsWereRemovedAndAsksOnce()
        {
            Phone.Start();
            var rating = new RatingManager();
            // Before adverts are removed, CheckRating neither asks nor counts.
            Assert.False(rating.CheckRating());
            Assert.Equal(0, Settings.RatingCount);

            Settings.AdvertsRemoved = true;
            // The count goes 1 to 4 and the fourth call asks. The fifth call neither asks nor
            // counts, so the count stays at 4.
            Assert.Equal(new[] { false, false, false, true, false }, Enumerable.Range(0, 5).Select(_ => rating.CheckRating()).ToArray());
            Assert.Equal(4, Settings.RatingCount);
        }
    }
}
