/*
 * Drives the app end to end through the shared Phone. Each test sends typed commands (tap, hold,
 * type, back) and checks the returned text: whatever the app printed, such as adverts, toasts,
 * intents, notifications and speech, followed by the screen. Settings are written directly to seed
 * state before a start and read directly to check what was kept. The German test runs the launcher
 * as a separate process instead, feeding commands on standard input and splitting its output into
 * one screen per command.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using AskGoogleHome.Helpers;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using Xunit;

namespace AskGoogleHome.Tests
{
    /// <summary>
    /// One test a job, each from a freshly started app on an empty device.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this reset runs before each one: the
        /// app's data folder is deleted and the store's purchases and products are emptied.
        /// </summary>
        public JobTests()
        {
            Phone.Reset();
        }

        /// <summary>
        /// The search is ordinal, so culture rules cannot change a match. The result is the offset
        /// of the first occurrence, and a miss fails with the whole screen in the message.
        /// </summary>
        static int At(string screen, string text)
        {
            int at = screen.IndexOf(text, StringComparison.Ordinal);
            Assert.True(at >= 0, "not on the screen: " + text + "\n" + screen);
            return at;
        }

        /// <summary>
        /// Each text is searched only after the end of the previous match, so the texts must appear
        /// in this order without overlapping. For example, on "ab cd" with "ab" then "cd", the
        /// first match leaves from at 2, and "cd" is then found at 1 within " cd", leaving from at
        /// 5.
        /// </summary>
        static void InOrder(string screen, params string[] texts)
        {
            int from = 0;
            foreach (var text in texts)
                from += At(screen.Substring(from), text) + text.Length;
        }

        /// <summary>
        /// Without this record, purchase and restore report failure (see the adverts test); with
        /// it, both succeed.
        /// </summary>
        static void StoreHoldsThePurchase()
        {
            CrossInAppBilling.Current.Purchases.Add(new InAppBillingPurchase { ProductId = GlobalSettings.RemoveAdvertsIAPProductIDAndroid, State = PurchaseState.Purchased });
        }

        [Fact]
        public void StartShowsTheCategoryGridAndARandomSayingOfTheDay()
        {
            var screen = Phone.Start();

            // Sports must not appear here, although the rule tests show Categories reads it.
            InOrder(screen, "Your Sayings", "Favorites", "New Sayings", "Jokes", "Music", "Shopping", "Weather", "Saying of the Day");
            Assert.DoesNotContain("Sports", screen);
            // The saying of the day is the line after its heading. Quotes are stripped from the
            // sayings file, and the saying must match the last field of some row, with a comma
            // before it and the row end after it.
            var saying = screen.Substring(At(screen, "Saying of the Day")).Split('\n')[1];
            Assert.Contains("," + saying + "\r\n", File.ReadAllText("../../../../001_AskGoogleHome/src/DataFiles/DataSayings-EN.csv").Replace("\"", ""));
        }

        [Fact]
        public void OpeningACategoryShowsAnAdvertThenItsSayingsNewestFirst()
        {
            Phone.Start();

            var music = Phone.Run("tap Music");
            // The interstitial prints its own line before the screen, so it shows in the returned
            // text.
            Assert.Contains("advert: interstitial", music);
            // The sayings are listed newest first under the category title.
            InOrder(music, "Music", "Play the top songs of this week", "Play some jazz, then some blues", "What song is this", "Play some music");
            // Back returns to the start screen, whose search entry shows its placeholder in
            // parentheses.
            Assert.Contains("(Search)", Phone.Run("back"));

            var yours = Phone.Run("tap Your Sayings");
            // Your Sayings opens without an interstitial, unlike an ordinary category.
            Assert.DoesNotContain("advert:", yours);
            Assert.Contains("Here you can add your own Sayings", yours);
        }

        [Fact]
        public void SearchListsMatchingSayingsOfBothListsUntilCancelled()
        {
            // An own saying is seeded in the stored row form (category, ID, text, row end) before
            // the start reads it.
            Settings.YourSayings = "Your Sayings,1001,My own joke\r\n";
            Phone.Start();

            // Tapping the entry gives it focus, and type sets the text of the focused entry.
            var found = Phone.Run("tap (Search)", "type joke");
            // Each list row starts with "- ", so four matching sayings are listed, and the
            // category grid is gone.
            Assert.Equal(4, Regex.Matches(found, "- ").Count);
            Assert.Contains("- My own joke", found);
            Assert.DoesNotContain("Music", found);

            var back = Phone.Run("tap Cancel");
            Assert.Contains("Music", back);
            Assert.DoesNotContain("My own joke", back);
        }

        [Fact]
        public void AStarredSayingIsAFavouriteUntilUnstarredOnFavorites()
        {
            Phone.Start();
            // "2" picks the second empty star on the screen. Its saying is then stored as ID 3,
            // wrapped in commas, and its row shows the filled star image above the text.
            Assert.Contains("- <FavSet.png>\n    Play some jazz", Phone.Run("tap Music", "tap FavUnSet.png 2"));
            Assert.Equal(",3,", Settings.Favourites);

            // A new start reads the favourite back from settings.
            Phone.Start();
            var favorites = Phone.Run("tap Favorites");
            Assert.Contains("- <FavSet.png>\n    Play some jazz", favorites);

            var emptied = Phone.Run("tap FavSet.png");
            Assert.DoesNotContain("Play some jazz", emptied);
            Assert.Contains("Add or share your favourite sayings here.", emptied);
            // Removing the last favourite leaves an empty string, not a lone comma.
            Assert.Equal("", Settings.Favourites);
        }

        [Fact]
        public void YourSayingsAreAddedEditedAndDeletedAndKept()
        {
            Phone.Start();
            Phone.Run("tap Your Sayings", "tap AddIcon.png");
            // Done with no text raises an alert. The screen then holds only the alert's message
            // and its button in brackets.
            Assert.Contains("Please add some text\n[OK]", Phone.Run("tap DoneIcon.png"));
            // OK closes the alert and leaves the editor open.
            Assert.Contains("New Saying", Phone.Run("tap OK"));

            // An empty editor shows as "()", so tapping it gives it focus. The typed quotes are
            // gone from the listed and stored text.
            var listed = Phone.Run("tap ()", "type Say \"hello\"", "tap DoneIcon.png", "tap AddIcon.png", "tap ()", "type Second", "tap DoneIcon.png");
            InOrder(listed, "Your Sayings", "Say hello", "Second");
            // Own sayings get IDs from 1001 in the order added, and each row ends in "\r\n".
            Assert.Equal("Your Sayings,1001,Say hello\r\nYour Sayings,1002,Second\r\n", Settings.YourSayings);

            Assert.Contains("Edit Saying", Phone.Run("tap Say hello"));
            // The editor shows the current text in parentheses, which is what the tap matches.
            Assert.Contains("Say goodbye", Phone.Run("tap (Say hello)", "type Say goodbye", "tap DoneIcon.png"));
            Assert.DoesNotContain("Second", Phone.Run("tap Second", "tap DeleteIcon.png"));

            Phone.Start();
            Phone.Run("tap Your Sayings");
            // Holding a row with context actions replaces the screen with just those actions.
            Assert.Equal("[Delete]\n", Phone.Run("hold Say goodbye"));
            Assert.DoesNotContain("Say goodbye", Phone.Run("tap Delete"));

            Phone.Start();
            // A new start shows the deletion was kept.
            Assert.DoesNotContain("Say goodbye", Phone.Run("tap Your Sayings"));
            Assert.Equal("", Settings.YourSayings);
        }

        [Fact]
        public void ShareSendsTheInvitationWithTheWakeWordAndTheStoreLink()
        {
            Phone.Start();
            // "2" picks the share icon of the second Weather saying. The printed share line joins
            // title, invitation and store link with " | ".
            var shared = Phone.Run("tap Weather", "tap ShareIcon.png 2");
            Assert.Contains("share: Ask for Alexa | Try saying this to your Alexa. Alexa, What is the weather today | https://play.google.com/store/apps/details?id=com.rtaapps.askforalexa\n", shared);
        }

        [Fact]
        public void SpeakSaysTheWakeWordAndTheSayingIntoAWavFile()
        {
            Phone.Start();
            // The spoken text joins the wake word and the saying with a comma, and the printed
            // line ends with the path of the written file.
            var spoken = Regex.Match(Phone.Run("tap Weather", "tap SpeakIcon.png 2"), "speech: Alexa,What is the weather today \\(pitch 0.8, rate 0.7, volume 1\\) -> (.*\\.wav)\n");
            Assert.True(spoken.Success);
            // A WAV file starts with the four bytes "RIFF".
            Assert.Equal("RIFF", new string(File.ReadAllBytes(spoken.Groups[1].Value).Take(4).Select(b => (char)b).ToArray()));
        }

        [Fact]
        public void SayingOfTheDayClosesReopensAndSchedulesDailyReminders()
        {
            Phone.Start();
            // The close icon hides the saying-of-the-day panel, and the drawer item brings it
            // back.
            Assert.DoesNotContain("Saying of the Day", Phone.Run("tap CloseIcon.png"));
            Assert.Contains("Saying of the Day", Phone.Run("tap MenuIcon.png", "tap Todays Saying"));

            var reminded = Phone.Run("tap Remind me every day");
            var ids = Regex.Matches(reminded, "notification: (\\d+) ").Select(m => int.Parse(m.Groups[1].Value));
            // Range(100, 30) gives IDs 100 to 129, and 200 comes after them.
            Assert.Equal(Enumerable.Range(100, 30).Append(200), ids);
            // The notification with ID 200 is dated 30 days from today.
            Assert.Contains("notification: 200 " + DateTime.Now.AddDays(30).ToString("yyyy-MM-dd"), reminded);
            Assert.DoesNotContain("Saying of the Day", reminded);
            Assert.True(Settings.NotificationsEnabled);
        }

        [Fact]
        public void SideMenuOpensYourSayingsAndThePrivacyPolicy()
        {
            Phone.Start();
            var drawer = Phone.Run("tap MenuIcon.png");
            InOrder(drawer, "Ask for Alexa", "Remove Adverts", "Todays Saying", "Add Saying", "Privacy Policy");

            Assert.Contains("Here you can add your own Sayings", Phone.Run("tap Add Saying"));
            // Back closes the drawer first, so the menu icon is tapped again before Privacy
            // Policy.
            Assert.Contains("intent: browser android.intent.action.VIEW http://www.appmaker.example/privacy-policy.html\n", Phone.Run("back", "tap MenuIcon.png", "tap Privacy Policy"));
        }

        [Fact]
        public void RemovingAdvertsNeedsAPurchaseThenHidesThem()
        {
            Phone.Start();
            // The whole returned text is compared, so the action sheet's title and buttons are all
            // that is printed and shown.
            Assert.Equal("Remove Adverts\n[Puchase Remove Adverts]\n[Restore Previous Purchase]\n[Cancel]\n", Phone.Run("tap MenuIcon.png", "tap Remove Adverts"));
            Assert.Contains("toast: Cannot Purchase the Product", Phone.Run("tap Puchase Remove Adverts"));
            Assert.Contains("toast: No purchases found", Phone.Run("tap MenuIcon.png", "tap Remove Adverts", "tap Restore Previous Purchase"));
            Assert.False(Settings.AdvertsRemoved);
            // The remove-adverts button stays on the start screen after a category is opened and
            // closed.
            Assert.Contains("[ Remove Adverts ]", Phone.Run("tap Music", "back"));

            StoreHoldsThePurchase();
            var bought = Phone.Run("tap Remove Adverts", "tap Puchase Remove Adverts");
            Assert.Contains("toast: Thank you for your purchase", bought);
            Assert.DoesNotContain("[ Remove Adverts ]", bought);
            Assert.True(Settings.AdvertsRemoved);
            // Once adverts are removed, opening a category shows no interstitial.
            Assert.DoesNotContain("advert:", Phone.Run("tap Music"));
        }

        [Fact]
        public void RatingIsAskedOnceOnTheFourthStartAfterAdvertsWereRemoved()
        {
            // This start comes before adverts are removed, so it does not count toward the rating.
            Phone.Start();
            StoreHoldsThePurchase();
            Assert.DoesNotContain("[ Remove Adverts ]", Phone.Run("tap MenuIcon.png", "tap Remove Adverts", "tap Restore Previous Purchase"));
            Assert.True(Settings.AdvertsRemoved);
            for (int start = 1; start < 4; start++)
                Assert.DoesNotContain("Rate This App", Phone.Start());
            // Counted starts 1 to 3 show no prompt, and the fourth shows the rating alert.
            Assert.Contains("Rate This App\nWould you mind rating our App, it only takes 1 second?\n[ Sure ]\n[ No Thanks ]", Phone.Start());
            // Two taps on Sure are needed before the store intent is printed.
            Assert.Contains("intent: store android.intent.action.VIEW market://details?id=com.rtaapps.askforalexa\n", Phone.Run("tap Sure", "tap Sure"));
            // Once asked, later starts do not ask again.
            Assert.DoesNotContain("Rate This App", Phone.Start());

            // Clearing the asked flag lets the next start show the alert again.
            Settings.AskedRating = false;
            Phone.Start();
            // Declining the rating leads to a feedback question, and Sure there prints a mail
            // intent.
            Assert.Contains("Would you mind giving us feedback to improve?", Phone.Run("tap No Thanks"));
            var mail = Phone.Run("tap Sure");
            Assert.Contains("intent: mail android.intent.action.SEND message/rfc822 android.intent.extra.EMAIL=feedback@contact.example android.intent.extra.SUBJECT=Commands for Alexa Feedback\n", mail);
            Assert.DoesNotContain("Rate This App", mail);
        }

        [Fact]
        public void GermanDevicesGetGermanTextsAndData()
        {
            // LANG selects German for a separate launcher process. Its own data folder keeps it
            // apart from this process's settings.
            var launcher = new ProcessStartInfo("dotnet", "Launcher.dll") { RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory };
            launcher.Environment["LANG"] = "de_DE.UTF-8";
            launcher.Environment["XDG_DATA_HOME"] = Path.Combine(Path.GetTempPath(), "askgooglehome-de-" + Environment.ProcessId);
            string[] screens;
            using (var german = Process.Start(launcher))
            {
                german.StandardInput.Write("tap Musik\ntap FavUnSet.png 2\nback\ntap Favoriten\ntap FavSet.png\nback\n" +
                    "tap Eigene Sprüche\ntap AddIcon.png\ntap ()\ntype Hallo\ntap DoneIcon.png\ntap Hallo\nback\nback\ntap MenuIcon.png\n");
                // Closing standard input ends the command stream, so ReadToEnd can return.
                german.StandardInput.Close();
                // The indexes below count command lines: screens[0] is the start screen,
                // screens[1] follows "tap Musik", screens[4] follows "tap Favoriten", screens[7]
                // follows "tap Eigene Sprüche", screens[12] follows "tap Hallo", and screens[15]
                // follows the last line.
                screens = german.StandardOutput.ReadToEnd().Split("\n> ");
                german.WaitForExit();
            }

            // The ordinary categories follow German alphabetical order, with Einkaufen before
            // Musik and Witze last.
            InOrder(screens[0], "(Suchen)", "Eigene Sprüche", "Favoriten", "Neue Sprüche", "Einkaufen", "Musik", "Wetter", "Witze", "Spruch des Tages", "[ Erinnere mich jeden Tag ]");
            InOrder(screens[1], "Musik", "Spiele die Top-Hits dieser Woche", "Spiele Jazz, danach Blues");
            Assert.Contains("Spiele Jazz", screens[4]);
            Assert.DoesNotContain("Spiele Jazz", screens[5]);
            Assert.DoesNotContain("advert:", screens[7]);
            Assert.Contains("Hier kannst du eigene Sprüche hinzufügen", screens[7]);
            Assert.Contains("Spruch bearbeiten", screens[12]);
            InOrder(screens[15], "Ask for Alexa", "Werbung entfernen", "Spruch des Tages", "Spruch hinzufügen", "Datenschutz");
        }
    }
}
