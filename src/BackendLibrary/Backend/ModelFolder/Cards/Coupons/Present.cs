using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    /// <summary>
    /// A present the client takes for points (or for free). Validating it spends the points on the
    /// device, uses up its validation code and shows the code to the cashier.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Present : Coupon
    {
        [DataMember]
        public ValidationInformation ValidationInfo { get; set; }

        [DataMember]
        public int Price { get; set; }

        [DataMember]
        public bool MoveToHiddenAfterUse { get; set; }

        [DataMember]
        public string PriceCustomText { get; set; }

        /// <summary>
        /// The digital code shown as text ("0" = no code left).
        /// </summary>
        [DataMember]
        public string DigitalValidationCode { get; set; }

        /// <summary>
        /// QR payload sent by the server for this present; empty when the client builds it.
        /// </summary>
        [DataMember]
        public string QrString { get; set; }

        [DataMember]
        public bool ShowTimerOnValidationScreen { get; set; }

        /// <summary>
        /// -1 when the present is not tied to a balance.
        /// </summary>
        [DataMember]
        public int BalanceId { get; set; }

        [DataMember]
        public bool PriceVisible { get; set; }

        /// <summary>
        /// How many more times the present can be taken; int.MinValue when the server gave no count.
        /// </summary>
        [DataMember]
        public int AvailableCount { get; set; }

        /// <summary>
        /// How many of this present are in the multicode cart.
        /// </summary>
        [DataMember]
        public int MulticodeCount { get; set; }

        [DataMember]
        public long PresentUseConditionEnableIntervalBeginTimestamp { get; set; }

        [DataMember]
        public string PresentUseConditionUnableCustomReason { get; set; }

        [DataMember]
        public List<int> DigitalOrderingLinkedItems { get; set; }

        public Present()
        {
            AvailableCount = int.MinValue;
            BalanceId = -1;
        }

        public Present(int id, long version, string previewText, string shortDescription, string offerDetails, int priority,
            ValidationInformation validationInfo, int price, int sectionId, long expirationTimestamp, bool moveToHiddenAfterUse,
            string priceCustomText, string customVoucherString, string qrString, string imageUrl, bool showTimer, int balanceId, bool priceVisible)
            : base(id, version, previewText, shortDescription, offerDetails, sectionId, priority, imageUrl)
        {
            ValidationInfo = validationInfo;
            Price = price;
            ExpirationTimestamp = expirationTimestamp;
            MoveToHiddenAfterUse = moveToHiddenAfterUse;
            PriceCustomText = priceCustomText;
            DigitalValidationCode = customVoucherString;
            QrString = qrString;
            ShowTimerOnValidationScreen = showTimer;
            BalanceId = balanceId;
            PriceVisible = priceVisible;
            AvailableCount = int.MinValue;
        }

        public int GetPrice()
        {
            return Price;
        }

        public bool IsCardForPoints()
        {
            return Price > 0;
        }

        public bool IsDOLinkedPresent()
        {
            return DigitalOrderingLinkedItems != null && DigitalOrderingLinkedItems.Count > 0;
        }

        /// <summary>
        /// True when the delivery menu lists this present.
        /// </summary>
        public bool IsCardFromMenu()
        {
            var model = Engine.Instance != null ? Engine.Instance.Model : null;
            return model != null && model.Menu != null && model.Menu.FindMenuItemById(Id) != null;
        }

        /// <summary>
        /// The custom price text when the server sent one, else the price in points (inPoints is
        /// then true); a free present gives "".
        /// </summary>
        public string GetPriceTextToShow(out bool inPoints)
        {
            if (!string.IsNullOrEmpty(PriceCustomText))
            {
                inPoints = false;
                return PriceCustomText;
            }
            inPoints = Price > 0;
            return Price > 0 ? Price.ToString() : "";
        }

        /// <summary>
        /// The present cannot be taken now: the server gave a reason, or its use starts later.
        /// </summary>
        public bool NeedToShowUnableUseCustomReason()
        {
            if (!string.IsNullOrEmpty(PresentUseConditionUnableCustomReason))
            {
                return true;
            }
            return PresentUseConditionEnableIntervalBeginTimestamp > 0 &&
                   PresentUseConditionEnableIntervalBeginTimestamp > LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow);
        }

        /// <summary>
        /// The QR payload for the current code: the server's string when it sent one.
        /// </summary>
        public string GetQrCodeString()
        {
            if (!string.IsNullOrEmpty(QrString))
            {
                return QrString;
            }
            var model = Engine.Instance.Model;
            var info = ValidationInfo ?? new ValidationInformation(0, 0, 0);
            var prefix = model.PartnerInfo != null ? model.PartnerInfo.QrCodePrefix : "";
            return info.ToQrString(prefix, PendingType.Present, model.PublicId, Id, 0);
        }

        /// <summary>
        /// Takes the present: the price leaves the balance at once, the code is used up and a
        /// pending use is kept for the next sync. A local validation shows the code; a remote one
        /// (the cashier's system redeems it) shows nothing here.
        /// </summary>
        public void Validate(bool remote)
        {
            var model = Engine.Instance.Model;
            string qrCodeString;
            string digitalCode;
            lock (Model.Lock)
            {
                qrCodeString = GetQrCodeString();
                digitalCode = DigitalValidationCode;
                var count = MulticodeCount > 0 ? MulticodeCount : 1;
                var points = GetPrice() * count;
                model.AddPendingUse(new PendingUse(PendingType.Present, Id, LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow),
                    ValidationInfo, 0, points, MulticodeCount, remote));
                model.SpendPoints(points);
                model.UserValidatedPresent = true;

                // The code shown now cannot be shown again; the next sync brings a new one.
                ValidationInfo = null;
                if (AvailableCount != int.MinValue)
                {
                    AvailableCount = Math.Max(0, AvailableCount - count);
                }
                MulticodeCount = 0;
                if (MoveToHiddenAfterUse && model.ShownCards.Contains(this))
                {
                    model.MoveCardFromShownToHidden(this);
                    model.SortSections();
                }
            }
            HintsCenter.NeedToShowExitValidationHint = true;
            Engine.ScheduleSaveModelImmediately();
            LpBackend.Instance.Frontend.UpdatePoints();
            if (remote)
            {
                return;
            }

            // Without a QR string from the server and with a digital code, the code alone is shown.
            var needToShowQrCode = !string.IsNullOrEmpty(QrString) || string.IsNullOrWhiteSpace(digitalCode) || digitalCode == "0";
            var text = IsCardForPoints() ? I18N.PRESENT_VALIDATION_HINT : I18N.GET_PRESENT_WITHOUT_POINTS;
            LpBackend.Instance.Frontend.ShowPresentValidationScreen(this, text, qrCodeString, needToShowQrCode,
                digitalCode == "0" ? "" : digitalCode);
        }
    }
}
