/*
 * Decides when to show a rating prompt and forwards the user's answer to the platform rating
 * service. CheckRating counts calls only after adverts are removed and before any prompt, and it
 * persists both the count and the asked flag through Settings.
 */
using AskGoogleHome.Helpers;
using Xamarin.Forms;

namespace AskGoogleHome
{
    public class RatingManager
    {
        private IRating platformRating;

        public RatingManager()

        {
            platformRating = DependencyService.Get<IRating>();
        }

        public bool CheckRating()
        {
            // platforms that support rating
            if (platformRating == null)
            {
                return false;
            }

            // OS checks
            if (!platformRating.SupportRating())
            {
                return false;
            }

            // has the user paid to remove adverts ( i.e. give some support)
            if (Settings.AdvertsRemoved && !Settings.AskedRating)
            {
                // Calls one to three save counts 1, 2 and 3 and return false. The fourth saves 4,
                // sets AskedRating and returns true. Later calls return false without counting.
                var rCount = Settings.RatingCount + 1;
                Settings.RatingCount = rCount;

                if (rCount > 3)
                {
                    Settings.AskedRating = true;
                    return true;
                }
            }

            return false;
        }

        public void FeedbackPositive()
        {
            platformRating.PerformRating();
        }

        public void FeedbackNegative()
        {
            platformRating.PerformFeedback();
        }

        public void InjectPanel(ContentPage p)
        {
            // Precondition: the page content must be a Grid, or the cast throws. The empty,
            // centred 300 by 300 stack goes in as the grid's first child.
            var pageGrid = (Grid)p.Content;

            StackLayout stkMask = new StackLayout();
            stkMask.WidthRequest = 300;
            stkMask.HeightRequest = 300;
            stkMask.HorizontalOptions = LayoutOptions.Center;
            stkMask.VerticalOptions = LayoutOptions.Center;

            // Add panel
            pageGrid.Children.Insert(0, stkMask);
        }
    }
}
