/*
 * Handles user actions for phone-based external registration, SMS code confirmation and resend,
 * payment links opened from cards, support and log emails, social-network profile import, feedback
 * submission and a few menu and gift helpers. Most handlers follow the same path: check the input
 * or the network state, show a loading indicator, then hand the work to the engine with
 * ScheduleTaskImmediately, leaving the task to finish the flow. Phone numbers are reduced to
 * PhonePrefix followed by their digits before any task gets them. State is shared through
 * Engine.Instance.Model, Engine.Instance.PaymentProcessingModel and the requestSmsCurrentCount
 * counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ExternalIntegration.RegisterNewClient;
using BackendLibrary.Backend.ExternalIntegration.SmsCodeRequest;
using BackendLibrary.Backend.ExternalIntegration.SmsVerification;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using static BackendLibrary.Backend.ModelFolder.PartnerInfo;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.PaymentProcessing.GetBoundBankCards;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Frontend;
using BackendLibrary.LogFolder;
using BackendLibrary.PlatformConfiguration;
using BackendLibrary.SocialNetworks;
using BackendLibrary.UserInterface;
using BackendLibrary.Utils.i18n;
using Lotz.Xam.Messaging;
using TorriDor;
using TorriDor.Modules.Billing;
using TorriDor.ModelFolder.Cards.Coupons;
using Newtonsoft.Json.Linq;
using Xamarin.Facebook;
using Constants = Xamarin.Facebook.Constants;
using Object = Java.Lang.Object;
using Network = BackendLibrary.Backend.EngineFolder.Network;

namespace BackendLibrary {
  public partial class LpBackend {
    /// <summary>
    /// Every field check runs even after an earlier one fails, so all invalid fields show their
    /// errors at once. The connection check comes after them and returns on its own, so nothing is
    /// scheduled offline even when the form is valid.
    /// </summary>
    public void OnClickedNextButtonOnExternalRegistrationFormScreen(string phone, string name, string surname, string email) {
      bool isRegisterFormError = false;
      // The length of 18 and the pattern together require the masked form: the prefix, a space,
      // three digits in parentheses, a space, then three digits, a hyphen, two digits, a hyphen
      // and two digits.
      if (phone.Length != 18 || !System.Text.RegularExpressions.Regex.IsMatch(phone, @"^\" + PhonePrefix + " ([(]{1}[0-9]{3}[)]{1}[ ]|^[0-9]{3}[ ])[0-9]{3}(\\-){1}[0-9]{2}(\\-){1}[0-9]{2}$")) {
        Frontend.SetTextFieldError(ExternalRegistrationSettings.HintErrorText, TextFieldErrorType.ExternalRegistrationFormScreenPhoneError);
        isRegisterFormError = true;
      }
      if (string.IsNullOrWhiteSpace(name) || name.Length > 20) {
        Frontend.SetTextFieldError(ExternalRegistrationSettings.HintErrorText, TextFieldErrorType.ExternalRegistrationFormScreenNameError);
        isRegisterFormError = true;
      }
      if (string.IsNullOrWhiteSpace(surname)) {
        Frontend.SetTextFieldError(ExternalRegistrationSettings.HintErrorText, TextFieldErrorType.ExternalRegistrationFormScreenSurnameError);
        isRegisterFormError = true;
      }
      // The email field is checked only when the partner's registration settings include an email
      // question.
      if (ExternalRegistrationSettings.EmailQuestion != null) {
        if (string.IsNullOrWhiteSpace(email) || !System.Text.RegularExpressions.Regex.IsMatch(email, @"^[a-zA-Z0-9\-\!\#\$\%\&\'\*\+\/\=\?\^_\`\{\|\}\~]+(\.[a-zA-Z0-9\-\!\#\$\%\&\'\*\+\/\=\?\^_\`\~]+)*@([a-zA-Z0-9]([a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?\.)+[a-zA-Z]{2,6}$")) {
          Frontend.SetTextFieldError(ExternalRegistrationSettings.HintErrorText, TextFieldErrorType.ExternalRegistrationFormScreenEmailError);
          isRegisterFormError = true;
        }
      }
      if (Engine.NetworkState != Network.NetworkState.NormalConnection) {
        ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
        return;
      }
      if (!isRegisterFormError) {
        if (ExternalRegistrationSettings.EmailQuestion != null) {
          // The email answer is written to the registration question and to the partner's
          // EditEmail question. The model is flagged as having unsent personal info so the answer
          // can be sent later.
          ExternalRegistrationSettings.EmailQuestion.EnteredAnswer = new EnteredAnswer(QuestionType.EditEmail,ExternalRegistrationSettings.EmailQuestion.Id,email);
          Engine.Instance.Model.PartnerInfo.Questions.FirstOrDefault(arg => arg.Type == QuestionType.EditEmail).EnteredAnswer = ExternalRegistrationSettings.EmailQuestion.EnteredAnswer;
          Engine.Instance.Model.HasUnsentPersonalInfo = true;
          Engine.Instance.Model.SetCorrectUserDataFlags();
        }
        //add prefix in phone number
        phone = phone.Replace(PhonePrefix, "");
        // Removing the prefix first keeps its own digits from being counted twice. The remaining
        // digits are then appended to one copy of the prefix, so a masked value like prefix + "
        // (123) 456-78-90" becomes the prefix followed by 1234567890.
        var phoneValue = phone.ToCharArray().Where(char.IsDigit).Aggregate(PhonePrefix, (current, sym) => current + sym);
        Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
        Engine.ScheduleTaskImmediately(new RegisterNewClientTask(phoneValue, name, surname));
      }
    }

    public void OnClickedNextButtonOnExternalSmsConfirmationScreen(string phone, string code) {
      // Blank codes and codes outside the configured length range are rejected before the
      // connection check, so an empty code gets a field error even when offline.
      if (string.IsNullOrWhiteSpace(code) || code.Length > ExternalSmsValidationSettings.SmsCodeMaxLength || code.Length < ExternalSmsValidationSettings.SmsCodeMinLength) {
        Frontend.SetTextFieldError(ExternalRegistrationSettings.HintErrorText, TextFieldErrorType.ExternalRegistrationFormSmsCodeError);
        return;
      }

      if (Engine.NetworkState != Network.NetworkState.NormalConnection) {
        ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
        return;
      }

      // Uses the same normalization as the registration form, so verification gets the number in
      // the form the registration task received.
      phone = phone.Replace(PhonePrefix, "");
      var phoneValue = phone.ToCharArray().Where(char.IsDigit).Aggregate(PhonePrefix, (current, sym) => current + sym);
      Frontend.ShowLoadingIndicator(I18N.WAIT_CHECKING_CODE);
      Engine.ScheduleTaskImmediately(new SmsVerificationTask(phoneValue, code));
    }

    public void OnClickedRequestSmsOnExternalSmsConfirmationScreen(string phone) {
      if (Engine.NetworkState != Network.NetworkState.NormalConnection) {
        ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
        return;
      }

      // -1 means the counter has not been set yet. The first request loads it from the configured
      // maximum. For example, with a maximum of 3 the presses leave 2, 1 and 0 and each sends a
      // request, and the fourth press gets the max-retries message.
      if (requestSmsCurrentCount == -1) {
        requestSmsCurrentCount = ExternalSmsValidationSettings.RetrySmsRequestMaxCount;
      }

      phone = phone.Replace(PhonePrefix, "");
      var phoneValue = phone.ToCharArray().Where(char.IsDigit).Aggregate(PhonePrefix, (current, sym) => current + sym);
     
      if (requestSmsCurrentCount == 0) {
        ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable, ExternalSmsValidationSettings.SmsEnterCodeMaxRetriesReached);
        return;
      }
      
      // The counter goes down before the task is scheduled, so a request that later fails still
      // uses up one attempt.
      requestSmsCurrentCount--;
      Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
      Engine.ScheduleTaskImmediately(new SmsCodeRequestTask(phoneValue));    
    }

    public void OnClickedInfoButtonOnExternalRegistrationStartScreen() {
      ApplicationMessage.CreateOkMessage(MessageLogicType.ExternalRegistrationInfo, ExternalRegistrationSettings.PhoneInfoMessageText);
    }
    

    /// <summary>
    /// The seconds are added to LpDateTime.DefaultDateTime and only the minutes and seconds are
    /// printed. If that base time has zero minutes and seconds, 75 gives "01:15", and 3675 also
    /// gives "01:15" because hours are dropped.
    /// </summary>
    public string GetSmsAuthorizationTimerText(int seconds) {
      var timer = LpDateTime.DefaultDateTime.AddSeconds(seconds);
      return timer.ToString("mm:ss");
    }

    /// <summary>
    /// Checks the opened url for a payment link and starts the payment; otherwise stores the card id and calls sync task
    /// </summary>
    public void OnOpenUrlCardTriggered(int cardId, string url = null) {
      // Only URLs that begin with the billing service's payment address are treated as payment
      // links. All other URLs, including null or blank ones, go to the sync branch.
      if (!string.IsNullOrWhiteSpace(url) && url.StartsWith(Billing.NvServicePaymentsUrl)) {
        try {
          LpLogger.LOG_I("Payment link detected in " + cardId);
          Frontend.ShowLoadingIndicator(I18N.LOADING);
          var arguments = HttpUtility.ParseQueryString(new Uri(url).Query);
          var description = HttpUtility.UrlDecode(arguments["description"]);
          // Amounts are parsed with the invariant culture, so "12.5" reads the same on any device
          // locale. A malformed value or URL throws and ends in the catch below.
          var amount = Convert.ToDecimal(arguments["purchase-amount"], System.Globalization.CultureInfo.InvariantCulture);
          var fee = Convert.ToDecimal(arguments["fee"], System.Globalization.CultureInfo.InvariantCulture);
          var orderId = Convert.ToInt32(arguments["order-id"]);
          var techName = arguments["tech-name"];
          var accountNumber = arguments["account-number"];
          var handlerType = arguments["handler-type"];
          // Only this handler type builds a payment model. Any other type just hides the indicator
          // and returns, with no message to the user.
          if (handlerType == "NV_SERVICE_ORDER") {
            Engine.Instance.PaymentProcessingModel = new NvServicePaymentModel(amount) {
              FeePercent = fee,
              DeliveryOrderId = orderId,
              CustomHeader = description,
              TechName = techName,
              AccountNumber = accountNumber,
            };
          } else {
            Frontend.HideLoadingIndicator();
            return;
          }
          // The bound-card task continues the payment using the PaymentProcessingModel set just
          // above.
          Engine.ScheduleTaskImmediately(new GetBoundBankCardsTask());
        } catch (Exception ex) {
          LpLogger.LOG_W("Error in payment link parsing", ex);
          Frontend.HideLoadingIndicator();
          ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable, I18N.SORRY_FUNCTION_UNVAILABLE);
        }
      } else {
        // The card id is stored in the model before the sync is scheduled, so it is already in
        // place when the sync runs.
        Engine.Instance.Model.OpenUrlTriggerCardId = cardId;
        Engine.ScheduleTaskImmediately(new SyncTask(false, null));
      }
    }

    /// <summary>
    /// Debug builds always show the button. Other builds show it only when at least one logged
    /// entry has Error level.
    /// </summary>
    public bool NeedToShowSendLogsViaEmailButton() {
      if (PlatformConfiguration.IsDebugConfiguration) return true;
      return LpLogger.GetLogs().Any(log => log.LogLevel == LogLevel.Error);
    }

    public void SendErrorLogsViaEmail() {
      var logs = LpLogger.GetLogs();
      var stringBuilder = new System.Text.StringBuilder();
      foreach (var log in logs) {
        // Each entry becomes one "LEVEL | data | timestamp" line. The whole text is then encrypted
        // as a single string and placed in the email body between two copies of the localized
        // message.
        stringBuilder.AppendLine(log.LevelString.ToUpper() + " | " + log.Data + " | " + log.Timestamp);
      }
      var encryptedData = Backend.Utils.Crypto.LpEncryptString(stringBuilder.ToString());
      // The subject carries the public id, partner id, OS name and build version, so the recipient
      // can match the logs to a user and build.
      SendEmail(
        "crash-logs@mail.example",
        "Logs " + PublicId + "-" + PartnerId + "-" + PlatformConfiguration.OSName + "-" + PlatformConfiguration.BuildVersion,
        I18N.SEND_ERROR_LOGS_MESSAGE + "\n\n" + encryptedData + "\n\n" + I18N.SEND_ERROR_LOGS_MESSAGE
      );
    }

    public void WriteEmailToSupport() {
      SendEmail(
        "support@mail.example",
        "Support " + PublicId + "-" + PartnerId + "-" + PlatformConfiguration.OSName + "-" + PlatformConfiguration.BuildVersion,
        I18N.SUPPORT_EMAIL_TEMPLATE_DESCRIBE_PROBLEM
      );
    }

    public void WriteEmailToSupportRestoreAccount() {
      SendEmail(
        "support@mail.example",
        "Support (Account restore) " + PublicId + "-" + PartnerId + "-" + PlatformConfiguration.OSName + "-" + PlatformConfiguration.BuildVersion,
        string.Format(I18N.SUPPORT_EMAIL_TEMPLATE_RESTORE_POINTS, PublicId)
      );
    }
    /// <summary>
    /// Every failure here is silent. It returns early for an OS name containing the checked text or
    /// when the device cannot send email, and all exceptions are swallowed, so callers get no sign
    /// that nothing was sent.
    /// </summary>
    private void SendEmail(string to, string subject, string body) {
      try {
        if (PlatformConfiguration.OSName.ToLower().Contains("andyos")) return;
        var send = new global::Frontend.Helpers.EmailTaskAndroid();
        if (!send.CanSendEmail) return;
        send.SendEmail(to, subject, body);
      } catch {
      }
    }

    public bool IsOneMenuCategory() {
      // True only when there is exactly one sorted category. Zero or several categories give
      // false.
      return new List<MenuCategory>(Engine.Instance.Model.Menu.SortedCategories).Count == 1;
    }

    public bool IsGeofencingEnabled() {
      // The null and empty checks come first and short-circuit, so AreGeofencesEnabled is called
      // only when the module exists and has at least one zone.
      return Engine.GeofencingModule != null && Engine.GeofencingModule.GeofenceZones != null && Engine.GeofencingModule.GeofenceZones.Count > 0 && Engine.GeofencingModule.AreGeofencesEnabled();
    }

    /// <summary>
    /// Builds the donation payment model and starts the same bound-card task used by payment links.
    /// The task then works from whichever payment model was assigned last.
    /// </summary>
    public void OnSelectMakePaymentType(int id, MakePaymentCard card) {
      if (Engine.NetworkState != Network.NetworkState.NormalConnection) {
        ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
        return;
      }
      Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
      Engine.Instance.PaymentProcessingModel = new DonationPaymentModel(id, card);
      Engine.ScheduleTaskImmediately(new GetBoundBankCardsTask());
    }


    public void OnClickedRedeemMulticodeButton() {
      BonusCard.TeaspoonValidate();
    }

    public void NotifyOnMenuUpdated() {
      // The flag is one-shot and is cleared before navigating, so later menu updates do not open
      // the menu screen again. If no ShowMenuCard exists, null is passed on.
      if (GoToMenuScreenAfterUpdate) {
        GoToMenuScreenAfterUpdate = false;
        Frontend.HideLoadingIndicator();
        LpBackendUtils.OnClickedMenuCardOnMainScreen(Engine.Instance.Model.AllCards.FirstOrDefault(card => card is ShowMenuCard) as ShowMenuCard);
      }
    }
    
    public void OnClickedDoneButtonOnFeedbackScreen(string feedback, int grade, int ccid = 0, int orderId = 0, int salesOutletId = -1) {
      // The feedback prompt flag is cleared first, so the prompt is not shown again whatever
      // happens next.
      Engine.Instance.Model.NeedToAskFeedbackAfterBonuscardValidation = false;
      // A ccid of 0 means none was given. When a pending validation exists, its ClientCouponId is
      // used instead: ccid 0 with a pending coupon 42 becomes 42, while ccid 7 stays 7.
      ccid = ccid == 0 && Engine.LastPending != null ? Engine.LastPending.ValidationInfo.ClientCouponId : ccid;
      Instance.OnClickedSubmitButtonOnFeedbackMessagebox(feedback, grade, FeedbackType.Default, ccid, orderId, salesOutletId);
      // The main screen is shown first and the model is saved afterwards, so the cleared flag and
      // the submitted feedback are saved.
      Instance.Frontend.ShowMainScreen();
      Engine.ScheduleSaveModelImmediately();
    }

    public TorriDor.DOEngine DOEngine {
      get { return Engine.Instance.DOEngine; }
    }

    /// <summary>
    /// This is async void, so callers cannot await it or see its errors. The outer catch handles
    /// every failure by logging and returning to the main screen. A blank token skips the request
    /// and goes straight to the main screen.
    /// </summary>
    public async void LoadPersonalDataFromSocialNetwork(SocialAccount.SocialNetworkType type, string token, bool canNavigateBack, string email = null) {
      try {
        if (string.IsNullOrWhiteSpace(token)) {
          Frontend.ShowMainScreen();
          return;
        }
        Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
        var wc = new WebClient();
        // A network type with no case below leaves the URL empty, and the failing request lands in
        // the outer catch.
        var requestUrl = "";
        // These start as null, so their blank checks below always pass. Only email can arrive from
        // the caller, and a value passed in is kept over the one in the profile.
        string id = null;
        string name = null;
        string surname = null;
        string birthday = null;
        switch (type) {
          case SocialAccount.SocialNetworkType.Vkontakte:
            requestUrl = "https://api.vk.com/method/users.get?fields=bdate&access_token=" + token;
            break;
          case SocialAccount.SocialNetworkType.Facebook:
            requestUrl = "https://graph.facebook.com/me?fields=" + HttpUtility.UrlEncode("id,first_name,last_name,birthday,email") + "&access_token=" + token;
            break;
          case SocialAccount.SocialNetworkType.Google:
            requestUrl = "https://www.googleapis.com/plus/v1/people/me?access_token=" + token;
            break;
        }
        // The request goes through Server.OutsideUrl, not to the raw address.
        var stringResult = await wc.DownloadStringTaskAsync(Server.OutsideUrl(requestUrl));
       
        var jsonResult = (JObject) Newtonsoft.Json.JsonConvert.DeserializeObject(stringResult);
        switch (type) {
          case SocialAccount.SocialNetworkType.Vkontakte:
            try {
              if (string.IsNullOrWhiteSpace(id)) {
                // Profile fields are read from the first element of the "response" array. This
                // network's request asks for no email, so email stays whatever the caller passed.
                id = jsonResult["response"].Value<JArray>()[0]["uid"].Value<string>();
              }

              if (string.IsNullOrWhiteSpace(birthday)) {
                // A missing birth date becomes an empty string, so no birthday answer is filled in
                // below.
                birthday = jsonResult["response"].Value<JArray>()[0]["bdate"] == null
                  ? ""
                  : jsonResult["response"].Value<JArray>()[0]["bdate"].Value<string>();
              }
              if (string.IsNullOrWhiteSpace(name)) {
                name = jsonResult["response"].Value<JArray>()[0]["first_name"].Value<string>();
              }
              if (string.IsNullOrWhiteSpace(surname)) {
                surname = jsonResult["response"].Value<JArray>()[0]["last_name"].Value<string>();
              }
              Engine.Instance.Model.VkontakteAccount = new SocialAccount(SocialAccount.SocialNetworkType.Vkontakte) {
                Id = id,
                BirthDate = birthday,
                FirstName = name,
                LastName = surname
              };
            } catch { }
            // Each network's parsing has its own catch. A missing field leaves the social account
            // unset, but values read before the failure are kept and still fill questions below.
            break;
          case SocialAccount.SocialNetworkType.Google:
            try {
              if (string.IsNullOrWhiteSpace(id)) {
                id = jsonResult["id"].Value<string>();
              }
              if (string.IsNullOrWhiteSpace(birthday)) {
                birthday = jsonResult["birthday"] == null ? "" : jsonResult["birthday"].Value<string>();
                if (!string.IsNullOrWhiteSpace(birthday)) {
                  // The birthday arrives as year-month-day and is reordered to day.month.year, so
                  // "1990-04-25" becomes "25.04.1990".
                  var bdayDay = birthday.Split('-')[2];
                  var bdayMonth = birthday.Split('-')[1];
                  var bdayYear = birthday.Split('-')[0];
                  birthday = bdayDay + "." + bdayMonth + "." + bdayYear;
                }

              }
              if (string.IsNullOrWhiteSpace(name)) {
                name = jsonResult["name"]["givenName"].Value<string>();
              }
              if (string.IsNullOrWhiteSpace(surname)) {
                surname = jsonResult["name"]["familyName"].Value<string>();
              }
              if (string.IsNullOrWhiteSpace(email)) {
                email = jsonResult["emails"].Value<JArray>()[0]["value"].Value<string>();
              }
              Engine.Instance.Model.GoogleAccount = new SocialAccount(SocialAccount.SocialNetworkType.Google) {
                Id = id,
                BirthDate = birthday,
                FirstName = name,
                LastName = surname,
                Email = email
              };
            } catch { }
            break;
          case SocialAccount.SocialNetworkType.Facebook:
            try {
              if (string.IsNullOrWhiteSpace(id)) {
                id = jsonResult["id"].Value<string>();
              }
              if (string.IsNullOrWhiteSpace(birthday)) {
                birthday = jsonResult["birthday"] == null ? "" : jsonResult["birthday"].Value<string>();
                if (!string.IsNullOrWhiteSpace(birthday)) {
                  // The birthday arrives as month/day/year and is reordered to day.month.year, so
                  // "04/25/1990" becomes "25.04.1990".
                  var bdayDay = birthday.Split('/')[1];
                  var bdayMonth = birthday.Split('/')[0];
                  var bdayYear = birthday.Split('/')[2];
                  birthday = bdayDay + "." + bdayMonth + "." + bdayYear;
                }

              }
              if (string.IsNullOrWhiteSpace(name)) {
                name = jsonResult["first_name"].Value<string>();
              }
              if (string.IsNullOrWhiteSpace(surname)) {
                surname = jsonResult["last_name"].Value<string>();
              }
              if (string.IsNullOrWhiteSpace(email)) {
                email = jsonResult["email"] == null ? "" : jsonResult["email"].Value<string>();
              }
              Engine.Instance.Model.FacebookAccount = new SocialAccount(SocialAccount.SocialNetworkType.Facebook) {
                Id = id,
                BirthDate = birthday,
                FirstName = name,
                LastName = surname,
                Email = email
              };
            } catch { }
            break;
        }

        var questions = PersonalInfoQuestions;
        var questionsToSavePersonalInfo = new List<EnteredAnswer>();
        // Blank values are skipped. A question can match more than one rule, and the birthday
        // fills both Birthdate questions and every Date-type question.
        foreach (var question in questions) {
          if (question.MetaData == QuestionMeta.Email && !string.IsNullOrWhiteSpace(email)) {
            question.EnteredAnswer = new EnteredAnswer(question.Type, question.Id, email);
            questionsToSavePersonalInfo.Add(question.EnteredAnswer);
          }

          if (question.MetaData == QuestionMeta.Name && !string.IsNullOrWhiteSpace(name)) {
            question.EnteredAnswer = new EnteredAnswer(question.Type, question.Id, name);
            questionsToSavePersonalInfo.Add(question.EnteredAnswer);
          }

          if (question.MetaData == QuestionMeta.Surname && !string.IsNullOrWhiteSpace(surname)) {
            question.EnteredAnswer = new EnteredAnswer(question.Type, question.Id, surname);
            questionsToSavePersonalInfo.Add(question.EnteredAnswer);
          }

          if ((question.MetaData == QuestionMeta.Birthdate && !string.IsNullOrWhiteSpace(birthday)) || (question.Type == QuestionType.Date && !string.IsNullOrWhiteSpace(birthday))) {
            question.EnteredAnswer = new EnteredAnswer(question.Type, question.Id, birthday);
            questionsToSavePersonalInfo.Add(question.EnteredAnswer);
          }
        }
        // The model is saved before the collected answers are passed on to be saved and the main
        // screen is shown.
        Engine.ScheduleSaveModelImmediately();
        Frontend.HideLoadingIndicator();
        LpBackendUtils.SavePersonalInfoAndShowMainScreen(questionsToSavePersonalInfo, canNavigateBack);
      } catch (Exception ex) {
        // Web errors are logged with their status only, and other errors with the full exception.
        // Both paths hide the indicator and return to the main screen.
        if (ex is WebException) LpLogger.LOG_W("Social auth: " + type + " | " + (ex as WebException).Status);
        else LpLogger.LOG_W("Social auth: " + type, ex);
        Frontend.HideLoadingIndicator();
        Frontend.ShowMainScreen();
      }
    }

    public List<AuthType> GetAuthTypes() {
      // Returns the model's own list, not a copy, so changes made by the caller affect the partner
      // info.
      return Engine.Instance.Model.PartnerInfo.AuthTypes;
    }

    public void OnClickedDOGiftPosition(int giftPositionId) {
      // Only a position in the presents category with a matching id counts. An unknown id returns
      // without any message.
      var giftPosition = DOEngine.MenuPositions.FirstOrDefault(arg => arg.Id == giftPositionId && arg.CategoryId == DOEngine.PresentsCategoryId);
      if (giftPosition == null) return;
      // The image load is scheduled at high priority before the screen is shown. The cast gives
      // null if the position is not a DOGiftPosition.
      Engine.ScheduleHighPriorityLoadLpImage(giftPosition.Image);
      Frontend.ShowDOGiftPositionScreen(giftPosition as TorriDor.DOGiftPosition);
    }
  }
}
