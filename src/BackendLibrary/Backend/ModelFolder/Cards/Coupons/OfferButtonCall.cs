/*
 * The call button of an Offer: the label shown and the phone number kept with it.
 * Offer.HasCtaButton counts any non-null instance as a button.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    [Serializable]
    [DataContract]
    public class OfferButtonCall
    {
        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Phone { get; set; }

        public OfferButtonCall()
        {
        }

        public OfferButtonCall(string title, string phone)
        {
            Title = title;
            Phone = phone;
        }
    }
}
