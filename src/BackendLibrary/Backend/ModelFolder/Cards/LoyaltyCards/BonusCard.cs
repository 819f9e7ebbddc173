/*
 * An earn-points loyalty card with two ways to show a code. Validate asks for a code for one
 * purchase sum and shows it together with that sum. TeaspoonValidate asks for a single code
 * covering every present with a multicode count; then, under Model.Lock, it records a pending use
 * for each present, spends their points, and updates their counts and their place. Both paths end
 * in OnValidated, which sets model flags and schedules an immediate save, and then open the
 * validation screen.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards
{
    /// <summary>
    /// Earn-points card: the client enters the purchase sum (between PurchaseMin and PurchaseMax,
    /// minor units of Multiplier) and shows the code; the points come with a later sync.
    /// </summary>
    [Serializable]
    [DataContract]
    public class BonusCard : LoyaltyCard
    {
        [DataMember]
        public int PurchaseMin { get; set; }

        [DataMember]
        public int PurchaseMax { get; set; }

        [DataMember]
        public int Multiplier { get; set; }

        public BonusCard()
        {
            // Without this, a card built by the parameterless constructor would have a Multiplier
            // of 0.
            Multiplier = 1;
        }

        public BonusCard(int id, long version, string previewText, string textToShowOnValidationScreen, int purchaseMin, int purchaseMax,
            int multiplier, int sectionId, int priority, string imageUrl)
            : base(id, version, previewText, textToShowOnValidationScreen, sectionId, priority, imageUrl)
        {
            PurchaseMin = purchaseMin;
            PurchaseMax = purchaseMax;
            Multiplier = multiplier;
        }

        protected override PendingType PendingType
        {
            get { return PendingType.BonusCard; }
        }

        public bool IsCorrectBonusCardSum(PurchaseAmount purchaseAmount)
        {
            // Both bounds are inclusive: with a range of 100 to 5000, a sum of 100 passes and 5001
            // fails. A null amount fails.
            return purchaseAmount != null && purchaseAmount.Amount >= PurchaseMin && purchaseAmount.Amount <= PurchaseMax;
        }

        public void Validate(PurchaseAmount purchaseAmount)
        {
            var qrString = UseValidationCode(purchaseAmount.Amount, 0);
            // A null code stops here: no flags are set, nothing is saved and no screen opens.
            if (qrString == null)
            {
                return;
            }
            OnValidated();
            // A sum of zero or less shows no sum line at all; only a positive sum is formatted
            // with Multiplier.
            var sumString = purchaseAmount.Amount > 0 ? PurchaseAmount.IncreaseCurrencyRanc(purchaseAmount.Amount, Multiplier) : "";
            var sumText = purchaseAmount.Amount > 0 ? I18N.VALIDATION_SCREEN_AMOUNT(sumString) : "";
            LpBackend.Instance.Frontend.ShowBonusCardValidationScreen(TextToShowOnValidationScreen, sumString, qrString, sumText);
        }

        /// <summary>
        /// Multicode ("teaspoon") validation: the presents in the multicode cart are taken together
        /// with the bonus card, in one code. Their points are spent now; the cart is emptied when
        /// the validation screen is left.
        /// </summary>
        public void TeaspoonValidate()
        {
            var presents = Engine.Instance.Model.AllCards.OfType<Present>().Where(present => present.MulticodeCount > 0).ToList();
            // The code's tail lists each present as idxcount. Present 12 taken twice and present
            // 40 taken once give ":12x2,40x1"; with no presents the tail is empty.
            var tail = presents.Count == 0 ? "" : ":" + string.Join(",", presents.Select(present => present.Id + "x" + present.MulticodeCount));
            var qrString = UseValidationCode(0, 0, tail);
            if (qrString == null)
            {
                return;
            }
            var model = Engine.Instance.Model;
            lock (Model.Lock)
            {
                foreach (var present in presents)
                {
                    // Price times count: a present priced 50 and taken 3 times spends 150 points,
                    // and the pending use records 150.
                    var points = present.GetPrice() * present.MulticodeCount;
                    model.AddPendingUse(new PendingUse(PendingType.Present, present.Id, LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow),
                        present.ValidationInfo, 0, points, present.MulticodeCount));
                    model.SpendPoints(points);
                    model.UserValidatedPresent = true;
                    // A count of int.MinValue is left untouched. Any other count drops by the
                    // amount taken but never below zero, so 1 minus 3 gives 0.
                    if (present.AvailableCount != int.MinValue)
                    {
                        present.AvailableCount = Math.Max(0, present.AvailableCount - present.MulticodeCount);
                    }
                    // Only a card still in ShownCards is moved, and the sections are then
                    // re-sorted, which also rebuilds their child links.
                    if (present.MoveToHiddenAfterUse && model.ShownCards.Contains(present))
                    {
                        model.MoveCardFromShownToHidden(present);
                        model.SortSections();
                    }
                }
            }
            OnValidated();
            LpBackend.Instance.Frontend.UpdatePoints();
            var text = presents.Count > 0 ? I18N.TEASPOON_YOUR_PRESENTS : TextToShowOnValidationScreen;
            LpBackend.Instance.Frontend.ShowBonusCardValidationScreen(text, "", qrString, "");
        }

        private void OnValidated()
        {
            Engine.Instance.Model.UserValidatedBonusCard = true;
            Engine.Instance.Model.NeedToAskFeedbackAfterBonuscardValidation = true;
            Engine.ScheduleSaveModelImmediately();
        }
    }
}
