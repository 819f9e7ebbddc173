using System;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards
{
    /// <summary>
    /// Pays part of a purchase with points: one point is worth ConversionRate currency units, so
    /// the points on the balance limit the sum (AmountLimit, minor units of Multiplier).
    /// </summary>
    [Serializable]
    [DataContract]
    public class PayWithPointsCard : LoyaltyCard
    {
        [DataMember]
        public int PurchaseMin { get; set; }

        [DataMember]
        public int PurchaseMax { get; set; }

        [DataMember]
        public int Multiplier { get; set; }

        [DataMember]
        public string ShortTitle { get; set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Title of the sum screen, a format with {0} = the highest sum.
        /// </summary>
        [DataMember]
        public string SumEnterText { get; set; }

        [DataMember]
        public string QrCodeScreenText { get; set; }

        [DataMember]
        public float ConversionRate { get; set; }

        public PayWithPointsCard()
        {
            Multiplier = 1;
        }

        public PayWithPointsCard(int id, long version, string previewText, string textToShowOnValidationScreen, int sectionId, int priority,
            int purchaseMin, int purchaseMax, int multiplier, string shortTitle, string description, string sumEnterText,
            string qrCodeScreenText, float conversionRate, string imageUrl)
            : base(id, version, previewText, textToShowOnValidationScreen, sectionId, priority, imageUrl)
        {
            PurchaseMin = purchaseMin;
            PurchaseMax = purchaseMax;
            Multiplier = multiplier;
            ShortTitle = shortTitle;
            Description = description;
            SumEnterText = sumEnterText;
            QrCodeScreenText = qrCodeScreenText;
            ConversionRate = conversionRate;
        }

        protected override PendingType PendingType
        {
            get { return PendingType.PayWithPointsCard; }
        }

        private int SafeMultiplier
        {
            get { return Multiplier > 0 ? Multiplier : 1; }
        }

        /// <summary>
        /// The highest sum (minor units) the points on the balance pay for.
        /// </summary>
        public int AmountLimit
        {
            get
            {
                var points = Engine.Instance.Model.GetPointsAmount();
                if (points <= 0)
                {
                    return 0;
                }
                return (int) Math.Floor((decimal) points * (decimal) ConversionRate * SafeMultiplier);
            }
        }

        /// <summary>
        /// The highest payable sum as currency text: the smaller of PurchaseMax and AmountLimit.
        /// </summary>
        public string PriceInCurrencyLimit
        {
            get { return PurchaseAmount.IncreaseCurrencyRanc(Math.Min(PurchaseMax, AmountLimit), Multiplier); }
        }

        /// <summary>
        /// Points needed for a sum in minor units, rounded up.
        /// </summary>
        public int PointsToSpend(int amount)
        {
            if (ConversionRate <= 0)
            {
                return 0;
            }
            return (int) Math.Ceiling((decimal) amount / SafeMultiplier / (decimal) ConversionRate);
        }

        public void Validate(PurchaseAmount purchaseAmount)
        {
            var qrString = UseValidationCode(purchaseAmount.Amount, PointsToSpend(purchaseAmount.Amount));
            if (qrString == null)
            {
                return;
            }
            Engine.ScheduleSaveModelImmediately();
            LpBackend.Instance.Frontend.UpdatePoints();
            LpBackend.Instance.Frontend.ShowPayWithPointsCardValidationScreen(this, QrCodeScreenText, qrString);
        }
    }
}
