/*
 * Event handlers that the UI calls on a shared partial backend class, covering the validation
 * screen, the invite-friend flow, the info-screen city and language pickers, URL routing, points
 * restore, phone confirmation and section/category navigation, plus read-only accessors over
 * partner info in the model. Most handlers follow one pattern: record the press in analytics,
 * check Engine.NetworkState, show a loading indicator and hand the work to an Engine task whose
 * callback or completion drives the next screen. The handlers share state through
 * Engine.IsOnValidationScreen, LastObjectId and the fields _lastDoneButtonTimestamp and
 * _needToAskAboutApp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Webkit;
using BackendLibrary.Backend;
using BackendLibrary.Backend.Blackbox;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.Backend.ModelFolder.Internal;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Frontend;
using BackendLibrary.LogFolder;
using BackendLibrary.PlatformConfiguration;
using BackendLibrary.QuestionProxy;
using BackendLibrary.SocialNetworks;
using BackendLibrary.SocialNetworks.Odnoklassniki;
using static BackendLibrary.SocialNetworks.SocialAccount;
using BackendLibrary.UtilsFolder;
using BackendLibrary.Utils.i18n;
using TorriDor;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Deserializers;
using Language = BackendLibrary.Backend.ModelFolder.Language;

namespace BackendLibrary
{
	public partial class LpBackend
	{
		/// <summary>
		/// Debounces the Done button by one second. If the last accepted press was at 5000 ms and
		/// the next comes at 5600 ms, the difference is 600 and the press is ignored. The timestamp
		/// is not updated in that case, so a press at 6100 ms (difference 1100) goes through.
		/// </summary>
		public void OnClickedDoneButtonOnShowQRCodeCardValidationScreen()
		{
			if (LpDateTime.DateTimeTotalMillis(LpDateTime.Now) - _lastDoneButtonTimestamp < 1000)
			{
				LpLogger.LOG_W("Multiply clicks on redeem button detected");
				return;
			}
			_lastDoneButtonTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
			Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.PresentValidationScreen, I18N.GetKeyByValue(I18N.DONE), new AnalyticsOption(AnalyticsOption.ButtonText, I18N.DONE));
			// The validation flag is cleared before the main screen is shown and the sync is
			// scheduled.
			Engine.IsOnValidationScreen = false;
			Frontend.ShowMainScreen();
			Engine.ScheduleUberSync();
		}

		public void MakeCallToTechsupport()
		{
			Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.Default, I18N.GetKeyByValue(I18N.TECHSUPPORT), new AnalyticsOption(AnalyticsOption.ButtonText, I18N.TECHSUPPORT));
			ApplicationMessage.CreateCallToTechsupportMessage("");
		}

		public void OnInviteFriendScreenOpened()
        {
			// A code of 0 counts as missing, like a null promo code. GeneratePromoCodeTask is
			// expected to fill the model while the loading indicator is shown.
			if (Engine.Instance.Model.InviteFriendPromoCode == null || Engine.Instance.Model.InviteFriendPromoCode.Code == 0)
            {
                LpLogger.LOG_I("No valid promo code for invite friend found. Trying to get one.");
				Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
				Engine.ScheduleTaskImmediately(new GeneratePromoCodeTask());
			}
			else
			{
				LpLogger.LOG_I("Promo code: " + Engine.Instance.Model.InviteFriendPromoCode.Code + " for invite friend is available");
			}
        }

        /// <summary>
        /// Branch order decides the route: an installed native app always wins, then Facebook and
        /// Odnoklassniki get fixed handling, then the one-time ask dialog, then posting or logging
        /// in with the app's own message.
        /// </summary>
        public void OnClickedSocialNetworkButtonOnInviteFriendScreen(SocialNetworkType type, int cardId)
		{
			// The label is built from the enum name, for example "SOCIAL_BUTTON" + Twitter gives
			// "SOCIAL_BUTTONTwitter".
			Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.InviteFriendSecondScreen, "SOCIAL_BUTTON" + type);
			
            // Only a complete lack of connection blocks sharing here, while the info-screen
            // handlers require NormalConnection.
            if (Engine.NetworkState == NetworkState.NoInternetConnection)
            {
				ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
				return;
            }
			var card = GetCard(cardId) as InviteFriendCard;
			
			if (Frontend.IsNativeAppExist(type))
            {
				LpLogger.LOG_I("InviteFriend, post with native app: " + type);
				Frontend.ShowNativePostMessage(type, card);
			}
            else if (type == SocialNetworkType.Facebook)
            {
				// The positive answer runs the SocialHelper callback. The negative answer opens
				// the web sharer with the card's link in the browser.
				ApplicationMessage.CreateAskAboutNativeAppAndroidMessage(type, () =>
				{
					var helper = new global::Frontend.Helpers.SocialHelper(type);
					helper.CallbackToOkButton().Invoke();
				}, 
				() => 
				{
					Frontend.OpenUrl("https://www.facebook.com/sharer/sharer.php?u=" + card.LpLinkWithoutPrefix, true, false);
				});
			}
			else if (type == SocialNetworkType.Odnoklassniki)
			{
				var uriOk = OdnoklassnikiAuth.PostUriWithoutApi(card);
				Frontend.OpenUrl(uriOk, true, false);
			}
			else if ((!IsBlackBerry() && _needToAskAboutApp) || type == SocialNetworkType.Twitter)
			{
				var helper = new global::Frontend.Helpers.SocialHelper(type);
				Message.PositiveButtonClick positive = () =>
				{
					helper.CallbackToOkButton().Invoke();
					_needToAskAboutApp = false;
				};
				ApplicationMessage.CreateAskAboutNativeAppAndroidMessage(type, positive, () =>
				{
					// For Twitter, declining the native app ends the flow without posting.
					if (type == SocialNetworkType.Twitter)
                    {
						return;
                    }
					_needToAskAboutApp = false;
					if (IsLoggedIn(type))
					{
						LpLogger.LOG_I("InviteFriend, post with our message: " + type);
						Frontend.ShowInviteFriendPostMessage(type, card);
					}
					else
					{
						LpLogger.LOG_I("InviteFriend, preparing to login: " + type);
						Frontend.SocialNetworkLogin(type, card);
					}
				});
			}
			else 
			{
				if (type == SocialNetworkType.Twitter)
                {
					return;
                }
				if (IsLoggedIn(type))
				{
					LpLogger.LOG_I("InviteFriend, post with our message: " + type);
					Frontend.ShowInviteFriendPostMessage(type, card);
				}
				else
				{
					LpLogger.LOG_I("InviteFriend, preparing to login: " + type);
					Frontend.SocialNetworkLogin(type, card);
				}
			}
		}

		public void OnClickedSendSmsOnInviteFriendScreen(int cardId)
        {
			Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.InviteFriendSecondScreen, I18N.GetKeyByValue(I18N.INVITE_FRIEND_SEND_SMS), 
				new AnalyticsOption(AnalyticsOption.ButtonText, I18N.INVITE_FRIEND_SEND_SMS));
            LpLogger.LOG_I("InviteFriend, preparing to send sms with code: " + Engine.Instance.Model.InviteFriendPromoCode.Code);
			var card = GetCard(cardId) as InviteFriendCard;
			if (card != null)
            {
				// The SMS body comes from the card itself. A card id that does not resolve to an
				// InviteFriendCard shows the "function unavailable" message instead.
				Frontend.OpenSendSmsMessageScreen(card.GetSmsText(), "");
			}
			else
            {
				ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable, I18N.SORRY_FUNCTION_UNVAILABLE);
				LpLogger.LOG_E("OnClickedSendSmsOnInviteFriendScreen(): InviteFriendcard is null");
			}
        }

        public void OnClickedChangeCityOnInfoScreen()
		{
			Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.InfoScreen, I18N.GetKeyByValue(I18N.CHANGE_CITY), new AnalyticsOption(AnalyticsOption.ButtonText, I18N.CHANGE_CITY));
            LpLogger.LOG_I("Change city clicked on InfoScreen. Current cityId: " + Engine.Instance.Model.SelectedCityId);
            // A connection that is present but not NormalConnection is rejected too, because the
            // city list must be downloaded first.
            if (Engine.NetworkState != NetworkState.NormalConnection)
            {
				ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
				return;
			}

			Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
			// The callback hides the indicator and then picks the old city dialog or the
			// district-based one using IsOldMulticityFeature. Both dialogs get an empty completion
			// action.
			Engine.ScheduleTaskImmediately(new DownloadAvailableCitiesTask(false, () =>
			{
				Frontend.HideLoadingIndicator();
                if (Engine.Instance.IsOldMulticityFeature)
                {
					ApplicationMessage.CreateOldSelectCityMessage(Engine.Instance.Model.TextToAskCity, Engine.Instance.Model.Cities, I18N.CONTINUE, I18N.CANCEL, () => { });
				}
				else
				{
					 ApplicationMessage.CreateSelectCityMessage(Engine.Instance.Model.TextToAskCity, Engine.Instance.Model.Districts, I18N.CANCEL, () => { }, false);
				}
			}));
		}

        public void OnClickedChangeLanguageOnInfoScreen()
        {
			Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.InfoScreen, I18N.GetKeyByValue(I18N.CHANGE_LANGUAGE), new AnalyticsOption(AnalyticsOption.ButtonText, I18N.CHANGE_LANGUAGE));
            if (Engine.NetworkState != NetworkState.NormalConnection)
			{
				ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
				return;
			}
            LpLogger.LOG_I("Change language clicked on InfoScreen. Current languageId: " + Engine.Instance.Model.SelectedLanguageId);
			Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
			// Same flow as the city change: the language list is downloaded first, then the
			// selection dialog is built from Languages.
			Engine.ScheduleTaskImmediately(new DownloadAvailableLanguagesTask(false, () =>
			{
				Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateSelectLanguageMessage(Engine.Instance.Model.TextToAskLanguage, Languages, I18N.OK, I18N.CANCEL, () => { });
			}));
		}


		public void NavigateFromLoadingScreen()
		{
			EngineUtils.NavigateFromLoadingScreen();
		}

		/// <summary>
		/// The network check runs before any routing, so even mailto links need NormalConnection.
		/// Any exception thrown while routing is reported to the user as the internet-required
		/// message.
		/// </summary>
		public void OpenUrl(string url, bool openInFullBrowser, bool isSecured = false, string id = null)
		{
			try
			{
				if (Engine.NetworkState != NetworkState.NormalConnection)
				{
					ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
					return;
				}
				if (string.IsNullOrEmpty(url))
				{
					return;
				}
				if (url.StartsWith("mailto:") ||  RegularExpressions.IsEmailCorrect(url))
				{
					// Every "mailto:" occurrence is removed, so a bare address and a mailto link
					// reach SendEmail in the same form.
					url = url.Replace("mailto:", "");
					LpLogger.LOG_I("Email link detected");
					SendEmail(url, "", "");
				}
				else if (url.Contains("/payment/register?login=" + Engine.Instance.Model.ClientId) || url.Contains("/payment/pay?login=" + Engine.Instance.Model.ClientId))
				{
					LpLogger.LOG_I("Best2Pay was detected");
					Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
					Engine.ScheduleTaskImmediately(new GetBest2PayTokenTask(url, openInFullBrowser));
					// A normal-priority SyncTask is queued after the immediate token task.
					Engine.ScheduleTask(new SyncTask(false));
				}
				else if (url.StartsWith("lpform"))
				{
					LpBackendUtils.OpenForm(url);
				}
                else if (!url.StartsWith("http")) // only http(s) allowed
                {
					ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable, I18N.SORRY_FUNCTION_UNVAILABLE);
					LpLogger.LOG_E("Can't open url whitch is not start with http(s): " + url);
				}
				else if (IsCorrectWebLink(url, new[] { "facebook\\.com", "instagram\\.com", "vk\\.com", "twitter\\.com" }))
				{
					Frontend.OpenSocialLink(url, openInFullBrowser, id);
				}
				else
				{
					Frontend.OpenUrl(url, openInFullBrowser);
				}
			}
			catch (Exception ex)
			{
				ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
				LpLogger.LOG_E("Can't open url: " + ex.Message, ex);
			}
		}

		public static bool IsCorrectWebLink(string url, string[] supportSocials)
        {
			var pattern = $"^(http\\:\\/\\/|https\\:\\/\\/)(www\\.)?({string.Join("|", supportSocials)})+($|\\/)";
			return Regex.IsMatch(url, pattern);
		}
		public void OnClickedAddToCartButtonOnMenuItemScreen(MenuCard menuItem)
		{
			// Adds one unit of the item to the cart and then shows the add/remove control.
			ApplyItemCountToCart(menuItem.Id, 1);
			Frontend.ShowDeliveryAddRemoveControl();
		}

		public void OnValidationScreenOpened()
		{
			Engine.IsOnValidationScreen = true;
		}

		/// <summary>
		/// Closing clears the cached digital code of a loyalty card. Closing a Present may trigger
		/// the rate-the-app prompt.
		/// </summary>
		public void OnValidationScreenClosed(AbstractCard card)
		{
			Engine.IsOnValidationScreen = false;
            if (card is LoyaltyCard)
            {
				(card as LoyaltyCard).DigitalCodeForCurrentQrCode = null;
            }
            if (card is Present)
            {
				AskToRateApplicationOnMarketIfNeeded(card.Id);
			}
		}

		/// <summary>
		/// Both showing callbacks forward the message id unchanged to MessageCenter.
		/// </summary>
		public void OnMessageStartShowing(long messageId)
		{
			Engine.Instance.MessageCenter.OnMessageStartShowing(messageId);
		}

		public void OnMessageEndShowing(long messageId)
		{
			Engine.Instance.MessageCenter.OnMessageEndShowing(messageId);
		}

        /// <summary>
        /// For a phone question, the flag forces the tech-support screen. Otherwise the first email
        /// personal-info question is offered, and tech support is the fallback. An email question
        /// always goes to tech support. Other question types do nothing.
        /// </summary>
        public void OnClickedForgetButtonOnRestorePointsScreen(Question question, bool notRememeberButtonShowsTechsupportScreen)
        {
            switch (question.Type)
            {
                case QuestionType.EditPhone:
					if (notRememeberButtonShowsTechsupportScreen)
                    {
						Frontend.ShowRestoreAccountTechsupportScreen(I18N.MOVE_POINTS_BY_TECHSUPPORT2);
					}
                    else
                    {
                        foreach (var q in PersonalInfoQuestions.Where(q => q.Type == QuestionType.EditEmail))
                        {
							Frontend.ShowRestoreAccountScreen(q, I18N.MOVE_POINTS_BY_EMAIL, false);
							return;
						}
						Frontend.ShowRestoreAccountTechsupportScreen(I18N.MOVE_POINTS_BY_TECHSUPPORT2);
					}
					break;
				case QuestionType.EditEmail:
					Frontend.ShowRestoreAccountTechsupportScreen(I18N.MOVE_POINTS_BY_TECHSUPPORT2);
					break;
			}
        }

        public void OnClickedContinueButtonOnRestorePointsScreen(IQuestionProxy questionProxy, Question question, string answer)
        {
			// The answer is validated only when a proxy exists to highlight it. With a null
			// questionProxy the answer goes to the task unchecked.
			if (!question.IsAnswerCorrect(answer) && questionProxy != null)
            {
                questionProxy.HightlightWrongAnswer();
                questionProxy.SetFocusToAnswer();

                ApplicationMessage.CreateOkMessage(MessageLogicType.EnterCorrectAnswersForQuestions, I18N.PERSONAL_INFO_SCREEN_ENTER_CORRECT_INFO);
            }
            else
            {
                Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
				// A phone answer is passed as the second task argument and any other answer as the
				// first.
				if (question.Type == QuestionType.EditPhone)
				{
					Engine.ScheduleTaskImmediately(new RestorePointsTask(null, answer));
				}
				else
				{
					Engine.ScheduleTaskImmediately(new RestorePointsTask(answer, null));
				}
			}
        }

		public void OnClickedInviteButtonOnInviteFriendFirstcreen(InviteFriendCard card)
        {
			// The InviteFriendPromoCode property returns "" only for a null model code. A code of
			// 0 becomes "0" and passes this check.
			if (string.IsNullOrWhiteSpace(InviteFriendPromoCode))
            {
				LpLogger.LOG_W("No promo-code yet");
				ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable, I18N.SORRY_FUNCTION_UNVAILABLE);
				return;
			}
			Engine.Instance.Analytics.BUTTON_PRESSED(ApplicationScreenType.InviteFriendSecondScreen, "BURGER_KING_SHARE_TO_FRIEND_BUTTON", 
				new AnalyticsOption(AnalyticsOption.CardId, card.Id));
			// The second screen receives the card's QR code link along with the card.
			Frontend.ShowInviteFriendSecondScreen(card, card.QrCodeLink);
		}

		public string InviteFriendPromoCode
		{
			get
			{
				if (Engine.Instance.Model.InviteFriendPromoCode == null)
				{
					return "";
				}
				return Engine.Instance.Model.InviteFriendPromoCode.Code.ToString();
			}
		}

		public bool IsBlackBerry()
		{
			// True only when the OS name contains "blackberry" in any case and the Android SDK is
			// below M (API 23).
			return PlatformConfiguration.OSName.ToLower().Contains("blackberry") && Build.VERSION.SdkInt < BuildVersionCodes.M;
		}

        public void OnClickedGetCodeButtonOnPhoneConfirmationScreen(string phoneNumber)
        {
			// Only spaces are trimmed. Input consisting of nothing but the partner's phone prefix
			// is rejected, as is anything containing "]]".
			phoneNumber = phoneNumber.Trim(' ');
			if (phoneNumber == Engine.Instance.Model.PartnerInfo.PhonePrefix || !RegularExpressions.IsPhoneCorrect(phoneNumber) || phoneNumber.Contains("]]"))
			{
				ApplicationMessage.CreateOkMessage(MessageLogicType.EnterCorrectAnswersForQuestions, I18N.PERSONAL_INFO_SCREEN_ENTER_CORRECT_INFO);
			}
			else
			{
				Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
				Engine.ScheduleTaskImmediately(new PhoneConfirmationGetSmsCodeTask(phoneNumber));
			}
		}

		public void OnClickedContinueButtonOnPhoneConfirmationCodeScreen(string code)
        {
			code = code.Trim(' ');
			// The code must pass IsNumberCorrect, be at least two characters long after trimming
			// spaces and not contain "]]".
			if (!RegularExpressions.IsNumberCorrect(code) || code.Contains("]]") || code.Length < 2)
			{
				ApplicationMessage.CreateOkMessage(MessageLogicType.EnterCorrectAnswersForQuestions, I18N.PERSONAL_INFO_SCREEN_ENTER_CORRECT_INFO);
			}
			else
			{
				Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
				Engine.ScheduleTaskImmediately(new PhoneConfirmationFinalTask(code));
			}
		}

		public void OnClickedMoreButtonOnMainScreenSectionAndroid(int sectionId)
		{
			var section = GetSection(sectionId);
			if (section == null)
			{
				LpLogger.LOG_E("On clicked MoreButton on section " + sectionId + " but cant find section in model");
				return;
			}
			// LastObjectId is recorded only for a section that resolves, before the full section
			// is shown and its preview images are queued at high priority.
			LastObjectId = sectionId;
			Frontend.ShowMainScreenFullSectionAndroid(section);
			Engine.ScheduleHighPriorityLoadAbstractSectionPreviewImages(section);
		}

		public void OnClickedDOCategory(int categoryId)
		{
			var category = DOEngine.Categories.FirstOrDefault(arg => arg.Id == categoryId);
			Frontend.ShowDOCategoryScreen(category);
			// The presents category queues every preview image. Other categories sort their
			// positions in place by priority and queue only the images not yet loaded, in that
			// sorted order.
			if (categoryId == DOEngine.PresentsCategoryId)
			{
				Engine.ScheduleHighPriorityLoadAllPreviewImages();
			}
			else
			{
				category.Positions.Sort(DOCategory.PriorityComparatorMenuPositions);
				var imagesToDownload = category.Positions
											   .Where(mp => mp.Image != null && !mp.Image.IsLoaded())
											   .Select(mp => mp.Image)
											   .ToList();
				Engine.ScheduleHighPriorityLoadLpImages(imagesToDownload);
			}
		}

		public PosOnMapCard PosOnMapCard
		{
			get
			{
				// The first card of this type in the model, or null when there is none.
				return Engine.Instance.Model.AllCards.FirstOrDefault(card => card is PosOnMapCard) as PosOnMapCard;
			}
		}

		public List<Outlet> Outlets
		{
			get
			{
				// Outlets from partner info take precedence; the card's outlets are used only when
				// that list is null.
				return Engine.Instance.Model.PartnerInfo.Outlets ?? PosOnMapCard.Outlets;
			}
		}

		public List<Backend.ModelFolder.Internal.PartnerContact> PartnerContacts
		{
			get
			{
				// Never null: missing contacts yield a new empty list on each read.
				return Engine.Instance.Model.PartnerInfo.PartnerContacts ?? new List<Backend.ModelFolder.Internal.PartnerContact>();
			}
		}

		public string CurrencyString{
			get{
				// Formats with an empty argument to keep only the currency decoration, for example
				// "{0} $" gives " $".
				return string.Format(Engine.Instance.Model.PartnerInfo.CurrencyFormat, "");
			}
		}

		public Phone PartnerPhone
		{
			get
			{
				return Engine.Instance.Model.PartnerInfo.PartnerPhone;
			}
		}

		public Site PartnerSite
		{
			get
			{
				return Engine.Instance.Model.PartnerInfo.PartnerSite;
			}
		}

	}
}
