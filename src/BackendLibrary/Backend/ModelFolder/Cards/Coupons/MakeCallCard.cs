/*
 * A MultiItemCard subclass of its own type that adds no fields; both constructors only pass their
 * arguments, the ButtonItem list included, on to MultiItemCard.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    [Serializable]
    [DataContract]
    public class MakeCallCard : MultiItemCard
    {
        public MakeCallCard()
        {
        }

        public MakeCallCard(int id, long version, string previewText, int priority, List<ButtonItem> buttons, int sectionId, string imageUrl)
            : base(id, version, previewText, priority, buttons, sectionId, imageUrl)
        {
        }
    }
}
