/*
 * Declares the user-interface operations that BackendLibrary code calls through this interface,
 * and that an implementation supplies. The members fall into groups. Show* methods open screens or
 * popups. Create* methods build message views from backend messages and return them as message
 * interfaces. Update* and Remove* methods refresh images, hints or lists on screens. Action
 * commands hand work to the device, such as calls, URLs, SMS, payments, restart and exit. A few
 * queries, such as GetCurrentScreenType, CanShowDialogNow and IsNativeAppExist, let callers check
 * UI or device state before acting.
 */
using System;
using System.Collections.Generic;
using BackendLibrary.Backend.BlackboxFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.Backend.ModelFolder.GiftCertificates;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Frontend;
using static BackendLibrary.SocialNetworks.SocialAccount;

namespace BackendLibrary.Frontend
{
	public interface IFrontend
	{
		void ShowLoadingScreen();
		void ShowInfoScreen();
		/// <summary>
		/// WhenShow resolves through the static import of SocialAccount at the top, so it names the
		/// type nested there.
		/// </summary>
		void ShowPersonalInfoScreen(bool canGoBack, WhenShow whenShow);
		void ShowMainScreen();
		void ShowDebugScreen();

		void ShowSumInputScreen(bool showDot, string text, LoyaltyCard card);
		void ShowBonusCardValidationScreen(string textToShowOnValidationScreen, string sumString, string qrString, string sumText);
		void ShowDiscountCardValidationScreen(string textToShowOnValidationScreen, string discountCardNumberString, string qrString);
		void ShowPayWithPointsCardScreen(PayWithPointsCard payWithPointsCard);
		void ShowPayWithPointsCardValidationScreen(PayWithPointsCard payWithPointsCard, string textToShowOnValidationScreen, string qrCodeString);
		void ShowPresentScreen(Present present);
		void ShowPresentValidationScreen(Present present, string textToShowOnValidationScreen, string qrCodeString, bool needToShowQRCode, string digitalValidationCode);
		void ShowOfferScreen(Offer offer);
		void ShowFollowGroupVkontakteScreen(FollowGroupVkontakteCard followGroupVkontakteCard);
		void ShowFollowGroupFacebookScreen(FollowGroupFacebookCard followGroupFacebook);
		void ShowLikeFacebookScreen(FollowGroupFacebookCard followGroupFacebook);
		void ShowFollowInstagramScreen(FollowInstagramCard followInstagramCard);
		void ShowFollowTripadvisorScreen(AddReviewTripadvisorCard addReviewTripadvisorCard);
		void ShowMakeCallCardScreen(MakeCallCard makeCallCard);
		void ShowOpenUrlCardScreen(OpenUrlCard openUrlCard);
		void ShowPosOnMapCardScreen(PosOnMapCard posOnMap);
		void ShowPosOnMapNavigationScreen(Outlet outlet);
		void ShowDeliveryOrMenuScreen();
		void ShowDeliveryCategoryScreen(MenuCategory category);
		void ShowDeliveryItemScreen(MenuCard menuItem);
		void ShowDeliveryCartScreen();
		void ShowDeliveryOrderFormScreen(List<Question> questions, string text);
		void ShowSlideshowScreen();
		void ShowFormCardScreen(FormCard card);
		void ShowFormScreen(int id, long version);
		/// <summary>
		/// Calls through this interface get false when the flag is omitted, because C# takes
		/// default argument values from the declared type at the call site, not from the
		/// implementing class.
		/// </summary>
		void ShowRestoreAccountScreen(Question question, string text, bool notRememeberButtonShowsTechsupportScreen = false);
		void ShowRestoreAccountTechsupportScreen(string text);
		void ShowPopup(string messageText);

		/// <summary>
		/// Each Create* method returns only an interface over the built view, so callers depend on
		/// the message interface rather than on a concrete view class.
		/// </summary>
		IMessageWithTextField CreateMessageWithTextField(Message message);
		IMessageSelectAnswer CreateMessageWithSelection(Message message);
		IMessageWithCheckBox CreateMessageWithCheckBox(Message message);
		IMessageWithStarsAndTextField CreateFeedbackMessage(Message message);
		IPlainMessage CreatePlainTextMessage(Message message);
		IMessageWithPoints CreatePointsOnlyMessage(Message serverMessage);
		IMessageWithPoints CreatePointsWithTextMessage(Message serverMessage);

		//Hints
		void ShowFirstPresentHintOnMainScreen(Hint hint);
		void ShowBonusCardHintOnMainScreen(Hint hint);
		void ShowPointsHintOnPresentScreen(int cardId, Hint hint);
		void ShowGetPresentHintOnPresentScreen(int cardId, Hint hint);
		void ShowValidateBonusCardHintOnSumInputScreen(Hint hint);
		void ShowExitPresentValidationHintOnMainScreen(Hint hint);
		void ShowDigitalQrCodeButtonHintOnLoyaltyCardScreen(Hint hint);

		//Hints removal
		void RemoveAllHintsFromSumInputScreen();
		void RemoveAllHintsFromMainScreen();
		void RemoveAllHintsFromPresentScreen();
		void RemoveAllHintsFromLoyaltyValidationScreen();

		//PreviewImage
		void UpdateMainScreen(bool forceUpdate = false);
		void UpdatePreviewImage(Card card);
		void UpdateCategoryPreviewImage(MenuCategory menuCategory);
		/// <summary>
		/// These DO image updates take TorriDor types by their full names, so this interface
		/// depends on the TorriDor namespace.
		/// </summary>
		void UpdateDOCategoryPreviewImage(TorriDor.DOCategory category);
		void UpdateDOPositionPreviewImage(TorriDor.DOMenuPosition position);
		void UpdateMenuItemPreviewImage(MenuCard menuItem);
		void UpdateMenuItemBigImage(MenuCard menuItem);

        //Delivery
		void UpdateCartListOnDeliveryCartScreen();

        //LoadingScreen
        void SetLoadingScreenProgressBarValue(int percent);

        //Action commands
        void MakeCall(string phone);
		/// <summary>
		/// openInFullBrowser has no default and must always be passed; isSecured is false when
		/// omitted.
		/// </summary>
		void OpenUrl(string url, bool openInFullBrowser, bool isSecured = false);
		void OnCouponImageLoaded(Card coupon);
		void OpenRateAppOnMarket(string urlToMarket);
		void RestartApplication();
		void ExitApplication();

		void OpenCheckConnectionSettings();
		/// <summary>
		/// Returns the ApplicationScreenType of the current screen, the same enum that
		/// IMainScreenElement.GetScreenCardType accepts.
		/// </summary>
		ApplicationScreenType GetCurrentScreenType();
		void ShowPayBySmsCardScreen(PayBySmsCard payBySmsCard);

		void ShowDeliveryCartPanel();
		void HideDeliveryCartPanel();
		void ShowDeliveryAddToCartControl();
		void ShowDeliveryAddRemoveControl();

		void ShowQRCodeCardValidationScreen(string textToShowOnValidationScreen, string qrString, ShowQRCodeCard showQrCodeCard);

		void ShowLoadingIndicator(string text);
		void HideLoadingIndicator();

		void OpenSendSmsMessageScreen(string smsText, string phoneNumber);

		bool IsNativeAppExist(SocialNetworkType type);

		void SocialNetworkLogin(SocialNetworkType type, InviteFriendCard card);
		void ShowInviteFriendPostMessage(SocialNetworkType type, InviteFriendCard card);
		void ShowNativePostMessage(SocialNetworkType type, InviteFriendCard card);

		void OpenAutostartManager();

		void CheckDeviceAutoStartSettings();
		void CheckGeofencePermission();

		bool CanShowDialogNow();

		void ClearCacheFromDebug();

		void ShowPhoneConfirmationEnterPhoneScreen(string textWhyConfirm);
		void ShowPhoneConfirmationEnterCodeScreen();
		void ShowMainScreenFullSectionAndroid(Section section);
		void ShowSettingsScreen();
		void ShowTechsupportScreen();
		void ShowInviteFriendFirstScreen(InviteFriendCard card);
		void ShowInviteFriendSecondScreen(InviteFriendCard card, string qrCodeString);
		void UpdateChildSectionImage(ChildSection section);

		void NavigateBack();
		void NavigateBackTwoScreens();
		ISmartSelectCityMessage CreateSmartSelectDistrictMessage(BackendLibrary.Backend.Utils.Messages.ApplicationMessage message);

		void ShowGiftCertificateImagesScreen();
		void ShowGiftCertificateItemScreen(GiftCertificateImage certificateImage);
		void ShowGiftCertificateFormScreen(GiftCertificateItem giftCertificateItem, GiftCertificateImage certificateImage, string email);
		void UpdateGiftCertificateImage(GiftCertificateImage giftCertificate);
		void OnIncorrectEmailOnGiftCertificateFormScreen();

		void ShowBankCardsListScreen();
		void ShowPaymentLoadingIndicator();
		void HidePaymentLoadingIndicator();
		/// <summary>
		/// url is optional and arrives as null when a caller omits it.
		/// </summary>
		void OpenPaymentProcessingWebPage(string html, bool needToRememberCard, string url = null);
		void UpdateBankCardsListScreen();

		void UpdateGeofenceZones();

		void ShowDigitalLoyaltyCardCode(string code);
		void ShowLoyaltyCardQrCode();
		void ShowBillingsListScreen();
		void ShowBillScreen(Bill bill);

		void ShowExternalRegistrationStartScreen();
		void ShowExternalRegistrationFormScreen(string phoneNumber);
		void ShowSmsAuthorizationScreen(string phone);

		/// <summary>
		/// type says which field the error belongs to, using TextFieldErrorType, which covers the
		/// external registration inputs and the bank card PAN, date and CVV inputs.
		/// </summary>
		void SetTextFieldError(string error, UserInterface.TextFieldErrorType type);
		void RestartSmsAuthorizationTimer();

		ILpGoogleAnalyticsTracker GetLpGoogleAnalyticsTracker();

		void ShowTriggerOpenUrlCardScreen(OpenUrlCard card);
		void ShowBankCardInputInfomationScreen();

		/// <summary>
		/// amount is a decimal, so the sum keeps exact fractional values rather than binary
		/// floating-point approximations.
		/// </summary>
		void ShowPaymentStartScreen(decimal amount, bool isSumEditable, string description);

		/// <summary>
		/// action is handed to the implementation together with the message and the success flag;
		/// when or whether it runs is decided there.
		/// </summary>
		void ShowPaymentStatusScreen(string message, Action action, bool success);
		void UpdatePoints();

		IMessage CreateHtmlMessage(ApplicationMessage message);
		void UpdateMulticodeCount(Present present);

		void ShowMulticodeCartScreen();

		/// <summary>
		/// id is optional and arrives as null when omitted.
		/// </summary>
		void OpenSocialLink(string url, bool openInFullBrowser, string id = null);

		/// <summary>
		/// Receives both the action and the failAction along with the LpPermission to check, so the
		/// implementation chooses which callback to run from its permission result.
		/// </summary>
		void DoWithPermissionCheck(Action action, Action failAction, TorriDor.Utils.LpPermission permission);

		/// <summary>
		/// The DO screens take TorriDor model types directly; ShowDOStatusScreen also takes a
		/// message string alongside the paid order.
		/// </summary>
		void ShowDOProcessesScreen();
		void ShowDOMainScreen();
		void ShowDOCategoryScreen(TorriDor.DOCategory category);
		void ShowDOMenuPositionScreen(TorriDor.DOMenuPosition position);
		void ShowDOCartScreen();
		void ShowDOCheckoutScreen();
		void ShowDOStatusScreen(TorriDor.DOPaidOrder order, string message);
		void ShowDOOrderScreen(TorriDor.DOPaidOrder dOOrder);

		void ShowSocialLoginScreen(bool backNavigationEnabled);

		void PerformAppleOrAndroidPay();
		void ShowPresentRedeemSelectionMessage(int presentId);
		void ShowDOGiftPositionScreen(TorriDor.DOGiftPosition position);
		void ShowDOHintOnMainScreen();
	}
}
