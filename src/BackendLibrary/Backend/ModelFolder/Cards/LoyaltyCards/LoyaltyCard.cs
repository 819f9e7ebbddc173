using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards
{
    /// <summary>
    /// Base of the bonus, discount and pay-with-points cards. The server hands each card a pool of
    /// one-time validation codes; every validation takes the oldest unused one, so the card works
    /// offline until the pool is empty.
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class LoyaltyCard : Card
    {
        [DataMember]
        public string TextToShowOnValidationScreen { get; set; }

        [DataMember]
        public List<ValidationInformation> ValidationCodes { get; set; }

        /// <summary>
        /// The digital code the server gave for the QR on screen now; cleared when the validation
        /// screen closes.
        /// </summary>
        public string DigitalCodeForCurrentQrCode { get; set; }

        protected LoyaltyCard()
        {
            ValidationCodes = new List<ValidationInformation>();
        }

        protected LoyaltyCard(int id, long version, string previewText, string textToShowOnValidationScreen, int sectionId, int priority, string imageUrl)
            : base(id, version, previewText, sectionId, priority, imageUrl)
        {
            TextToShowOnValidationScreen = textToShowOnValidationScreen;
            ValidationCodes = new List<ValidationInformation>();
        }

        /// <summary>
        /// Codes already used on this device are not taken again, even when a sync that crossed
        /// the validation still lists them.
        /// </summary>
        public void AddValidationInfo(ValidationInformation validationInformation)
        {
            if (validationInformation == null)
            {
                return;
            }
            var model = Engine.Instance != null ? Engine.Instance.Model : null;
            if (model != null && model.UsedValidationCodes.Contains(validationInformation.ClientCouponId))
            {
                return;
            }
            if (ValidationCodes.Any(code => code.ClientCouponId == validationInformation.ClientCouponId))
            {
                return;
            }
            ValidationCodes.Add(validationInformation);
        }

        public bool HasValidationCodes()
        {
            return ValidationCodes != null && ValidationCodes.Count > 0;
        }

        /// <summary>
        /// Removes and returns the oldest unused code, remembering it as used; null when none is
        /// left.
        /// </summary>
        public ValidationInformation TakeValidationCode()
        {
            if (!HasValidationCodes())
            {
                return null;
            }
            var code = ValidationCodes.OrderBy(info => info.GenerationTimestamp).ThenBy(info => info.ClientCouponId).First();
            ValidationCodes.Remove(code);
            Engine.Instance.Model.UsedValidationCodes.Add(code.ClientCouponId);
            return code;
        }

        protected abstract PendingType PendingType { get; }

        /// <summary>
        /// Takes a code, keeps the pending use and returns the QR payload; null (after telling the
        /// user) when no code is left.
        /// </summary>
        protected string UseValidationCode(int purchaseAmount, int points, string qrTail = "")
        {
            var model = Engine.Instance.Model;
            lock (Model.Lock)
            {
                var code = TakeValidationCode();
                if (code == null)
                {
                    LpLogger.LOG_W("No validation codes for " + this);
                    ApplicationMessage.CreateOkMessage(MessageLogicType.AllValidationCodesFailedUp, I18N.FAILED_UP_ALL_TEN_VALIDATION_CODES);
                    return null;
                }
                model.AddPendingUse(new PendingUse(PendingType, Id, LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow), code, purchaseAmount, points));
                if (points > 0)
                {
                    model.SpendPoints(points);
                }
                var prefix = model.PartnerInfo != null ? model.PartnerInfo.QrCodePrefix : "";
                return code.ToQrString(prefix, PendingType, model.PublicId, Id, purchaseAmount) + qrTail;
            }
        }
    }
}
