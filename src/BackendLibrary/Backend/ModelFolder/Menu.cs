using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Questions;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// The partner's delivery menu (from sync-menu) together with the cart: the order counts live
    /// on the menu cards. Prices are minor units of the partner multiplier.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Menu
    {
        public enum DeliveryType
        {
            Delivery,
            PickUp
        }

        public enum PaymentOptionType
        {
            Default,
            BankCardApp,
            CacheCourier,
            BankCardCourier
        }

        [DataMember]
        public long Version { get; set; }

        [DataMember]
        public DeliveryType Type { get; set; }

        [DataMember]
        public PaymentOptionType SelectedPaymentOption { get; set; }

        [DataMember]
        public List<PaymentOptionType> PaymentOptions { get; set; }

        [DataMember]
        public List<MenuCategory> Categories { get; set; }

        [DataMember]
        public List<Question> DeliveryQuestions { get; set; }

        [DataMember]
        public List<Question> PickUpFormQuestions { get; set; }

        [DataMember]
        public string DeliveryFormText { get; set; }

        [DataMember]
        public string PickUpFormText { get; set; }

        /// <summary>
        /// Zip codes delivered to; null when any zip is accepted.
        /// </summary>
        [DataMember]
        public List<int> ZipCodes { get; set; }

        [DataMember]
        public int MinimalDeliveryOrderAmount { get; set; }

        [DataMember]
        public int DeliveryCost { get; set; }

        /// <summary>
        /// From this subtotal on delivery is free; 0 = never free.
        /// </summary>
        [DataMember]
        public int FreeDeliveryFromAmount { get; set; }

        [DataMember]
        public List<DeliveryDay> DeliveryDays { get; set; }

        [DataMember]
        public bool OrderingOutsideWorkingHoursEnabled { get; set; }

        [DataMember]
        public string DeliveryWorkingHoursText { get; set; }

        [DataMember]
        public string DeliveryEula { get; set; }

        /// <summary>
        /// Description of the payment shown on the payment screen.
        /// </summary>
        [DataMember]
        public string Header { get; set; }

        public Menu()
        {
            PaymentOptions = new List<PaymentOptionType>();
            Categories = new List<MenuCategory>();
            DeliveryQuestions = new List<Question>();
            PickUpFormQuestions = new List<Question>();
            DeliveryDays = new List<DeliveryDay>();
        }

        public List<MenuCategory> SortedCategories
        {
            get
            {
                var categories = new List<MenuCategory>(Categories);
                categories.Sort(AbstractSection.PriorityComparator);
                return categories;
            }
        }

        public MenuCard FindMenuItemById(int id)
        {
            foreach (var category in Categories)
            {
                var card = category.MenuCards.FirstOrDefault(menuCard => menuCard.Id == id);
                if (card != null)
                {
                    return card;
                }
            }
            return null;
        }

        /// <summary>
        /// The menu cards with a positive order count, each id once.
        /// </summary>
        public List<MenuCard> GetCartItems()
        {
            var items = new List<MenuCard>();
            foreach (var category in SortedCategories)
            {
                foreach (var card in category.MenuCards)
                {
                    if (card.OrderCount > 0 && items.All(item => item.Id != card.Id))
                    {
                        items.Add(card);
                    }
                }
            }
            return items;
        }

        public void SetDeliveryCartEmpty()
        {
            foreach (var category in Categories)
            {
                foreach (var card in category.MenuCards)
                {
                    card.OrderCount = 0;
                }
            }
        }

        /// <summary>
        /// Money price of the cart (presents in the menu are paid with points and not counted).
        /// </summary>
        public int SubtotalPrice()
        {
            return GetCartItems().Where(item => item.MenuCardType == MenuCardType.MenuItem).Sum(item => item.Price * item.OrderCount);
        }

        /// <summary>
        /// Delivery cost of the cart: nothing for pick-up, nothing from FreeDeliveryFromAmount on.
        /// </summary>
        public int DeliveryPrice()
        {
            if (Type != DeliveryType.Delivery)
            {
                return 0;
            }
            if (FreeDeliveryFromAmount > 0 && SubtotalPrice() >= FreeDeliveryFromAmount)
            {
                return 0;
            }
            return DeliveryCost;
        }

        public int TotalPrice()
        {
            return SubtotalPrice() + DeliveryPrice();
        }

        public string TotalPriceInCurrency()
        {
            var partnerInfo = Engine.Instance.Model.PartnerInfo;
            var multiplier = partnerInfo != null ? partnerInfo.Multiplier : 1;
            var sum = PurchaseAmount.IncreaseCurrencyRanc(TotalPrice(), multiplier);
            return partnerInfo != null && !string.IsNullOrEmpty(partnerInfo.CurrencyFormat) ? string.Format(partnerInfo.CurrencyFormat, sum) : sum;
        }

        /// <summary>
        /// Questions of the delivery and pick-up forms that have no answer yet take the answer
        /// the client gave before to the question with the same id (personal info or an earlier
        /// order).
        /// </summary>
        public void ApplyAnswersFromModelQuestions()
        {
            var known = new List<Question>();
            var partnerInfo = Engine.Instance.Model.PartnerInfo;
            if (partnerInfo != null && partnerInfo.Questions != null)
            {
                known.AddRange(partnerInfo.Questions);
            }
            known.AddRange(DeliveryQuestions);
            known.AddRange(PickUpFormQuestions);
            foreach (var question in DeliveryQuestions.Concat(PickUpFormQuestions))
            {
                if (question.EnteredAnswer != null)
                {
                    continue;
                }
                var source = known.FirstOrDefault(other => other != question && other.Id == question.Id && other.EnteredAnswer != null);
                if (source != null)
                {
                    question.EnteredAnswer = source.EnteredAnswer;
                }
            }
        }
    }
}
