/*
 * Rating prompt states, plus the platform contract RatingManager uses to check support, rate, or
 * send feedback.
 */
namespace AskGoogleHome
{
    public enum RateState
    {
        rateNotAsked,
        rateRespondedLike,
        rateRespondedNotLike
    }

    public interface IRating
    {
        bool SupportRating();

        void PerformRating();

        void PerformFeedback();
    }
}
