/*
 * A percent-discount loyalty card; its Validate asks for a code and shows it with the client's
 * PublicId.
 */
using System;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards
{
    /// <summary>
    /// Discount card: showing its code gives the discount of Percent per cent.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DiscountCard : LoyaltyCard
    {
        [DataMember]
        public int Percent { get; set; }

        public DiscountCard()
        {
        }

        public DiscountCard(int id, long version, string previewText, string textToShowOnValidationScreen, int percent, int sectionId, int priority, string imageUrl)
            : base(id, version, previewText, textToShowOnValidationScreen, sectionId, priority, imageUrl)
        {
            Percent = percent;
        }

        protected override PendingType PendingType
        {
            get { return PendingType.DiscountCard; }
        }

        public void Validate()
        {
            var qrString = UseValidationCode(0, 0);
            if (qrString == null)
            {
                return;
            }
            // Unlike BonusCard, no model flags are set before the save. A null code returns above,
            // before any save or screen.
            Engine.ScheduleSaveModelImmediately();
            // The second text is built from Engine.Instance.Model.PublicId, so the model must
            // already be loaded when Validate runs.
            LpBackend.Instance.Frontend.ShowDiscountCardValidationScreen(TextToShowOnValidationScreen,
                I18N.VALIDATION_SCREEN_DC_NUMBER(Engine.Instance.Model.PublicId), qrString);
        }
    }
}
