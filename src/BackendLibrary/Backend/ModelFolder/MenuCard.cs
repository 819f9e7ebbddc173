using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.UserInterface;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// An entry of the delivery menu: a dish (MenuItem) or a present/offer shown in the menu.
    /// SectionId is the category; OrderCount is how many are in the cart.
    /// </summary>
    [Serializable]
    [DataContract]
    public class MenuCard : Card
    {
        [DataMember]
        public MenuCardType MenuCardType { get; set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Minor units of the partner multiplier; points for a present.
        /// </summary>
        [DataMember]
        public int Price { get; set; }

        [DataMember]
        public bool PriceVisible { get; set; }

        [DataMember]
        public int OrderCount { get; set; }

        [DataMember]
        public string Tag { get; set; }

        /// <summary>
        /// Red, green and blue of the tag, or null.
        /// </summary>
        [DataMember]
        public int[] TagColor { get; set; }

        [DataMember]
        public List<BadgeType> BageTypes { get; set; }

        public MenuCard()
        {
            BageTypes = new List<BadgeType>();
        }

        public MenuCard(int id, long version, string previewText, string description, int categoryId, int priority, MenuCardType type,
            int price, bool priceVisible, string imageUrl)
            : base(id, version, previewText, categoryId, priority, imageUrl)
        {
            MenuCardType = type;
            Description = description;
            Price = price;
            PriceVisible = priceVisible;
            BageTypes = new List<BadgeType>();
        }

        protected override LPImage CreatePreviewImage(string imageUrl)
        {
            return LPImage.CreateMenuCardPreviewImage(this, imageUrl);
        }

        protected override LPImage CreateBigImage(string imageUrl)
        {
            return LPImage.CreateMenuCardBigImage(this, imageUrl);
        }

        /// <summary>
        /// The price as text (currency for a dish, points for a present); null when there is no
        /// price.
        /// </summary>
        public string GetPriceTextToShow(out bool priceInPoints)
        {
            priceInPoints = MenuCardType == MenuCardType.Present;
            if (Price <= 0)
            {
                return null;
            }
            if (priceInPoints)
            {
                return Price.ToString();
            }
            return LpBackend.Instance.CurrencyFormat(PurchaseAmount.IncreaseCurrencyRanc(Price, Engine.Instance.Model.PartnerInfo.Multiplier));
        }

        public override MainScreenElementType GetScreenCardType(ApplicationScreenType type = ApplicationScreenType.Default)
        {
            return string.IsNullOrEmpty(ImageUrl) ? MainScreenElementType.DeliveryTextCard : MainScreenElementType.DeliveryImageCard;
        }
    }
}
