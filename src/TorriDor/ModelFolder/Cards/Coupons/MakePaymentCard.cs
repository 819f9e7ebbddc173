/*
 * Holds the data for a card that shows payment buttons: a suggested amount, a list of selectable
 * payment purposes, a purpose text and a commission. All of these, together with the base card
 * fields passed through the constructor, are marked for data-contract serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BackendLibrary.Backend.ModelFolder.Cards;

namespace TorriDor.ModelFolder.Cards.Coupons
{
    /// <summary>
    /// Card for payment buttons
    /// </summary>
    [Serializable]
    [DataContract]
    public class MakePaymentCard : Card
    {
        /// <summary>
        /// One selectable payment purpose: a numeric id paired with its display text.
        /// </summary>
        [Serializable]
        [DataContract]
        public class PaymentPurpose
        {
            [DataMember] public int Id { get; set; }
            [DataMember] public string Text { get; set; }

            public PaymentPurpose(int id, string text)
            {
                this.Id = id;
                this.Text = text;
            }
        }

        [DataMember] 
        public decimal PaymentPriceSuggest { get; set; }
        [DataMember]
        public List<PaymentPurpose> PaymentPurposes { get; set; }
        [DataMember]
        public string PaymentPurposeText { get; set; }
        /// <summary>
        /// The constructor does not set this, so it stays zero until assigned.
        /// </summary>
        [DataMember]
        public decimal Commission { get; set; }

        /// <summary>
        /// The first six arguments go to the base card. The purposes list is stored by reference,
        /// so later changes to the caller's list show up on the card.
        /// </summary>
        public MakePaymentCard(int id, long version, string previewText, int sectionId, long priority, string imageUrl, decimal paymentPriceSuggest, List<PaymentPurpose> paymentPurposes, string paymentPurposeText) 
            : base(id, version, previewText, sectionId, priority, imageUrl)
        {
            this.PaymentPriceSuggest = paymentPriceSuggest;
            this.PaymentPurposes = paymentPurposes;
            this.PaymentPurposeText = paymentPurposeText;
        }
    }
}
