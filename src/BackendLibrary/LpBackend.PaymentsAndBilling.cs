/*
 * Runs the user-facing steps of paying and billing. Each UI callback checks its input or the
 * network state, then either shows a message or field error, or shows a waiting indicator and
 * schedules a backend task through Engine.ScheduleTaskImmediately. The payment handlers share
 * Engine.Instance.PaymentProcessingModel: the bill screen's pay button installs a new model, and
 * later card handlers write the amount into it and branch on its gate. Bill lists come from
 * Billing.GetSortedBills, with each category placed before its bills, and a few helpers format
 * sums and expose partner settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using BackendLibrary.Backend;
using BackendLibrary.Backend.Blackbox;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.ExternalIntegration.CheckClientExistence;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.Backend.PaymentProcessing;
using BackendLibrary.Backend.PaymentProcessing.ForgetBankCard;
using BackendLibrary.Backend.PaymentProcessing.GetBoundBankCards;
using BackendLibrary.Backend.PaymentProcessing.GetPaymentStatus;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Backend.PaymentProcessing.PaymentIntent;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.CacheFolder;
using BackendLibrary.Frontend;
using BackendLibrary.UserInterface;
using BackendLibrary.Utils.i18n;
using BackendLibrary.UtilsFolder;
using TorriDor;

namespace BackendLibrary
{
    public partial class LpBackend
    {
        public string TextToShowWithDigitalCode => Engine.Instance.Model.PartnerInfo.TextToShowWithDigitalCode;
        public string DigitalCodeValidationHintText => Engine.Instance.Model.PartnerInfo.DigitalCodeValidationHintText;

        public ExternalSmsValidationSettings ExternalSmsValidationSettings => Engine.Instance.Model.PartnerInfo.ExternalIntegration.ExternalSmsValidationSettings;
        public ExternalRegistrationSettings ExternalRegistrationSettings => Engine.Instance.Model.PartnerInfo.ExternalIntegration.ExternalRegistrationSettings;

        public Billing Billing => Engine.Instance.Billing;

        public LPImage PartnerImage
        {
            // Returns null both when no info-screen image exists and when it exists but is not
            // loaded yet, so callers cannot tell the two cases apart.
            get
            {
                var image = Engine.Instance.Model.PartnerInfo?.InfoScreenImage;
                return image != null && image.IsLoaded() ? image : null;
            }
        }

        #region payment system

        /// <summary>
        /// Stores the amount on the current payment model before validating it, so a rejected
        /// amount still stays on the model. It then starts a payment intent for a saved card.
        /// </summary>
        public void OnSelectBankCardForPayment(BankCard card, decimal amount)
        {
            Analytics.GoogleAnalytics.PAYMENT_PROCESSING_KNOWN_CARD_SELECTED();
            Engine.Instance.PaymentProcessingModel.Amount = amount;

            // A zero or negative amount hides both loading indicators, because a caller may have
            // shown either one, and reports an incorrect sum without scheduling anything.
            if (Engine.Instance.PaymentProcessingModel.Amount <= 0)
            {
                Instance.Frontend.HideLoadingIndicator();
                Instance.Frontend.HidePaymentLoadingIndicator();
                ApplicationMessage.CreateOkMessage(MessageLogicType.PaymentIntentStatusError, I18N.PAYMENT_SUM_INCORRECT);
                return;
            }

            switch (Engine.Instance.PaymentProcessingModel.PaymentGate)
            {
                // Only the Best2Pay gate treats a card that needs 3DS differently: it asks for
                // confirmation through a message instead of paying directly. Every other gate,
                // including SyveTor, schedules the same payment intent for the card.
                case TorriDor.BasePaymentModel.Gate.Best2Pay:
                    if (card.Need3DS)
                    {
                        ApplicationMessage.CreateNeed3DSMessage(card);
                        return;
                    }
                    Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
                    Engine.ScheduleTaskImmediately(new PaymentIntentTask(card));
                    break;
                case TorriDor.BasePaymentModel.Gate.SyveTor:
                    Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
                    Engine.ScheduleTaskImmediately(new PaymentIntentTask(card));
                    break;
                default:
                    Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
                    Engine.ScheduleTaskImmediately(new PaymentIntentTask(card));
                    break;
            }
        }

        public void OnClickedDeleteBankCardButton(BankCard card)
        {
            ApplicationMessage.CreateDeleteBankCardMessage(card);
        }

        public void OnClickedConfirmDeleteBankCard(BankCard card)
        {
            Analytics.GoogleAnalytics.PAYMENT_PROCESSING_KNOWN_CARD_DELETED();
            Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
            Engine.ScheduleTaskImmediately(new ForgetBankCardTask(card));
        }

        /// <summary>
        /// Pays with a card that is not saved. The YandexMoney gate goes straight to a payment
        /// intent with no card, and it is cast to BankCard to pick that constructor overload. Every
        /// other gate opens the screen for entering card details, which ends in
        /// OnClickedPayFromNewCardButton.
        /// </summary>
        public void OnClickedUseOtherBankCardForPayment(decimal amount)
        {
            Analytics.GoogleAnalytics.PAYMENT_PROCESSING_PAY_WITH_NEW_CARD();
            Engine.Instance.PaymentProcessingModel.Amount = amount;

            if (Engine.Instance.PaymentProcessingModel.Amount <= 0)
            {
                Instance.Frontend.HideLoadingIndicator();
                Instance.Frontend.HidePaymentLoadingIndicator();
                ApplicationMessage.CreateOkMessage(MessageLogicType.PaymentIntentStatusError, I18N.PAYMENT_SUM_INCORRECT);
                return;
            }

            switch (Engine.Instance.PaymentProcessingModel.PaymentGate)
            {
                case TorriDor.BasePaymentModel.Gate.YandexMoney:
                    Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
                    Engine.ScheduleTaskImmediately(new PaymentIntentTask((BankCard)null));
                    break;
                default:
                    Frontend.ShowBankCardInputInfomationScreen();
                    break;
            }
        }

        /// <summary>
        /// Retries the payment intent for the same saved card, this time passing the CVV the user
        /// typed.
        /// </summary>
        public void OnEnterBadBankCardCVV(string cvv, BankCard card)
        {
            Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
            Engine.ScheduleTaskImmediately(new PaymentIntentTask(card, cvv));
        }

        /// <summary>
        /// Called for each navigation in the payment web page. It returns true when the URI marks
        /// the end of the gate's page, after scheduling a status check that also carries whether to
        /// remember the card. It returns false so the page keeps navigating otherwise.
        /// </summary>
        public bool OnNavigationEventAtPaymentProcessingWebPage(string uri, bool needToRememberCard)
        {
            if (uri.Contains("syvetor.com"))
            {
                Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
                Engine.ScheduleTaskImmediately(new GetPaymentStatusTask(needToRememberCard));
                return true;
            }
            // The second host only counts when its URI also contains "success" and the server gate
            // is YandexMoney. Any other URI on that host is left to the web page.
            if (uri.Contains("yandex.ru") && uri.Contains("success") && Engine.Instance.Model.PPServerGate == BasePaymentModel.Gate.YandexMoney)
            {
                Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
                Engine.ScheduleTaskImmediately(new GetPaymentStatusTask(needToRememberCard));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks every field before returning, so all field errors appear together. A payment
        /// intent is scheduled only when no check failed.
        /// </summary>
        public void OnClickedPayFromNewCardButton(string pan, string date, string cvv, bool needToRemember)
        {
            var hasErrors = false;
            // The Luhn check runs on the PAN with spaces removed, since the input field may group
            // digits with spaces.
            if (!LpBackendUtils.LuhnCheck(pan.Replace(" ", "")))
            {
                Frontend.SetTextFieldError(I18N.CREDIT_CARD_INCORRECT_CHECKSUM, TextFieldErrorType.BankCardPanError);
                hasErrors = true;
            }

            if (string.IsNullOrWhiteSpace(pan))
            {
                Frontend.SetTextFieldError(I18N.CREDIT_CARD_NUMBER, TextFieldErrorType.BankCardPanError);
                hasErrors = true;
            }

            pan = pan.Replace(" ", "");
            // The lower bound of 12 applies only to non-empty input, because an empty PAN was
            // already reported by the blank check above.
            if (pan.Length < 12 && pan.Length > 0)
            {
                Frontend.SetTextFieldError(I18N.CREDIT_CARD_NUMBER_TOO_SHORT, TextFieldErrorType.BankCardPanError);
                hasErrors = true;
            }

            // Longer PANs are checked against the length rules of the card product found for this
            // number. An interval product accepts any length from MinLength to MaxLength, while
            // any other product accepts only exactly MinLength or exactly MaxLength. A PAN of
            // exactly 12 digits goes through neither this check nor the short check.
            if (pan.Length > 12 && pan.Length > 0)
            {
                ProductBankCard productBankCard = ProductBankCard.GetProductBankCardToValidate(pan);
                if (productBankCard.IsInterval)
                {
                    if (pan.Length < productBankCard.MinLength || pan.Length > productBankCard.MaxLength)
                    {
                        Frontend.SetTextFieldError(I18N.CREDIT_CARD_INCORRECT_CHECKSUM, TextFieldErrorType.BankCardPanError);
                        hasErrors = true;
                    }
                }
                else if (pan.Length != productBankCard.MinLength && pan.Length != productBankCard.MaxLength)
                {
                    Frontend.SetTextFieldError(I18N.CREDIT_CARD_INCORRECT_CHECKSUM, TextFieldErrorType.BankCardPanError);
                    hasErrors = true;
                }
            }

            // The expiry must be in MM/YY form, five characters with a slash, such as "07/25".
            if (string.IsNullOrWhiteSpace(date) || !date.Contains("/") || date.Length != 5)
            {
                Frontend.SetTextFieldError(I18N.CREDIT_CARD_INCORRECT_DATE, TextFieldErrorType.BankCardDateError);
                hasErrors = true;
            }

            if ((string.IsNullOrWhiteSpace(cvv) || cvv.Length != 3))
            {
                Frontend.SetTextFieldError(I18N.CREDIT_CARD_INCORRECT_DATE, TextFieldErrorType.BankCardCvvError);
                hasErrors = true;
            }

            var month = "";
            var year = "";
            // The two-digit year is widened to this century, so "07/25" yields month "07" and year
            // "2025", which are later converted to 7 and 2025.
            if (date.Contains("/"))
            {
                month = date.Split('/')[0];
                year = "20" + date.Split('/')[1];

                // Month 00, months above 12 and non-numeric month or year parts are rejected here.
                int parsedMonth;
                int parsedYear;
                if (!int.TryParse(month, out parsedMonth) || parsedMonth > 12 || parsedMonth <= 0 || !int.TryParse(year, out parsedYear))
                {
                    Frontend.SetTextFieldError(I18N.CREDIT_CARD_INCORRECT_DATE, TextFieldErrorType.BankCardDateError);
                    hasErrors = true;
                }
            }

            if (hasErrors)
            {
                return;
            }

            Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
            // The month and year are converted only after every check passed, so Convert.ToInt32
            // receives text that int.TryParse already accepted.
            Engine.ScheduleTaskImmediately(new PaymentIntentTask(null, cvv, pan, null, Convert.ToInt32(month), Convert.ToInt32(year), needToRemember));
        }

        public void OnClickedShowCVVHint()
        {
            ApplicationMessage.CreateCVVHintMessage();
        }

        /// <summary>
        /// Saves the persistence fields right after the change, so the geolocation choice survives
        /// a restart.
        /// </summary>
        public void SwitchWPCanUseGeolocation(bool isChecked)
        {
            Engine.Instance.PersistenceFields.WPCanUseGeolocation = isChecked;
            PersistenceCache.SavePersistenceFields();
        }

        public string InstagramAccessToken => Engine.Instance.Model.InstagramAccessToken;

        public void SetApplePushNotificationsStatus(bool status)
        {
            Engine.Instance.Model.AppleSubscriptionToPushStatus = status;
        }

        #endregion

        #region onNavigatedToLoyaltyCardScreen

        /// <summary>
        /// The digital-code button appears only when partner info exists and both its validation
        /// hint text and its digital-code text are non-blank.
        /// </summary>
        public bool NeedToShowDigitalQrCodeButtonOnLoyaltyCardScreen()
        {
            return Engine.Instance.Model.PartnerInfo != null && (!string.IsNullOrWhiteSpace(Engine.Instance.Model.PartnerInfo.DigitalCodeValidationHintText) && (!string.IsNullOrWhiteSpace(Engine.Instance.Model.PartnerInfo.TextToShowWithDigitalCode)));
        }

        /// <summary>
        /// Clears the screen's hints first. A digital code already held on the card is shown at
        /// once, even offline. Only when no code is held does it need a normal connection to ask
        /// the server for the code that matches the QR string.
        /// </summary>
        public void OnClickedShowDigitalCodeButtonOnLoyaltyCardScreen(string qrString, LoyaltyCard loyaltyCard)
        {
            Analytics.GoogleAnalytics.SHOW_DIGITAL_VALIDATION_CODE_BUTTON_PRESSED();

            Frontend.RemoveAllHintsFromLoyaltyValidationScreen();

            if (loyaltyCard != null && !string.IsNullOrWhiteSpace(loyaltyCard.DigitalCodeForCurrentQrCode))
            {
                Frontend.ShowDigitalLoyaltyCardCode(loyaltyCard.DigitalCodeForCurrentQrCode);
                return;
            }

            if (Engine.NetworkState != NetworkState.NormalConnection)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue,
                    I18N.INET_REQUIRED_TO_CONTINUE);

                return;
            }

            Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
            Engine.ScheduleTaskImmediately(new GetDigitalCodeForQrCodeTask(qrString, loyaltyCard));
        }

        public void OnClickedShowQrCodeButtonOnLoyaltyCardScreen()
        {
            Analytics.GoogleAnalytics.SHOW_QR_VALIDATION_CODE_BUTTON_PRESSED();

            Frontend.ShowLoyaltyCardQrCode();
        }


        /// <summary>
        /// Only bonus cards, and only when the digital-code button would be shown, try to show the
        /// hint about that button.
        /// </summary>
        public void OnNavigatedToLoyaltyCardValidationScreen(Card loyaltyCard)
        {
            if (!(loyaltyCard is BonusCard) || !NeedToShowDigitalQrCodeButtonOnLoyaltyCardScreen())
            {
                return;
            }
            HintsCenter.TryToShowDigitalQrCodeButtonHintOnLoyaltyCardScreen();
        }

        /// <summary>
        /// Clearing this flag lets HintsCenter show another hint later.
        /// </summary>
        public void OnDigitalQrCodeHintClosed()
        {
            HintsCenter.IsShowingHintNow = false;
        }

        #endregion

        #region billing

        /// <summary>
        /// Builds a flat list for the screen in which each category is followed by all of its
        /// cards. Any exception is swallowed, and whatever was added before it is still returned.
        /// </summary>
        public List<IMainScreenElement> GetAllBillCards()
        {
            List<IMainScreenElement> list = new List<IMainScreenElement>();
            try
            {
                foreach (BillCategory current in Engine.Instance.Billing.GetSortedBills())
                {
                    list.Add(current);
                    list.AddRange(current.Cards.Cast<IMainScreenElement>());
                }
            }
            catch
            {
            }

            return list;
        }

        /// <summary>
        /// Lists only categories with at least one bill that needs paying, each followed by just
        /// those bills. For example, a category with three bills, one unpaid, contributes the
        /// category and that one bill, while a fully paid category is left out.
        /// </summary>
        public List<IMainScreenElement> GetUnpaidBillCards()
        {
            List<IMainScreenElement> list = new List<IMainScreenElement>();
            try
            {
                foreach (BillCategory current in Engine.Instance.Billing.GetSortedBills())
                {
                    if (current.Cards.FirstOrDefault(card => { return (card as Bill).NeedToPay(); }) != null)
                    {
                        list.Add(current);
                        list.AddRange(current.Cards.Where(card => (card as Bill).NeedToPay()).Cast<IMainScreenElement>());
                    }
                }
            }
            catch
            {
            }

            return list;
        }

        /// <summary>
        /// Opens the first bill whose Id matches and remembers that Id in LastObjectId. If no bill
        /// matches, nothing happens.
        /// </summary>
        public void OnClickedBillOnBillingsListScreen(int id)
        {
            foreach (AbstractCard current in from category in Engine.Instance.Billing.GetSortedBills()
                from bill in category.Cards
                select new
                {
                    category,
                    bill
                }
                into a
                where a.bill.Id == id
                select a.bill)
            {
                LastObjectId = id;
                Frontend.ShowBillScreen(current as Bill);
                break;
            }
        }

        /// <summary>
        /// Searches all categories in sorted order and returns the first matching bill, or null
        /// when no Id matches.
        /// </summary>
        public Bill GetBillById(int id)
        {
            return (from bill in (from category in Engine.Instance.Billing.GetSortedBills()
                    from bill in category.Cards
                    select new
                    {
                        category,
                        bill
                    }).Where(a => a.bill.Id == id).Select(a => a.bill).Cast<Bill>()
                select bill).FirstOrDefault();
        }

        #endregion

        #region Payment

        /// <summary>
        /// A normal connection is required. The new model replaces any earlier payment model before
        /// the bound cards are fetched, so the later card handlers set the amount on, and read the
        /// gate from, this bill's model.
        /// </summary>
        public void OnClickedPayButtonOnBillScreen(Bill bill)
        {
            Analytics.GoogleAnalytics.GIFT_CERTIFICATES_GO_TO_PAYMENT_CLICKED();

            if (Engine.NetworkState != NetworkState.NormalConnection)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue,
                    I18N.INET_REQUIRED_TO_CONTINUE);

                return;
            }

            Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);

            Engine.Instance.PaymentProcessingModel = new PublicUtilitiesPaymentModel(bill);
            Engine.ScheduleTaskImmediately(new GetBoundBankCardsTask());
        }

        /// <summary>
        /// Uses invariant digits with a space as the group separator. For example, 1234.5 gives "1
        /// 234.50". Values below one come out as ".50" from this pattern, so a leading zero is
        /// added to make "0.50".
        /// </summary>
        public string FormatInputSumForPayment(double sum)
        {
            var nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            nfi.NumberGroupSeparator = " ";
            var str = sum.ToString("#,#.00", nfi);
            if (str.StartsWith("."))
            {
                str = str.Insert(0, "0");
            }
            return str;
        }

        /// <summary>
        /// Reads a string of digits as an amount in hundredths. Short input is left-padded to three
        /// digits before the point goes in before the last two, so "5" becomes "005", then "0.05",
        /// and "12345" becomes 123.45. The en-US culture makes the dot parse as the decimal
        /// separator.
        /// </summary>
        public double GetSumFromDigitsString(string digits)
        {
            while (digits.Length < 3)
            {
                digits = digits.Insert(0, "0");
            }
            digits = digits.Insert(digits.Length - 2, ".");
            return Convert.ToDouble(digits, new CultureInfo("en-US"));
        }

        public void OnClickedNextButtonOnExternalRegistrationStartScreen(string phone, bool checkboxValue = true)
        {
            // The phone must be exactly 18 characters and match the prefix, a space, a three-digit
            // code in brackets, a space, then a number grouped 3-2-2 with hyphens. The first
            // character of PhonePrefix is escaped with a backslash in the pattern.
            if (phone.Length != 18 || !Regex.IsMatch(phone, @"^\" + PhonePrefix + " ([(]{1}[0-9]{3}[)]{1}[ ]|^[0-9]{3}[ ])[0-9]{3}(\\-){1}[0-9]{2}(\\-){1}[0-9]{2}$"))
            {
                Frontend.SetTextFieldError(ExternalRegistrationSettings.HintErrorText, TextFieldErrorType.ExternalRegistrationStartScreenPhoneError);
                return;
            }

            if (Engine.NetworkState != NetworkState.NormalConnection)
            {
                ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
                return;
            }
            // Removes the prefix, keeps only the digits that remain and puts the prefix back at
            // the front. For example, prefix, then "(123) 456-78-90", becomes the prefix followed
            // by 1234567890. The formatted phone is also passed on to the task.
            var parsedPhoneNumber = phone.Replace(PhonePrefix, "").ToCharArray().Where(Char.IsDigit).Aggregate(PhonePrefix, (current, sym) => current + sym);
            Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
            Engine.ScheduleTaskImmediately(new CheckClientExistenceTask(parsedPhoneNumber, phone, checkboxValue));
        }
        #endregion
    }
}
