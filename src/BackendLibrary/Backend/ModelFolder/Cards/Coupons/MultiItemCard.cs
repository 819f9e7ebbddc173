/*
 * Holds a coupon's buttons, highest priority first; any button counts as an action button, which
 * adds the partner's weight to the card's ranking in Card.Weight.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    /// <summary>
    /// A card with a list of buttons (phones or urls); several buttons open a list screen.
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class MultiItemCard : Coupon
    {
        [DataMember]
        public List<ButtonItem> Buttons { get; set; }

        protected MultiItemCard()
        {
            Buttons = new List<ButtonItem>();
        }

        protected MultiItemCard(int id, long version, string previewText, int priority, List<ButtonItem> buttons, int sectionId, string imageUrl)
            : base(id, version, previewText, "", "", sectionId, priority, imageUrl)
        {
            // A null list becomes empty, so Sort and HasCtaButton never see null.
            Buttons = buttons ?? new List<ButtonItem>();
            // The comparator puts the higher priority first, so priorities 1 and 5 end up as 5, 1.
            Buttons.Sort(ButtonItem.PriorityComparator);
        }

        protected override bool HasCtaButton()
        {
            return Buttons.Count > 0;
        }
    }
}
