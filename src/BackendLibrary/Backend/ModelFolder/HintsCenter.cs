using System;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// Decides which tutorial hint shows when. Each hint of the partner is shown once (the shown
    /// types are kept in the model); a hint the partner has not defined is never shown. While a
    /// hint is on the screen, messages wait.
    /// </summary>
    public static class HintsCenter
    {
        /// <summary>
        /// Set by a present validation; the main screen then shows the exit validation hint once.
        /// </summary>
        public static bool NeedToShowExitValidationHint { get; set; }

        public static bool IsShowingHintNow { get; set; }

        private static Model Model
        {
            get { return Engine.Instance.Model; }
        }

        private static Hint TakeHintToShow(HintType type)
        {
            var hint = Hint.GetHintByType(type);
            if (hint == null || Model.ShownHints.Contains(type) || IsShowingHintNow)
            {
                return null;
            }
            return hint;
        }

        private static void MarkShown(HintType type)
        {
            if (!Model.ShownHints.Contains(type))
            {
                Model.ShownHints.Add(type);
            }
            IsShowingHintNow = true;
            Engine.ScheduleSaveModelImmediately();
        }

        /// <summary>
        /// Shown while the client has a bonus card and has never validated it.
        /// </summary>
        public static bool TryToShowBonusCardHintOnMainScreen()
        {
            if (Model.BonusCard == null || Model.UserValidatedBonusCard)
            {
                return false;
            }
            var hint = TakeHintToShow(HintType.MainScreenBonusCard);
            if (hint == null)
            {
                return false;
            }
            MarkShown(HintType.MainScreenBonusCard);
            LpBackend.Instance.Frontend.ShowBonusCardHintOnMainScreen(hint);
            return true;
        }

        public static void CloseBonusCardHintOnMainScreen()
        {
            IsShowingHintNow = false;
            LpBackend.Instance.Frontend.RemoveAllHintsFromMainScreen();
        }

        /// <summary>
        /// Shown while the welcome present is on the main screen and no present was taken yet.
        /// </summary>
        public static bool TryToShowFirstPresentHintOnMainScreen()
        {
            if (Model.StartPresentId == 0 || !(Model.GetCardFromShown(Model.StartPresentId) is Present) || Model.UserValidatedPresent)
            {
                return false;
            }
            var hint = TakeHintToShow(HintType.MainScreenFirstPresent);
            if (hint == null)
            {
                return false;
            }
            MarkShown(HintType.MainScreenFirstPresent);
            LpBackend.Instance.Frontend.ShowFirstPresentHintOnMainScreen(hint);
            return true;
        }

        /// <summary>
        /// The messages that waited for the hint come next.
        /// </summary>
        public static void CloseFirstPresentHintOnMainScreen()
        {
            IsShowingHintNow = false;
            LpBackend.Instance.Frontend.RemoveAllHintsFromMainScreen();
            Engine.Instance.MessageCenter.TryToShowNextMessage();
        }

        /// <summary>
        /// Explains the points on a present that costs points.
        /// </summary>
        public static bool TryToShowPointsHintOnPresentScreen(int cardId)
        {
            var present = Model.GetCard(cardId) as Present;
            if (present == null || !present.IsCardForPoints())
            {
                return false;
            }
            var hint = TakeHintToShow(HintType.PresentScreenPoints);
            if (hint == null)
            {
                return false;
            }
            MarkShown(HintType.PresentScreenPoints);
            LpBackend.Instance.Frontend.ShowPointsHintOnPresentScreen(cardId, hint);
            return true;
        }

        public static void ClosePointsHint()
        {
            IsShowingHintNow = false;
            LpBackend.Instance.Frontend.RemoveAllHintsFromPresentScreen();
        }

        /// <summary>
        /// Explains how to take a present the client can take now.
        /// </summary>
        public static bool TryToShowGetPresentHintOnPresentScreen(int cardId)
        {
            var present = Model.GetCard(cardId) as Present;
            if (present == null || Model.GetPointsAmount() < present.GetPrice())
            {
                return false;
            }
            var hint = TakeHintToShow(HintType.PresentScreenHowToGetPresent);
            if (hint == null)
            {
                return false;
            }
            MarkShown(HintType.PresentScreenHowToGetPresent);
            LpBackend.Instance.Frontend.ShowGetPresentHintOnPresentScreen(cardId, hint);
            return true;
        }

        public static void CloseGetPresentHintOnPresentScreen(int cardId)
        {
            IsShowingHintNow = false;
            LpBackend.Instance.Frontend.RemoveAllHintsFromPresentScreen();
        }

        public static void TryToShowValidateBonusCardHintOnSumInputScreen()
        {
            var hint = TakeHintToShow(HintType.SumScreenHowToUseBonusCard);
            if (hint == null)
            {
                return;
            }
            MarkShown(HintType.SumScreenHowToUseBonusCard);
            LpBackend.Instance.Frontend.ShowValidateBonusCardHintOnSumInputScreen(hint);
        }

        public static void CloseValidateBonusCardHint()
        {
            IsShowingHintNow = false;
            LpBackend.Instance.Frontend.RemoveAllHintsFromSumInputScreen();
        }

        /// <summary>
        /// After a present was taken: reminds the client of the bonus card. Unlike the others this
        /// hint shows after every present validation (NeedToShowExitValidationHint).
        /// </summary>
        public static void TryToShowExitPresentValidationHint()
        {
            var hint = Hint.GetHintByType(HintType.MainScreenDoNotForgetBonusCard);
            if (hint == null || Model.BonusCard == null)
            {
                Engine.Instance.MessageCenter.TryToShowNextMessage();
                return;
            }
            IsShowingHintNow = true;
            LpBackend.Instance.Frontend.ShowExitPresentValidationHintOnMainScreen(hint);
        }

        public static void CloseExitPresentValidationHint()
        {
            IsShowingHintNow = false;
            LpBackend.Instance.Frontend.RemoveAllHintsFromMainScreen();
            Engine.Instance.MessageCenter.TryToShowNextMessage();
        }

        public static void TryToShowDigitalQrCodeButtonHintOnLoyaltyCardScreen()
        {
            try
            {
                var hint = TakeHintToShow(HintType.DigitalQrCodeButtonHint);
                if (hint == null)
                {
                    return;
                }
                MarkShown(HintType.DigitalQrCodeButtonHint);
                LpBackend.Instance.Frontend.ShowDigitalQrCodeButtonHintOnLoyaltyCardScreen(hint);
            }
            catch (Exception e)
            {
                IsShowingHintNow = false;
                LpLogger.LOG_W("Cant show digital qr code button hint", e);
            }
        }
    }
}
