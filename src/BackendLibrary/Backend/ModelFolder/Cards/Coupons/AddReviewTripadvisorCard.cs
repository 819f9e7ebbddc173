using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    /// <summary>
    /// "Leave a review on TripAdvisor" card; the review page is watched for the confirmation that
    /// a review was left.
    /// </summary>
    [Serializable]
    [DataContract]
    public class AddReviewTripadvisorCard : Coupon
    {
        private static readonly string[] LeavedReviewMarkers =
        {
            "thank you for your review",
            "thanks for your review",
            "your review has been submitted",
            "reviewthankyou"
        };

        [DataMember]
        public string SuccessMessage { get; set; }

        [DataMember]
        public string ProfileLink { get; set; }

        public AddReviewTripadvisorCard()
        {
        }

        public AddReviewTripadvisorCard(int id, long version, string previewText, int priority, string successMessage, string profileLink, int sectionId, string imageUrl)
            : base(id, version, previewText, "", "", sectionId, priority, imageUrl)
        {
            SuccessMessage = successMessage;
            ProfileLink = profileLink;
        }

        /// <summary>
        /// True when the loaded page is TripAdvisor's confirmation of a submitted review.
        /// </summary>
        public static bool CheckHtmlForLeavedReview(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return false;
            }
            var lowerHtml = html.ToLowerInvariant();
            foreach (var marker in LeavedReviewMarkers)
            {
                if (lowerHtml.Contains(marker))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
