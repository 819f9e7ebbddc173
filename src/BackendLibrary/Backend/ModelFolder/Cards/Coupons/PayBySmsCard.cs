/*
 * A coupon for giving by SMS, holding a button label, a description, a starting sum, the target
 * number and the message format. It always reports a call-to-action button.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    /// <summary>
    /// Donation by SMS: the client enters a sum, and an SMS with SumText (a format with {0} = the
    /// sum) goes to SmsPhoneNumber.
    /// </summary>
    [Serializable]
    [DataContract]
    public class PayBySmsCard : Coupon
    {
        [DataMember]
        public string PaymentButtonText { get; set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// The sum offered to the client first; no range check is made on it here.
        /// </summary>
        [DataMember]
        public int DefaultSum { get; set; }

        [DataMember]
        public string SmsPhoneNumber { get; set; }

        [DataMember]
        public string SumText { get; set; }

        public PayBySmsCard()
        {
        }

        public PayBySmsCard(int id, long version, string previewText, string shortDescription, string offerDetails, int priority, int sectionId,
            string paymentButtonText, string description, int defaultSum, string phone, string smsText, string imageUrl)
            : base(id, version, previewText, shortDescription, offerDetails, sectionId, priority, imageUrl)
        {
            PaymentButtonText = paymentButtonText;
            Description = description;
            DefaultSum = defaultSum;
            // The constructor's phone and smsText parameters are stored in SmsPhoneNumber and
            // SumText.
            SmsPhoneNumber = phone;
            SumText = smsText;
        }

        /// <summary>
        /// Returns true whatever the fields hold, even an empty phone number, so this card always
        /// counts as having a button.
        /// </summary>
        protected override bool HasCtaButton()
        {
            return true;
        }
    }
}
