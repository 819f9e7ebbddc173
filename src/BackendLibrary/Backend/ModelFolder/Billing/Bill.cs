/*
 * Data model of one bill shown as a card. Bill extends AbstractCard and has its own element type.
 * It holds a tariff, an itemized list of BillPart lines, and several price fields. NeedToPay
 * combines two of these fields to decide whether a payment is due.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BackendLibrary.UserInterface;

namespace BackendLibrary.Backend.ModelFolder.Billing
{
    /// <summary>
    /// One utility bill: the account (Uid), what is due and how it is made up.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Bill : AbstractCard
    {
        [DataMember]
        public string Uid { get; set; }

        [DataMember]
        public string BillNumber { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int CategoryId { get; set; }

        [DataMember]
        public bool PaymentEnabled { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public BillTariff Tariff { get; set; }

        [DataMember]
        public List<BillPart> Detalization { get; set; }

        /// <summary>
        /// The client may change the sum to pay.
        /// </summary>
        [DataMember]
        public bool Editable { get; set; }

        [DataMember]
        public double TotalVisiblePrice { get; set; }

        [DataMember]
        public double TotalPaymentPrice { get; set; }

        [DataMember]
        public string TechName { get; set; }

        [DataMember]
        public string BalanceCurrentHint { get; set; }

        [DataMember]
        public double CurrentBillValue { get; set; }

        [DataMember]
        public string CurrentBillText { get; set; }

        /// <summary>
        /// Fee in per cent of the payment.
        /// </summary>
        [DataMember]
        public decimal Commission { get; set; }

        public Bill()
        {
        }

        public Bill(int modelId, string uid, string billNumber, string name, int categoryId, int priority, bool paymentEnabled, string description)
            : base(modelId, 0, name, priority)
        {
            Uid = uid;
            BillNumber = billNumber;
            Name = name;
            CategoryId = categoryId;
            PaymentEnabled = paymentEnabled;
            Description = description;
        }

        public bool NeedToPay()
        {
            // Both conditions must hold. An enabled bill with a payment price of 0 gives false,
            // and so does a disabled bill with any price.
            return PaymentEnabled && TotalPaymentPrice > 0;
        }

        /// <summary>
        /// Makes bills render as bill elements instead of simple cards.
        /// </summary>
        public override MainScreenElementType GetScreenCardType(ApplicationScreenType type = ApplicationScreenType.Default)
        {
            return MainScreenElementType.BillCardElement;
        }
    }
}
