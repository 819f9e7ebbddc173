/*
 * Serves each localized string the application shows through static members of I18N, which look up
 * keys in one shared text source. That source starts as a ResourcesTexts instance and can be
 * replaced at any time through SetTextSource. Most members return the stored text for a key
 * spelled like the member name. Parameterized members feed their arguments into the stored
 * template with String.Format. A smaller group builds text from live state read through
 * Engine.Instance and LpBackend.Instance, such as cart totals, delivery fees, the payment amount,
 * the public id and ordering-zone working hours. Nothing is cached, so every read goes back to the
 * current source and model.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.LogFolder;
using BackendLibrary.TextsFolder;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TorriDor;
using System.Threading;
using BackendLibrary.Backend.ModelFolder.Cards;
using Connectivity.Plugin;
using TorriDor.Modules.DigitalOrdering;

namespace BackendLibrary.Utils.i18n
{
    /// <summary>
    /// Localized texts for application.
    /// </summary>
    public class I18N
    {
        /// <summary>
        /// Set text source for localization.
        /// </summary>
        /// <param name="textSource">text source</param>
        public static void SetTextSource( AbstractTextsSource textSource )
        {
            // Replaces the source for every member at once. Reads made after this assignment use
            // the new source, while strings already returned keep their old text because strings
            // are immutable. The default is the ResourcesTexts instance in the static field
            // declared above _texts. Static field initializers run in declaration order, so that
            // instance exists before _texts is set to it.
            _texts = textSource;
        }

        /// <summary>
        /// Reverse lookup over the current source's Texts in enumeration order. It returns the key
        /// of the first entry whose value equals the given text under ordinal, case-sensitive
        /// string equality. When several keys share that value, only the first is returned. When
        /// none match, the result is the empty string, not null.
        /// </summary>
        public static string GetKeyByValue( string value )
        {
            // The body returns on the first iteration, so this loop is a first-match search. Where
            // is lazy and stops enumerating as soon as one matching entry is yielded, so later
            // entries are never examined.
            foreach ( var text in _texts.Texts.Where( text => text.Value == value ) )
            {
                return text.Key;
            }
            return "";
        }

        /// <summary>
        /// Each plain member from here on reads the key spelled exactly as its own name. Renaming a
        /// member therefore leaves its key unchanged, and adding a member means adding the same key
        /// to the text sources. The few members whose key differs from their name are noted where
        /// they occur.
        /// </summary>
        public static string BACK
        {
            get { return _texts["BACK"]; }
        }

        public static string SETUP_APPLE_PAY
        {
            get { return _texts["SETUP_APPLE_PAY"]; }
        }

        public static string BC_VALIDATION_HINT
        {
            get { return _texts["BC_VALIDATION_HINT"]; }
        }

        public static string BONUSCARD_SELECT_PRICE
        {
            get { return _texts["BONUSCARD_SELECT_PRICE"]; }
        }

        public static string INFO
        {
            get { return _texts["INFO"]; }
        }

        public static string CALL
        {
            get { return _texts["CALL"]; }
        }

        public static string LIKE_FACEBOOK_INSTALL_OFFICIAL_APP
        {
            get { return _texts["LIKE_FACEBOOK_INSTALL_OFFICIAL_APP"]; }
        }

        public static string CANCEL
        {
            get { return _texts["CANCEL"]; }
        }

        public static string CHECK_CAFE_INTERNET_ACCESS
        {
            get { return _texts["CHECK_CAFE_INTERNET_ACCESS"]; }
        }

        public static string CHECK_WIFI_CONNECTION
        {
            get { return _texts["CHECK_WIFI_CONNECTION"]; }
        }

        public static string FIRST_LAUNCH_NO_INTERNET
        {
            get { return _texts["FIRST_LAUNCH_NO_INTERNET"]; }
        }

        public static string FIRST_LAUNCH_NO_INTERNET_PROXY
        {
            get { return _texts["FIRST_LAUNCH_NO_INTERNET_PROXY"]; }
        }

        public static string TRY_USE_MOBILE_CONNECTION
        {
            get { return _texts["TRY_USE_MOBILE_CONNECTION"]; }
        }

        public static string TRY_USE_WIFI_CONNECTION
        {
            get { return _texts["TRY_USE_WIFI_CONNECTION"]; }
        }

        public static string TRY_MOVE_TO_INTERNAL_MEMORY
        {
            get { return _texts["TRY_MOVE_TO_INTERNAL_MEMORY"]; }
        }

        public static string CHECK_WIFI_INTERNET_ACCESS_OR_CHANGE_CONNECTION
        {
            get { return _texts["CHECK_WIFI_INTERNET_ACCESS_OR_CHANGE_CONNECTION"]; }
        }

        public static string CLOSE
        {
            get { return _texts["CLOSE"]; }
        }

        public static string CONFIRM_CLOSE_VALIDATION_SCREEN
        {
            get { return _texts["CONFIRM_CLOSE_VALIDATION_SCREEN"]; }
        }

        public static string CONTINUE
        {
            get { return _texts["CONTINUE"]; }
        }

        public static string DEFAULT_TECH_SUPPORT_PHONE_TO_CALL
        {
            get { return _texts["DEFAULT_TECH_SUPPORT_PHONE_TO_CALL"]; }
        }

        public static string DEFAULT_TECH_SUPPORT_PHONE_TO_SHOW
        {
            get { return _texts["DEFAULT_TECH_SUPPORT_PHONE_TO_SHOW"]; }
        }

        public static string DEMO_VALIDATION
        {
            get { return _texts["DEMO_VALIDATION"]; }
        }

        public static string DETAILES
        {
            get { return _texts["DETAILES"]; }
        }

        public static string DONE
        {
            get { return _texts["DONE"]; }
        }

        public static string DONT_ASK_ME_AGAIN
        {
            get { return _texts["DONT_ASK_ME_AGAIN"]; }
        }

        public static string ERROR_MESSAGE_TITLE_ANDROID
        {
            get { return _texts["ERROR_MESSAGE_TITLE_ANDROID"]; }
        }

        public static string EXIT
        {
            get { return _texts["EXIT"]; }
        }

        public static string FAILED_FIRST_LAUNCH_SERVICE_UNVAILABLE
        {
            get { return _texts["FAILED_FIRST_LAUNCH_SERVICE_UNVAILABLE"]; }
        }

        public static string FAILED_UP_ALL_TEN_VALIDATION_CODES
        {
            get { return _texts["FAILED_UP_ALL_TEN_VALIDATION_CODES"]; }
        }

        public static string FEEDBACK_AFTER_BC_THANK_YOU
        {
            get { return _texts["FEEDBACK_AFTER_BC_THANK_YOU"]; }
        }

        public static string YOU_CAN_LEAVE_COMMENT_HERE
        {
            get { return _texts["YOU_CAN_LEAVE_COMMENT_HERE"]; }
        }

        public static string FORCE_UPDATE
        {
            get { return _texts["FORCE_UPDATE"]; }
        }

        /// <summary>
        /// Chooses a template by point cost. Zero or negative points return the
        /// GET_PRESENT_WITHOUT_POINTS text unformatted. Any positive value is placed into
        /// GET_PRESENT as {0}. For example, 50 fills the template with 50, while 0 or -5 both give
        /// the no-points text.
        /// </summary>
        public static string GET_PRESENT( int points )
        {
            if ( points <= 0 )
            {
                return GET_PRESENT_WITHOUT_POINTS;
            }
            // String.Format without a provider renders the integer with the current culture. If
            // the stored template refers to a placeholder index above {0}, String.Format throws
            // FormatException.
            return String.Format( _texts["GET_PRESENT"], points );
        }

        /// <summary>
        /// This is a separate key from GET_PRESENT_WITHOUT_POINTS, which is the text GET_PRESENT
        /// falls back to. The two members read different entries in the source.
        /// </summary>
        public static string GET_PRESENT_WITHOUT_REMOVING_POINTS
        {
            get { return _texts["GET_PRESENT_WITHOUT_REMOVING_POINTS"]; }
        }

        /// <summary>
        /// Unlike GET_PRESENT, there is no branch on the value here. Zero or negative points are
        /// formatted into the template exactly as passed.
        /// </summary>
        public static string GET_REMOTE_PRESENT( int points )
        {
            return String.Format( _texts["GET_REMOTE_PRESENT"], points );
        }

        /// <summary>
        /// The key keeps the spelling NOT_ENOUTH, and that spelling is what the text source must
        /// contain for this member.
        /// </summary>
        public static string NOT_ENOUTH_POINTS_TO_PAY
        {
            get { return _texts["NOT_ENOUTH_POINTS_TO_PAY"]; }
        }

        public static string GO
        {
            get { return _texts["GO"]; }
        }

        public static string HELP
        {
            get { return _texts["HELP"]; }
        }

        public static string HINT_1_UNTIL_USED_BC
        {
            get { return _texts["HINT_1_UNTIL_USED_BC"]; }
        }

        public static string HINT_2_ONLY_FIRST_LAUNCH_WELCOME_REWARD
        {
            get { return _texts["HINT_2_ONLY_FIRST_LAUNCH_WELCOME_REWARD"]; }
        }

        public static string HINT_3_ONLY_FIRST_LAUNCH_ALLBUTWP7_CAN_SCROLL_DOWN
        {
            get { return _texts["HINT_3_ONLY_FIRST_LAUNCH_ALLBUTWP7_CAN_SCROLL_DOWN"]; }
        }

        public static string HINT_3_ONLY_FIRST_LAUNCH_WP7_FLICK_LEFT_RIGHT
        {
            get { return _texts["HINT_3_ONLY_FIRST_LAUNCH_WP7_FLICK_LEFT_RIGHT"]; }
        }

        public static string HINT_4_ONLY_FIRST_LAUNCH_INFO_BUTTON
        {
            get { return _texts["HINT_4_ONLY_FIRST_LAUNCH_INFO_BUTTON"]; }
        }

        public static string INET_REQUIRED_TO_CONTINUE
        {
            get { return _texts["INET_REQUIRED_TO_CONTINUE"]; }
        }

        public static string INFO_SCREEN_ABOUT_APP
        {
            get { return _texts["INFO_SCREEN_ABOUT_APP"]; }
        }

        public static string INFO_SCREEN_ABOUT_US
        {
            get { return _texts["INFO_SCREEN_ABOUT_US"]; }
        }

        public static string INFO_SCREEN_COPYRIGHT
        {
            get { return _texts["INFO_SCREEN_COPYRIGHT"]; }
        }

        public static string INFO_SCREEN_TECHSUPPORT
        {
            get { return _texts["INFO_SCREEN_TECHSUPPORT"]; }
        }

        public static string INFO_SCREEN_VERSION
        {
            get { return _texts["INFO_SCREEN_VERSION"]; }
        }

        public static string INFO_SCREEN_YOUR_ID
        {
            get { return _texts["INFO_SCREEN_YOUR_ID"]; }
        }

        public static string INSTALLATION_PLEASE_WAIT
        {
            get { return _texts["INSTALLATION_PLEASE_WAIT"]; }
        }

        /// <summary>
        /// The remaining length is inserted as {0} without any range check, so a negative number
        /// appears in the message as written.
        /// </summary>
        public static string INVITE_FRIEND_MESSAGE_LENGTH_LEFT( int number )
        {
            return String.Format( _texts["INVITE_FRIEND_MESSAGE_LENGTH_LEFT"], number );
        }

        public static string INVITE_FRIEND_MESSAGE_POSTED_FAIL
        {
            get { return _texts["INVITE_FRIEND_MESSAGE_POSTED_FAIL"]; }
        }

        public static string INVITE_FRIEND_MESSAGE_POSTED_OK
        {
            get { return _texts["INVITE_FRIEND_MESSAGE_POSTED_OK"]; }
        }

        public static string INVITE_FRIEND_MESSAGE_TOO_LONG
        {
            get { return _texts["INVITE_FRIEND_MESSAGE_TOO_LONG"]; }
        }

        public static string IPHONE_SORRY
        {
            get { return _texts["IPHONE_SORRY"]; }
        }

        public static string LATER
        {
            get { return _texts["LATER"]; }
        }

        public static string LEAVE_COMMENT_IN_APP_STORE
        {
            get { return _texts["LEAVE_COMMENT_IN_APP_STORE"]; }
        }

        public static string LEAVE_FEEDBACK_AFTER_BC_VALIDATION
        {
            get { return _texts["LEAVE_FEEDBACK_AFTER_BC_VALIDATION"]; }
        }

        public static string LOADING
        {
            get { return _texts["LOADING"]; }
        }

        public static string LOW_SPACE
        {
            get { return _texts["LOW_SPACE"]; }
        }

        public static string MAIN_MENU_ACCUMULATIVE_DISCOUNT_CARD
        {
            get { return _texts["MAIN_MENU_ACCUMULATIVE_DISCOUNT_CARD"]; }
        }

        public static string MAIN_MENU_BONUS_CARD
        {
            get { return _texts["MAIN_MENU_BONUS_CARD"]; }
        }

        public static string MAIN_MENU_DISCOUNT_CARD
        {
            get { return _texts["MAIN_MENU_DISCOUNT_CARD"]; }
        }

        public static string MAIN_MENU_LOYALTY_CARD
        {
            get { return _texts["MAIN_MENU_LOYALTY_CARD"]; }
        }

        public static string MAIN_MENU_NEWS_AND_ACTIONS
        {
            get { return _texts["MAIN_MENU_NEWS_AND_ACTIONS"]; }
        }

        public static string MAIN_MENU_OTHER
        {
            get { return _texts["MAIN_MENU_OTHER"]; }
        }

        public static string MAIN_MENU_REWARDS
        {
            get { return _texts["MAIN_MENU_REWARDS"]; }
        }

        public static string MAIN_MENU_YOUR_FIRST_PRESENT
        {
            get { return _texts["MAIN_MENU_YOUR_FIRST_PRESENT"]; }
        }

        public static string MORE_INFO
        {
            get { return _texts["MORE_INFO"]; }
        }

        public static string MORE_INFO_LINK
        {
            get { return _texts["MORE_INFO_LINK"]; }
        }

        public static string NEXT
        {
            get { return _texts["NEXT"]; }
        }

        public static string NO
        {
            get { return _texts["NO"]; }
        }

        public static string NO_INTERNET
        {
            get { return _texts["NO_INTERNET"]; }
        }

        /// <summary>
        /// Fills {0} with the points value as given. Compare NOT_ENOUTH_POINTS_TO_PAY above, which
        /// takes no argument and reads a different key.
        /// </summary>
        public static string NOT_ENOUGH_POINTS( int points )
        {
            return String.Format( _texts["NOT_ENOUGH_POINTS"], points );
        }

        public static string OK
        {
            get { return _texts["OK"]; }
        }

        public static string PERSONAL_INFO_SCREEN_ENTER_CORRECT_INFO
        {
            get { return _texts["PERSONAL_INFO_SCREEN_ENTER_CORRECT_INFO"]; }
        }

        public static string PERSONAL_INFO_SCREEN_ENTER_ME_PLEASE
        {
            get { return _texts["PERSONAL_INFO_SCREEN_ENTER_ME_PLEASE"]; }
        }

        public static string PLEASE_LEAVE_COMMENT_IN_APP_STORE
        {
            get { return _texts["PLEASE_LEAVE_COMMENT_IN_APP_STORE"]; }
        }

        public static string PLEASE_RESTART_APP
        {
            get { return _texts["PLEASE_RESTART_APP"]; }
        }

        public static string POLITE_UPDATE
        {
            get { return _texts["POLITE_UPDATE"]; }
        }

        public static string POST
        {
            get { return _texts["POST"]; }
        }

        public static string PRESENT_VALIDATION_HINT
        {
            get { return _texts["PRESENT_VALIDATION_HINT"]; }
        }

        public static string REDEEM
        {
            get { return _texts["REDEEM"]; }
        }

        public static string REMOTE_PRESENT_VALIDATION_HINT
        {
            get { return _texts["REMOTE_PRESENT_VALIDATION_HINT"]; }
        }

        public static string SORRY_INFO_UNVAILABLE
        {
            get { return _texts["SORRY_INFO_UNVAILABLE"]; }
        }

        public static string TECHSUPPORT
        {
            get { return _texts["TECHSUPPORT"]; }
        }

        public static string UPDATE
        {
            get { return _texts["UPDATE"]; }
        }

        public static string UPDATE_DIALOG_TITLE_ANDROID
        {
            get { return _texts["UPDATE_DIALOG_TITLE_ANDROID"]; }
        }

        /// <summary>
        /// The raw amount string is passed through LpBackend.Instance.CurrencyFormat, and the
        /// result fills {0}. The amount is not parsed or regrouped here, unlike PURCHASE and
        /// FREE_MODIFIERS_PRICE_HEADER, which build the number string themselves first.
        /// </summary>
        public static string VALIDATION_SCREEN_AMOUNT( string amount )
        {
            return String.Format( _texts["VALIDATION_SCREEN_AMOUNT"], LpBackend.Instance.CurrencyFormat( amount ) );
        }

        /// <summary>
        /// The id is inserted as an integer exactly as passed. Non-positive values are not clamped
        /// to 0 here, as they are in CALL_TO_TECHSUPPORT_HINT.
        /// </summary>
        public static string VALIDATION_SCREEN_DC_NUMBER( int publicId )
        {
            return String.Format( _texts["VALIDATION_SCREEN_DC_NUMBER"], publicId );
        }

        public static string WISH_TO_SUBSCRIBE_TO_PUSH
        {
            get { return _texts["WISH_TO_SUBSCRIBE_TO_PUSH"]; }
        }

        public static string WP7_MOVE_APP_TO_START_SCREEN_OR_NOT
        {
            get { return _texts["WP7_MOVE_APP_TO_START_SCREEN_OR_NOT"]; }
        }

        /// <summary>
        /// Both bounds are strings inserted unchanged as {0} and {1}, so any currency formatting
        /// has to be done by the caller before this call.
        /// </summary>
        public static string WRONG_PRICE( string min, string max )
        {
            return String.Format( _texts["WRONG_PRICE"], min, max );
        }

        public static string WRONG_PRICE_NO_DESCRIPTION
        {
            get { return _texts["WRONG_PRICE_NO_DESCRIPTION"]; }
        }

        public static string YES
        {
            get { return _texts["YES"]; }
        }

        public static string RATE
        {
            get { return _texts["RATE"]; }
        }

        public static string NOT_NOW
        {
            get { return _texts["NOT_NOW"]; }
        }

        public static string METRO_STATIONS
        {
            get { return _texts["METRO_STATIONS"]; }
        }

        public static string PHONE
        {
            get { return _texts["PHONE"]; }
        }

        public static string OPENING_HOURS
        {
            get { return _texts["OPENING_HOURS"]; }
        }

        public static string GET_DIRECTIONS
        {
            get { return _texts["GET_DIRECTIONS"]; }
        }

        public static string CANT_DETERMINE_LOCATION
        {
            get { return _texts["CANT_DETERMINE_LOCATION"]; }
        }

        public static string CANT_DETERMINE_LOCATION_CHECK_SETTINGS
        {
            get { return _texts["CANT_DETERMINE_LOCATION_CHECK_SETTINGS"]; }
        }

        public static string NO_PROMO_CODE
        {
            get { return _texts["NO_PROMO_CODE"]; }
        }

        public static string DO_NOT_HAVE_PROMOCODE
        {
            get { return _texts["DO_NOT_HAVE_PROMOCODE"]; }
        }

        public static string WRONG_CODE
        {
            get { return _texts["WRONG_CODE"]; }
        }

        public static string ENTER_PROMO_CODE
        {
            get { return _texts["ENTER_PROMO_CODE"]; }
        }

        public static string TRY_AGAIN
        {
            get { return _texts["TRY_AGAIN"]; }
        }

        public static string HINT_MAIN_SCREEN_BONUSCARD_HEADER
        {
            get { return _texts["HINT_MAIN_SCREEN_BONUSCARD_HEADER"]; }
        }

        public static string HINT_MAIN_SCREEN_BONUSCARD_TEXT1
        {
            get { return _texts["HINT_MAIN_SCREEN_BONUSCARD_TEXT1"]; }
        }

        public static string HINT_MAIN_SCREEN_BONUSCARD_TEXT2
        {
            get { return _texts["HINT_MAIN_SCREEN_BONUSCARD_TEXT2"]; }
        }

        public static string HINT_MAIN_SCREEN_PRESENT_TEXT
        {
            get { return _texts["HINT_MAIN_SCREEN_PRESENT_TEXT"]; }
        }

        public static string HINT_PRESENT_SCREEN_POINTS_AMOUNT_TEXT
        {
            get { return _texts["HINT_PRESENT_SCREEN_POINTS_AMOUNT_TEXT"]; }
        }

        public static string HINT_PRESENT_SCREEN_PRICE_TEXT
        {
            get { return _texts["HINT_PRESENT_SCREEN_PRICE_TEXT"]; }
        }

        public static string HINT_PRESENT_SCREEN_GET_PRESENT_HEADER
        {
            get { return _texts["HINT_PRESENT_SCREEN_GET_PRESENT_HEADER"]; }
        }

        public static string HINT_PRESENT_SCREEN_GET_PRESENT_TEXT1
        {
            get { return _texts["HINT_PRESENT_SCREEN_GET_PRESENT_TEXT1"]; }
        }

        public static string HINT_PRESENT_SCREEN_GET_PRESENT_TEXT2
        {
            get { return _texts["HINT_PRESENT_SCREEN_GET_PRESENT_TEXT2"]; }
        }

        public static string HINT_PRESENT_SCREEN_GET_PRESENT_TEXT3
        {
            get { return _texts["HINT_PRESENT_SCREEN_GET_PRESENT_TEXT3"]; }
        }

        public static string HINT_BONUSCARD_SUM_SCREEN_HEADER
        {
            get { return _texts["HINT_BONUSCARD_SUM_SCREEN_HEADER"]; }
        }

        public static string HINT_BONUSCARD_SUM_SCREEN_TEXT1
        {
            get { return _texts["HINT_BONUSCARD_SUM_SCREEN_TEXT1"]; }
        }

        public static string HINT_BONUSCARD_SUM_SCREEN_TEXT2
        {
            get { return _texts["HINT_BONUSCARD_SUM_SCREEN_TEXT2"]; }
        }

        public static string HINT_BONUSCARD_SUM_SCREEN_TEXT3
        {
            get { return _texts["HINT_BONUSCARD_SUM_SCREEN_TEXT3"]; }
        }

        public static string HINT_MAIN_SCREEN_DONT_FORGET_BONUSCARD
        {
            get { return _texts["HINT_MAIN_SCREEN_DONT_FORGET_BONUSCARD"]; }
        }

        public static string PRESS_TO_CONTINUE
        {
            get { return _texts["PRESS_TO_CONTINUE"]; }
        }

        public static string MOVE_POINTS_FROM_OLD_PHONE
        {
            get { return _texts["MOVE_POINTS_FROM_OLD_PHONE"]; }
        }

        public static string MOVE_POINTS_FROM_OLD_PHONE_BUTTON
        {
            get { return _texts["MOVE_POINTS_FROM_OLD_PHONE_BUTTON"]; }
        }

        public static string MOVE_POINTS_FROM_OLD_PHONE_HEADER
        {
            get { return _texts["MOVE_POINTS_FROM_OLD_PHONE_HEADER"]; }
        }

        public static string MOVE_POINTS_FROM_OLD_PHONE_HINT
        {
            get { return _texts["MOVE_POINTS_FROM_OLD_PHONE_HINT"]; }
        }

        public static string MOVE_POINTS_FROM_OLD_PHONE_HINT_MAIN_SCREEN
        {
            get { return _texts["MOVE_POINTS_FROM_OLD_PHONE_HINT_MAIN_SCREEN"]; }
        }

        public static string DO_YOU_WANT_TO_LEAVE_FEEDBACK_AFTER_VISIT
        {
            get { return _texts["DO_YOU_WANT_TO_LEAVE_FEEDBACK_AFTER_VISIT"]; }
        }

        public static string ADDRESS
        {
            get { return _texts["ADDRESS"]; }
        }

        public static string SORRY_FUNCTION_UNVAILABLE
        {
            get { return _texts["SORRY_FUNCTION_UNVAILABLE"]; }
        }

        public static string FACEBOOK_CONNECT_FAILED_CHECK_SETTINGS_IPHONE
        {
            get { return _texts["FACEBOOK_CONNECT_FAILED_CHECK_SETTINGS_IPHONE"]; }
        }

        public static string NATIVE_APP_RECOMMENDED_ANDROID
        {
            get { return _texts["NATIVE_APP_RECOMMENDED_ANDROID"]; }
        }

        public static string NATIVE_APP_INSTALL_ANDROID
        {
            get { return _texts["NATIVE_APP_INSTALL_ANDROID"]; }
        }

        public static string NATIVE_APP_NOT_INSTALL_ANDROID
        {
            get { return _texts["NATIVE_APP_NOT_INSTALL_ANDROID"]; }
        }

        public static string SERVICE_UNVAILABLE
        {
            get { return _texts["SERVICE_UNVAILABLE"]; }
        }

        public static string ACCEPT_EULA_TO_CONTINUE
        {
            get { return _texts["ACCEPT_EULA_TO_CONTINUE"]; }
        }

        public static string WARNING_DELIVERY_UNVAILABLE_NO_INTERNET
        {
            get { return _texts["WARNING_DELIVERY_UNVAILABLE_NO_INTERNET"]; }
        }

        public static string YOUR_ORDER
        {
            get { return _texts["YOUR_ORDER"]; }
        }

        public static string ADD_TO_CART
        {
            get { return _texts["ADD_TO_CART"]; }
        }

        public static string SAVE
        {
            get { return _texts["SAVE"]; }
        }

        public static string SUBMIT
        {
            get { return _texts["SUBMIT"]; }
        }

        public static string MENU_ITEM_COUNT_IN_CART
        {
            get { return _texts["MENU_ITEM_COUNT_IN_CART"]; }
        }

        public static string CART_HEADER
        {
            get { return _texts["CART_HEADER"]; }
        }

        public static string CHECKOUT
        {
            get { return _texts["CHECKOUT"]; }
        }

        public static string COMPLETE_CHECKOUT
        {
            get { return _texts["COMPLETE_CHECKOUT"]; }
        }

        public static string CHECKOUT_PERFORMING
        {
            get { return _texts["CHECKOUT_PERFORMING"]; }
        }

        public static string LEAVE_COMMENT_WHY_LOW_RATE
        {
            get { return _texts["LEAVE_COMMENT_WHY_LOW_RATE"]; }
        }

        public static string MUST_LEAVE_COMMENT_WHY_LOW_RATE
        {
            get { return _texts["MUST_LEAVE_COMMENT_WHY_LOW_RATE"]; }
        }

        public static string CALL_TO_TECHSUPPORT_HINT
        {
            get
            {
                // Zero or negative ids become 0; for example -1 gives 0 and 42 stays 42. The id is
                // read from LpBackend.Instance on every access, so the text always follows the
                // current id.
                var pid = LpBackend.Instance.PublicId <= 0 ? 0 : LpBackend.Instance.PublicId;
                // The clamped id fills {0} and the platform configuration's OSName fills {1}. Both
                // values are read anew each time the property is read.
                return String.Format( _texts["CALL_TO_TECHSUPPORT_HINT"], pid, LpBackend.Instance.PlatformConfiguration.OSName );
            }
        }

        public static string PLEASE_WAIT
        {
            get { return _texts["PLEASE_WAIT"]; }
        }

        public static string INVITE_FRIEND_SHARE_VIA_SOCIAL_NETWORKS
        {
            get { return _texts["INVITE_FRIEND_SHARE_VIA_SOCIAL_NETWORKS"]; }
        }

        public static string INVITE_FRIEND_YOU_ALSO_CAN
        {
            get { return _texts["INVITE_FRIEND_YOU_ALSO_CAN"]; }
        }

        public static string INVITE_FRIEND_SEND_SMS
        {
            get { return _texts["INVITE_FRIEND_SEND_SMS"]; }
        }

        public static string INVITE_FRIEND_SHOW_QRCODE
        {
            get { return _texts["INVITE_FRIEND_SHOW_QRCODE"]; }
        }

        public static string INVITE_FRIEND_QRCODE_ENTER_PROMOCODE_AT_LAUNCH
        {
            get { return _texts["INVITE_FRIEND_QRCODE_ENTER_PROMOCODE_AT_LAUNCH"]; }
        }

        public static string INVITE_FRIEND_QRCODE_PROMOCODE
        {
            // The promo code is read from Engine.Instance.Model.InviteFriendPromoCode at every
            // access and fills {0}. The text therefore shows whichever code the model holds when
            // the property is read.
            get { return String.Format( _texts["INVITE_FRIEND_QRCODE_PROMOCODE"], Backend.EngineFolder.Engine.Instance.Model.InviteFriendPromoCode.Code ); }
        }

        public static string WAIT_CHECKING_CODE
        {
            get { return _texts["WAIT_CHECKING_CODE"]; }
        }

        public static string CHANGE_CITY
        {
            get { return _texts["CHANGE_CITY"]; }
        }

        public static string MOVE_POINTS_FROM_OLD_PHONE_HINT_MAIN_SCREEN_INFO
        {
            get { return _texts["MOVE_POINTS_FROM_OLD_PHONE_HINT_MAIN_SCREEN_INFO"]; }
        }

        public static string NO_ANY_POINTS_TO_PAY
        {
            get { return _texts["NO_ANY_POINTS_TO_PAY"]; }
        }

        public static string TEASPOON_GET_PRESENT( int presentPrice )
        {
            // The price fills {0} as given, with no sign or range check.
            return String.Format( _texts["TEASPOON_GET_PRESENT"], presentPrice );
        }

        /// <summary>
        /// Builds a bulleted list of multicode presents and slots it into the
        /// TEASPOON_YOUR_PRESENTS template as {0}. If building the list or formatting throws, the
        /// exception is logged and the stored template is returned as it is. The caller therefore
        /// always gets some text.
        /// </summary>
        public static string TEASPOON_YOUR_PRESENTS
        {
            get
            {
                try
                {
                    // The builder starts with one line break, so the first item begins on a new
                    // line rather than directly after whatever text precedes {0} in the template.
                    var sb = new StringBuilder();
                    sb.AppendLine( "" );

                    foreach ( Present present in LpBackend.Instance.GetMulticodePresents() )
                    {
                        // Each present adds one line of the form " - preview (count)". For
                        // instance, a present whose PreviewText is A with a MulticodeCount of 3
                        // adds " - A (3)" followed by a line break. An empty list leaves only the
                        // leading line break.
                        sb.AppendLine( " - " + present.PreviewText + " (" + present.MulticodeCount + ")" );
                    }

                    // String.Format receives the StringBuilder itself as an object argument and
                    // renders it through its ToString, so the whole list is inserted at {0}.
                    return String.Format( _texts["TEASPOON_YOUR_PRESENTS"], sb );
                }
                catch ( Exception e )
                {
                    // Logs through LpLogger.LOG_E with the exception attached before falling back.
                    LpLogger.LOG_E( "Can't prepare TEASPOON_YOUR_PRESENTS message due to Exception.", e, null );
                    // The fallback reads the same key but skips String.Format, so the template is
                    // returned exactly as stored.
                    return _texts["TEASPOON_YOUR_PRESENTS"];
                }
            }
        }

        public static string MENU_ITEM_ADD_TO_CART
        {
            get { return _texts["MENU_ITEM_ADD_TO_CART"]; }
        }

        /// <summary>
        /// This overload reads the menu's MinimalDeliveryOrderAmount and passes it, with the
        /// partner's Multiplier, through PurchaseAmount.IncreaseCurrencyRanc. The result is
        /// rendered using the partner's CurrencyFormat as a composite format string and placed into
        /// the template as {0}. CurrencyFormat is the format string itself, so the amount appears
        /// only where it holds a {0} placeholder.
        /// </summary>
        public static string DELIVERY_UNVAILABLE_MINIMAL_ORDER()
        {
            return string.Format( _texts["DELIVERY_UNVAILABLE_MINIMAL_ORDER"],
                                  String.Format( Engine.Instance.Model.PartnerInfo.CurrencyFormat,
                                                 PurchaseAmount.IncreaseCurrencyRanc( Engine.Instance.Model.Menu.MinimalDeliveryOrderAmount,
                                                                                      Engine.Instance.Model.PartnerInfo.Multiplier ) ) );
        }

        public static string DELIVERY_UNVAILABLE_MINIMAL_ORDER( string min )
        {
            // This overload skips all model access and currency steps: min is inserted verbatim as
            // {0}.
            return string.Format( _texts["DELIVERY_UNVAILABLE_MINIMAL_ORDER"], min );
        }

        public static string DELIVERY_UNVAILABLE_WORKING_HOURS
        {
            // Not read from the text source at all. It returns the working-hours text stored on
            // the engine's menu, so it changes with the menu data and is unaffected by
            // SetTextSource.
            get { return Engine.Instance.Model.Menu.DeliveryWorkingHoursText; }
        }

        public static string DELIVERY_UNVAILABLE_ZIP_CODE
        {
            get { return _texts["DELIVERY_UNVAILABLE_ZIP_CODE"]; }
        }

        /// <summary>
        /// Chooses between two templates by the menu's delivery price. The free-delivery template
        /// receives only the formatted total as {0}. The regular template receives the formatted
        /// delivery price as {0} and the formatted total as {1}. Both amounts go through the same
        /// IncreaseCurrencyRanc and CurrencyFormat steps as DELIVERY_UNVAILABLE_MINIMAL_ORDER.
        /// </summary>
        public static string CONFIRM_DELIVERY_ORDER
        {
            get
            {
                // Only an exact 0 selects the free-delivery branch. Any other value, including a
                // negative one, takes the paid template, which calls DeliveryPrice() a second time
                // to format it.
                if ( Engine.Instance.Model.Menu.DeliveryPrice() == 0 )
                {
                    return string.Format( _texts["CONFIRM_DELIVERY_ORDER_FREE_DELIVERY"],
                                          String.Format( Engine.Instance.Model.PartnerInfo.CurrencyFormat,
                                                         PurchaseAmount.IncreaseCurrencyRanc( Engine.Instance.Model.Menu.TotalPrice(),
                                                                                              Engine.Instance.Model.PartnerInfo.Multiplier ) ) );
                }
                return string.Format( _texts["CONFIRM_DELIVERY_ORDER"],
                                      String.Format( Engine.Instance.Model.PartnerInfo.CurrencyFormat,
                                                     PurchaseAmount.IncreaseCurrencyRanc( Engine.Instance.Model.Menu.DeliveryPrice(),
                                                                                          Engine.Instance.Model.PartnerInfo.Multiplier ) ),
                                      String.Format( Engine.Instance.Model.PartnerInfo.CurrencyFormat,
                                                     PurchaseAmount.IncreaseCurrencyRanc( Engine.Instance.Model.Menu.TotalPrice(),
                                                                                          Engine.Instance.Model.PartnerInfo.Multiplier ) ) );
            }
        }

        public static string CONFIRM_PICKUP_ORDER
        {
            get
            {
                // Fills {0} with the menu's own TotalPriceInCurrency. This skips the Multiplier
                // and partner CurrencyFormat steps that CONFIRM_DELIVERY_ORDER applies to its
                // total.
                return string.Format( _texts["CONFIRM_PICKUP_ORDER"],
                    Engine.Instance.Model.Menu.TotalPriceInCurrency() );
            }
        }

        public static string CHOOSE_DELIVERY_OPTION
        {
            get { return _texts["CHOOSE_DELIVERY_OPTION"]; }
        }

        public static string DELIVERY
        {
            get { return _texts["DELIVERY"]; }
        }

        public static string PICKUP
        {
            get { return _texts["PICKUP"]; }
        }

        public static string TEASPOON_AFTER_USE_PRESENT_HINT
        {
            get { return _texts["TEASPOON_AFTER_USE_PRESENT_HINT"]; }
        }

        public static string FUNCTION_UNVAILABLE_UPDATE_IOS5
        {
            get { return _texts["FUNCTION_UNVAILABLE_UPDATE_IOS5"]; }
        }

        public static string TEASPOON_GET_ONE_MORE_SAME_PRESENT
        {
            get { return _texts["TEASPOON_GET_ONE_MORE_SAME_PRESENT"]; }
        }

        public static string GET_PRESENT_WITHOUT_POINTS
        {
            // Also returned by GET_PRESENT(int) whenever its points argument is zero or below.
            get { return _texts["GET_PRESENT_WITHOUT_POINTS"]; }
        }

        public static string MOVE_POINTS_BY_PHONE
        {
            get { return _texts["MOVE_POINTS_BY_PHONE"]; }
        }

        public static string MOVE_POINTS_BY_EMAIL
        {
            get { return _texts["MOVE_POINTS_BY_EMAIL"]; }
        }

        public static string NOT_REMEMBER
        {
            get { return _texts["NOT_REMEMBER"]; }
        }

        public static string CANT_FIND_PHONE_IN_DATABASE
        {
            get { return _texts["CANT_FIND_PHONE_IN_DATABASE"]; }
        }

        public static string CANT_FIND_EMAIL_IN_DATABASE
        {
            get { return _texts["CANT_FIND_EMAIL_IN_DATABASE"]; }
        }

        public static string CALL_TO_TECHSUPPORT
        {
            get { return _texts["CALL_TO_TECHSUPPORT"]; }
        }

        public static string WRITE_TO_TECHSUPPORT
        {
            get { return _texts["WRITE_TO_TECHSUPPORT"]; }
        }

        public static string FAILED_FIRST_LAUNCH_TRY_AGAIN1
        {
            get { return _texts["FAILED_FIRST_LAUNCH_TRY_AGAIN1"]; }
        }

        public static string SUPPORT_EMAIL_TEMPLATE_DESCRIBE_PROBLEM
        {
            get { return _texts["SUPPORT_EMAIL_TEMPLATE_DESCRIBE_PROBLEM"]; }
        }

        public static string SUPPORT_EMAIL_TEMPLATE_RESTORE_POINTS
        {
            get { return _texts["SUPPORT_EMAIL_TEMPLATE_RESTORE_POINTS"]; }
        }

        public static string MOVE_POINTS_BY_TECHSUPPORT2
        {
            get { return _texts["MOVE_POINTS_BY_TECHSUPPORT2"]; }
        }

        public static string EDIT_PROFILE
        {
            get { return _texts["EDIT_PROFILE"]; }
        }

        public static string CHANGE_LANGUAGE
        {
            get { return _texts["CHANGE_LANGUAGE"]; }
        }

        public static string PRESENT_VALIDATION_SCREEN_DIGITAL_VALIDATION_CODE
        {
            get { return _texts["PRESENT_VALIDATION_SCREEN_DIGITAL_VALIDATION_CODE"]; }
        }

        public static string PRESENT_VALIDATION_SCREEN_DIGITAL_CODE_EXPIRED
        {
            get { return _texts["PRESENT_VALIDATION_SCREEN_DIGITAL_CODE_EXPIRED"]; }
        }

        public static string GET_PRESENT_DIGITAL_VALIDATION_CODE
        {
            get { return _texts["GET_PRESENT_DIGITAL_VALIDATION_CODE"]; }
        }

        public static string CONFIRM_CLOSE_VALIDATION_SCREEN_DIGITAL_VALIDATION
        {
            get { return _texts["CONFIRM_CLOSE_VALIDATION_SCREEN_DIGITAL_VALIDATION"]; }
        }

        public static string BURGER_KING_YOUR_PROMOCODE
        {
            get { return _texts["BURGER_KING_YOUR_PROMOCODE"]; }
        }

        public static string BURGER_KING_SHARE_PROMOCODE_TO_SOCIAL_NETWORKS
        {
            get { return _texts["BURGER_KING_SHARE_PROMOCODE_TO_SOCIAL_NETWORKS"]; }
        }

        public static string BURGER_KING_INVITE_MORE_FRIENDS
        {
            get { return _texts["BURGER_KING_INVITE_MORE_FRIENDS"]; }
        }

        public static string BURGER_KING_SHARE_TO_FRIEND_BUTTON
        {
            get { return _texts["BURGER_KING_SHARE_TO_FRIEND_BUTTON"]; }
        }

        public static string BURGER_KING_GIVE_POTATOES_TO_FRIENDS_PART1
        {
            get { return _texts["BURGER_KING_GIVE_POTATOES_TO_FRIENDS_PART1"]; }
        }

        public static string BURGER_KING_GIVE_POTATOES_TO_FRIENDS_PART2
        {
            get { return _texts["BURGER_KING_GIVE_POTATOES_TO_FRIENDS_PART2"]; }
        }

        public static string BURGER_KING_INVITE_FRIEND_DESCRIPTION
        {
            get { return _texts["BURGER_KING_INVITE_FRIEND_DESCRIPTION"]; }
        }

        public static string BURGER_KING_MAIN_SCREEN_HINT
        {
            get { return _texts["BURGER_KING_MAIN_SCREEN_HINT"]; }
        }

        /// <summary>
        /// From here on, many members are written on a single line. They behave exactly like the
        /// multi-line plain members above and read the key matching their name.
        /// </summary>
        public static string GET_CODE { get { return _texts["GET_CODE"]; } }
        public static string YOUR_PHONE_WILL_NOT_BE_PUBLISHED_IT_IS_FREE { get { return _texts["YOUR_PHONE_WILL_NOT_BE_PUBLISHED_IT_IS_FREE"]; } }

        public static string PHONE_CONFIRMATION_USE_TECHSUPPORT
        {
            // Inserts LpBackend.Instance.PublicId as {0} as read, without the clamp to 0 that
            // CALL_TO_TECHSUPPORT_HINT applies. A non-positive id therefore appears in the text
            // unchanged.
            get { return string.Format( _texts["PHONE_CONFIRMATION_USE_TECHSUPPORT"], LpBackend.Instance.PublicId ); }
        }
        public static string PHONE_CONFIRMATION_PHONE_EXISTS { get { return _texts["PHONE_CONFIRMATION_PHONE_EXISTS"]; } }
        public static string RETRY_ENTER_CODE { get { return _texts["RETRY_ENTER_CODE"]; } }
        public static string I_DO_NOT_RECEIVED_SMS { get { return _texts["I_DO_NOT_RECEIVED_SMS"]; } }
        public static string ENTER_CODE_FROM_SMS { get { return _texts["ENTER_CODE_FROM_SMS"];} }
        public static string THANKS_PHONE_CONFIRMED { get { return _texts["THANKS_PHONE_CONFIRMED"]; } }
        public static string ENTER_CODE_FROM_SMS_WATERMARK { get { return _texts["ENTER_CODE_FROM_SMS_WATERMARK"]; } }
        public static string ASK_RESTORE_POINTS_AT_FIRST_LAUNCH { get { return _texts["ASK_RESTORE_POINTS_AT_FIRST_LAUNCH"]; } }
        public static string RESTORE_POINTS { get { return _texts["RESTORE_POINTS"]; } }
        public static string SEND_ERROR_LOGS { get { return _texts["SEND_ERROR_LOGS"]; } }
        public static string SEND_ERROR_LOGS_MESSAGE { get { return _texts["SEND_ERROR_LOGS_MESSAGE"]; } }

        /// <summary>
        /// These are plain labels. The zone-based ordering messages further down do not read them;
        /// they lowercase whatever date label GetDateControlValues supplies.
        /// </summary>
        public static string TODAY { get { return _texts["TODAY"]; } }
        public static string TOMORROW { get { return _texts["TOMORROW"]; } }

        /// <summary>
        /// Month names here come from the text source. ORDERING_TIME_ASAP instead formats its month
        /// with the "MMM" pattern of the current culture, so the two can spell the same month
        /// differently.
        /// </summary>
        public static string JANUARY { get { return _texts["JANUARY"]; } }
        public static string FEBRUARY { get { return _texts["FEBRUARY"]; } }
        public static string MARCH { get { return _texts["MARCH"]; } }
        public static string APRIL { get { return _texts["APRIL"]; } }
        public static string MAY { get { return _texts["MAY"]; } }
        public static string JUNE { get { return _texts["JUNE"]; } }
        public static string JULY { get { return _texts["JULY"]; } }
        public static string AUGUST { get { return _texts["AUGUST"]; } }
        public static string SEPTEMBER { get { return _texts["SEPTEMBER"]; } }
        public static string OCTOBER { get { return _texts["OCTOBER"]; } }
        public static string NOVEMBER { get { return _texts["NOVEMBER"]; } }
        public static string DECEMBER { get { return _texts["DECEMBER"]; } }

        public static string LEAVE_FEEDBACK{ get{ return _texts["LEAVE_FEEDBACK"]; } }

        public static string NAVIGATION_MAIN{ get{ return _texts["NAVIGATION_MAIN"]; } }
        public static string NAVIGATION_ABOUT_US{ get{ return _texts["NAVIGATION_ABOUT_US"]; } }
        public static string NAVIGATION_SHARE_WITH_FRIEND{ get{ return _texts["NAVIGATION_SHARE_WITH_FRIEND"]; } }
        public static string NAVIGATION_SETTINGS{ get{ return _texts["NAVIGATION_SETTINGS"]; } }
        public static string NAVIGATION_TECHSUPPORT{ get{ return _texts["NAVIGATION_TECHSUPPORT"]; } }

        /// <summary>
        /// Returns the free-delivery template with its {0} placeholder left in place.
        /// CONFIRM_DELIVERY_ORDER is the member that fills this template with a formatted total.
        /// </summary>
        public static string CONFIRM_DELIVERY_ORDER_FREE_DELIVERY { get { return _texts["CONFIRM_DELIVERY_ORDER_FREE_DELIVERY"]; } }

        public static string TECHSUPPORT_LAST_TIMESTAMP { get { return _texts["TECHSUPPORT_LAST_TIMESTAMP"]; } }

        public static string MAIN_SCREEN_MORE_BUTTON
        {
            get { return _texts["MAIN_SCREEN_MORE_BUTTON"]; }
        }

        public static string YOUR_PROMOCODE
        {
            get { return _texts["YOUR_PROMOCODE"]; }
        }

        public static string SHARE_YOUR_PROMOCODE
        {
            get { return _texts["SHARE_YOUR_PROMOCODE"]; }
        }

        public static string SHARE_TO_FRIENDS_BUTTON
        {
            get { return _texts["SHARE_TO_FRIENDS_BUTTON"]; }
        }

        public static string WISH_TO_SUBSCRIBE_TO_PUSH_DESCRIPTION { get { return _texts["WISH_TO_SUBSCRIBE_TO_PUSH_DESCRIPTION"]; } }
        public static string USER_LICENCE_AGREEMENT_HEADER { get { return _texts["USER_LICENCE_AGREEMENT_HEADER"]; } }
        public static string LEAVE_FEEDBACK_NOT_THIS_TIME { get { return _texts["LEAVE_FEEDBACK_NOT_THIS_TIME"]; } }
        public static string SETTINGS { get { return _texts["SETTINGS"]; } }
        public static string SHARE_OFFER_WALL_TEXT { get { return _texts["SHARE_OFFER_WALL_TEXT"]; } }
        public static string FACEBOOK_LIKE_DO_LOGIN { get { return _texts["FACEBOOK_LIKE_DO_LOGIN"]; } }
        public static string FACEBOOK_LIKE_DO_LIKE { get { return _texts["FACEBOOK_LIKE_DO_LIKE"]; } }
        /// <summary>
        /// dateString is inserted verbatim as {0}; no date parsing or culture formatting happens
        /// here.
        /// </summary>
        public static string ACTUAL_PERIOD_TO( string dateString ) { return string.Format( _texts["ACTUAL_PERIOD_TO"], dateString ); }
        public static string OTHER_CITY { get { return _texts["OTHER_CITY"]; } }
        public static string CHOOSE_YOUR_CITY { get { return _texts["CHOOSE_YOUR_CITY"]; } }
        public static string IS_AUTODETECTED_CITY_CORRECT { get { return _texts["IS_AUTODETECTED_CITY_CORRECT"]; } }
        public static string AUTODETECT_CITY_PLEASE_WAIT { get { return _texts["AUTODETECT_CITY_PLEASE_WAIT"]; } }
        public static string NO_CITY_FOUND { get { return _texts["NO_CITY_FOUND"]; } }
        public static string CHOOSE_CITY_PLACEHOLDER { get { return _texts["CHOOSE_CITY_PLACEHOLDER"]; } }
        public static string CANNOT_AUTODETECT_CITY_SELECT_FROM_LIST { get { return _texts["CANNOT_AUTODETECT_CITY_SELECT_FROM_LIST"]; } }
        public static string SELECT { get { return _texts["SELECT"]; } }
        public static string DELETE_THIS_BANK_CARD { get { return _texts["DELETE_THIS_BANK_CARD"]; } }
        /// <summary>
        /// cardMask goes into {0} unchanged, so masking has to be done before the call.
        /// </summary>
        public static string ENTER_CVV_FOR_CARD( string cardMask ) { return string.Format( _texts["ENTER_CVV_FOR_CARD"], cardMask ); }
        public static string PAYMENT_PROCESS_SUCCESS_HEADER { get { return _texts["PAYMENT_PROCESS_SUCCESS_HEADER"]; } }
        public static string PAYMENT_PROCESS_FAILED_SERVER_ERROR { get { return _texts["PAYMENT_PROCESS_FAILED_SERVER_ERROR"]; } }
        public static string PAYMENT_PROCESS_FAILED_HEADER { get { return _texts["PAYMENT_PROCESS_FAILED_HEADER"]; } }
        public static string PAYMENT_ERROR_CANNOT_DELETE_CARD_SERVER_ERROR { get { return _texts["PAYMENT_ERROR_CANNOT_DELETE_CARD_SERVER_ERROR"]; } }
        public static string PAYMENT_PROCESS_FAILED_BANK_ERROR { get { return _texts["PAYMENT_PROCESS_FAILED_BANK_ERROR"]; } }
        public static string PAYMENT_ERROR_CANNOT_DELETE_CARD_NO_INTERNET { get { return _texts["PAYMENT_ERROR_CANNOT_DELETE_CARD_NO_INTERNET"]; } }
        public static string PAYMENT_ERROR_CANNOT_DELETE_CARD_HEADER { get { return _texts["PAYMENT_ERROR_CANNOT_DELETE_CARD_HEADER"]; } }
        public static string PAYMENT_ERROR_NO_INTERNET_HEADER { get { return _texts["PAYMENT_ERROR_NO_INTERNET_HEADER"]; } }
        public static string PAYMENT_ERROR_SERVER_ERROR { get { return _texts["PAYMENT_ERROR_SERVER_ERROR"]; } }
        public static string PAYMENT_ERROR_NO_INTERNET_TEXT { get { return _texts["PAYMENT_ERROR_NO_INTERNET_TEXT"]; } }
        public static string WAITING_FOR_BANK_RESPONSE_PLEASE_WAIT { get { return _texts["WAITING_FOR_BANK_RESPONSE_PLEASE_WAIT"]; } }
        public static string PAY_WITH_THIS_CREDIT_CARD { get { return _texts["PAY_WITH_THIS_CREDIT_CARD"]; } }
        public static string USE_OTHER_CREDIT_CARD { get { return _texts["USE_OTHER_CREDIT_CARD"]; } }
        public static string CHOOSE_CREDIT_CARD_FOR_PAYMENT { get { return _texts["CHOOSE_CREDIT_CARD_FOR_PAYMENT"]; } }
        /// <summary>
        /// PURCHASE below reads this same PAY key as the prefix of its label; there is no separate
        /// PURCHASE key.
        /// </summary>
        public static string PAY
        {
            get { return _texts["PAY"]; }
        }
        public static string PURCHASE
        {
            // Builds the pay button label from the PAY text and the current amount in
            // Engine.Instance.PaymentProcessingModel. The amount is read at each access, so the
            // label follows whatever amount is being paid.
            get {
                    // Starts empty so that a failure anywhere in the try block leaves the label as
                    // the PAY text followed by a single space.
                    var sumInString = "";
                    try
                    {
                        // The invariant NumberFormatInfo is read-only, so it is cloned before its
                        // group separator is changed to a space. The clone keeps the period as the
                        // decimal separator.
                        NumberFormatInfo nfi = ( NumberFormatInfo )CultureInfo.InvariantCulture.NumberFormat.Clone();
                        nfi.NumberGroupSeparator = " ";
                        // The "#,#.00" pattern groups thousands and always prints two decimals.
                        // For example, 1234.5 becomes "1 234.50" and 1234567 becomes "1 234
                        // 567.00".
                        string stringToConvert = Engine.Instance.PaymentProcessingModel.Amount.ToString( "#,#.00", nfi );
                        // Because "#" prints no leading zero, amounts below one lose their integer
                        // part: 0.5 gives ".50" and 0 gives ".00". Inserting "0" at the front
                        // turns these into "0.50" and "0.00".
                        if ( stringToConvert.StartsWith( "." ) )
                        {
                            stringToConvert = stringToConvert.Insert( 0, "0" );
                        }
                        // The grouped number goes to LpBackend.Instance.CurrencyFormat, and that
                        // result is what follows the PAY text.
                        sumInString = LpBackend.Instance.CurrencyFormat( stringToConvert );
                    }
                    catch (Exception)
                    {
                    }
                    
                    // Example: with a PAY text of "Pay" and an amount of 1234.5, the label is "Pay
                    // " followed by CurrencyFormat applied to "1 234.50".
                    return _texts["PAY"] + " " + sumInString;
            }
        }

        public static string CREDIT_CARD_PCI_DSS_CERTIFIED { get { return _texts["CREDIT_CARD_PCI_DSS_CERTIFIED"]; } }
        public static string REMEMBER_THIS_CARD { get { return _texts["REMEMBER_THIS_CARD"]; } }
        public static string WHAT_IS_IT { get { return _texts["WHAT_IS_IT"]; } }
        public static string CREDIT_CARD_CVV { get { return _texts["CREDIT_CARD_CVV"]; } }
        public static string CREDIT_CARD_DATE { get { return _texts["CREDIT_CARD_DATE"]; } }
        public static string CREDIT_CARD_NUMBER { get { return _texts["CREDIT_CARD_NUMBER"]; } }
        public static string PAYMENT { get { return _texts["PAYMENT"]; } }
        public static string CONTINUE_PAYMENT_PROCESS { get { return _texts["CONTINUE_PAYMENT_PROCESS"]; } }

        public static string GIFT_CERTIFICATE_YOUR_EMAIL_PLACEHOLDER { get { return _texts["GIFT_CERTIFICATE_YOUR_EMAIL_PLACEHOLDER"]; } }
        public static string GIFT_CERTIFICATE_PRICE_HEADER { get { return _texts["GIFT_CERTIFICATE_PRICE_HEADER"]; } }
        public static string GIFT_CERTIFICATE_ENTER_YOUR_EMAIL { get { return _texts["GIFT_CERTIFICATE_ENTER_YOUR_EMAIL"]; } }
        public static string GIFT_CERTIFICATE_ENTER_YOUR_EMAIL_HINT { get { return _texts["GIFT_CERTIFICATE_ENTER_YOUR_EMAIL_HINT"]; } }
        public static string GIFT_CERTIFICATE_PRESENT_HEADER { get { return _texts["GIFT_CERTIFICATE_PRESENT_HEADER"]; } }
        public static string YOUR_GIFT_CERTIFICATE_IS_DONE { get { return _texts["YOUR_GIFT_CERTIFICATE_IS_DONE"]; } }
        public static string CONFIRM_GIFT_CERTIFICATE_PAYMENT { get { return _texts["CONFIRM_GIFT_CERTIFICATE_PAYMENT"]; } }
        public static string SELECT_GIFT_CERTIFICATE { get { return _texts["SELECT_GIFT_CERTIFICATE"]; } }
        public static string PRESENT_TO_FRIEND {get{return _texts["PRESENT_TO_FRIEND"];}}
        public static string SELECT_GIFT_IMAGE { get { return _texts["SELECT_GIFT_IMAGE"]; } }

        public static string WHERE_IS_CVV_HINT { get { return _texts["WHERE_IS_CVV_HINT"]; } }
        public static string CREDIT_CARD_NUMBER_TOO_SHORT { get { return _texts["CREDIT_CARD_NUMBER_TOO_SHORT"]; } }
        public static string CREDIT_CARD_INCORRECT_CHECKSUM { get { return _texts["CREDIT_CARD_INCORRECT_CHECKSUM"]; } }
        public static string CREDIT_CARD_INCORRECT_DATE { get { return _texts["CREDIT_CARD_INCORRECT_DATE"]; } }
        public static string OTHER_CREDIT_CARD { get { return _texts["OTHER_CREDIT_CARD"]; } }
        /// <summary>
        /// time is inserted verbatim as {0}; it is a preformatted string, not a DateTime.
        /// </summary>
        public static string PRESENT_WILL_BE_ENABLED_AT( string time ) { return string.Format( _texts["PRESENT_WILL_BE_ENABLED_AT"], time ); }
        public static string ALLOW_USING_GEOPOSITION { get { return _texts["ALLOW_USING_GEOPOSITION"]; } }
        public static string ENABLE_LOCATION_IN_APPLICATION_SETTING { get { return _texts["ENABLE_LOCATION_IN_APPLICATION_SETTING"]; } }
        public static string SUM { get { return _texts["SUM"]; } }
        public static string YOUR_BANK_CARD { get { return _texts["YOUR_BANK_CARD"]; } }
        public static string SELECT_BANK_CARD { get { return _texts["SELECT_BANK_CARD"]; } }
        public static string MMYY_HINT { get { return _texts["MMYY_HINT"]; } }
        public static string BANK_CARD_HINT { get { return _texts["BANK_CARD_HINT"]; } }
        public static string SCAN { get { return _texts["SCAN"]; } }
        public static string PAYMENT_SUM_INCORRECT { get { return _texts["PAYMENT_SUM_INCORRECT"]; } }
        /// <summary>
        /// This is the without-points variant of REMOTE_PRESENT_VALIDATION_HINT. The caller chooses
        /// between the two, unlike GET_PRESENT, which branches on points itself.
        /// </summary>
        public static string REMOTE_PRESENT_VALIDATION_HINT_WITHOUT_POINTS { get { return _texts["REMOTE_PRESENT_VALIDATION_HINT_WITHOUT_POINTS"]; } }

        public static string ALL_BILLS_HEADER { get { return _texts["ALL_BILLS_HEADER"]; } }
        public static string UNPAID_BILLS_HEADER { get { return _texts["UNPAID_BILLS_HEADER"]; } }
        public static string NO_UNPAID_BILLS { get { return _texts["NO_UNPAID_BILLS"]; } }
        public static string BILL_CURRENT_STATUS_HEADER_TARIFF { get { return _texts["BILL_CURRENT_STATUS_HEADER_TARIFF"]; } }
        public static string BILL_CURRENT_STATUS_HEADER_DETALIZATION { get { return _texts["BILL_CURRENT_STATUS_HEADER_DETALIZATION"]; } }
        public static string NEED_TO_PAY_HEADER { get { return _texts["NEED_TO_PAY_HEADER"]; } }
        public static string NEED_TO_PAY_VALUE { get { return _texts["NEED_TO_PAY_VALUE"]; } }
        public static string TARIFF_PAYMENT_HEADER { get { return _texts["TARIFF_PAYMENT_HEADER"]; } }
        public static string COMMISSION_VALUE { get { return _texts["COMMISSION_VALUE"]; } }
        public static string COMMISSION_FINAL_AMOUNT { get { return _texts["COMMISSION_FINAL_AMOUNT"]; } }

        public static string SOCIAL_LOGIN_HEADER { get { return _texts["SOCIAL_LOGIN_HEADER"]; } }
        public static string SOCIAL_LOGIN_WITH_FACEBOOK { get { return _texts["SOCIAL_LOGIN_WITH_FACEBOOK"]; } }
        public static string SOCIAL_LOGIN_WITH_GOOGLE { get { return _texts["SOCIAL_LOGIN_WITH_GOOGLE"]; } }
        public static string SOCIAL_LOGIN_WITH_VK { get { return _texts["SOCIAL_LOGIN_WITH_VK"]; } }
        public static string SOCIAL_LOGIN_WITH_EMAIL { get { return _texts["SOCIAL_LOGIN_WITH_EMAIL"]; } }

        /// <summary>
        /// Multicode
        /// </summary>
        public static string PRESENTS_COUNT_IN_MULTICODE_ORDER( int count )
        {
            // count fills {0} as given.
            return string.Format( _texts["PRESENTS_COUNT_IN_MULTICODE_ORDER"], count );
        }

        /// <summary>
        /// Multicode
        /// </summary>
        public static string MULTICODE_POINTS_WIIL_BE_SPENT( int points )
        {
            // points fills {0} as given. The key keeps the spelling WIIL, which the text source
            // must match.
            return string.Format( _texts["MULTICODE_POINTS_WIIL_BE_SPENT"], points );
        }

        public static string MULTICODE_PRESENT_CART_HEADER { get { return _texts["MULTICODE_PRESENT_CART_HEADER"]; } }
        public static string PRESENTS_MULTICODE_LIMIT { get { return _texts["PRESENTS_MULTICODE_LIMIT"]; } }
        public static string CANNOT_USE_MORE_THAN_ONE_PRESENT_MULTICODE { get { return _texts["CANNOT_USE_MORE_THAN_ONE_PRESENT_MULTICODE"]; } }
        public static string CANNOT_USE_MORE_THAT_PRESENTS_MULTICODE { get { return _texts["CANNOT_USE_MORE_THAT_PRESENTS_MULTICODE"]; } }
        public static string NOT_ENOUGH_POINTS_MULTICODE { get { return _texts["NOT_ENOUGH_POINTS_MULTICODE"]; } }
        public static string MULTICODE_EMPTY_CART { get { return _texts["MULTICODE_EMPTY_CART"]; } }

        public static string ANDROID_AUTOSTART_MANAGER_DETECTED_CHECK_SETTINGS
        {
            // Fills {0} with LpBackend.Instance.ApplicationName, read anew at each access.
            get { return string.Format( _texts["ANDROID_AUTOSTART_MANAGER_DETECTED_CHECK_SETTINGS"], LpBackend.Instance.ApplicationName ); }
        }

        public static string GET_IN_TOUCH_WITH_US { get { return _texts["GET_IN_TOUCH_WITH_US"]; } }
        public static string DONT_ALLOW { get { return _texts["DONT_ALLOW"]; } }
        public static string PAYMENT_BANK_CARD_APP{ get { return _texts["PAYMENT_BANK_CARD_APP"]; } }
        public static string PAYMENT_CACHE_COURIER{ get { return _texts["PAYMENT_CACHE_COURIER"]; } }
        public static string PAYMENT_BANK_CARD_COURIER{ get { return _texts["PAYMENT_BANK_CARD_COURIER"]; } }
        public static string SELECT_DELIVERY_PAYMENT_TYPE{ get { return _texts["SELECT_DELIVERY_PAYMENT_TYPE"]; } }
        public static string DELIVERY_ORDER_PAYMENT { get { return _texts["DELIVERY_ORDER_PAYMENT"]; } }

        public static string FEEDBACK_SEARCH_PLACEHOLDER { get { return _texts["FEEDBACK_SEARCH_PLACEHOLDER"]; } }
        public static string PLEASE_ENTER_FEEDBACK_COMMENT { get { return _texts["PLEASE_ENTER_FEEDBACK_COMMENT"]; } }
        public static string PLEASE_ENTER_FEEDBACK_RATING { get { return _texts["PLEASE_ENTER_FEEDBACK_RATING"]; } }
        public static string FEEDBACK_PLACEHOLDER { get { return _texts["FEEDBACK_PLACEHOLDER"]; } }
        public static string FEEDBACK_OUTLET_PLACEHOLDER { get { return _texts["FEEDBACK_OUTLET_PLACEHOLDER"]; } }
        public static string FEEDBACK_HEADER { get { return _texts["FEEDBACK_HEADER"]; } }
        public static string FEEDBACK_SEARCH_OUTLET_MAP_HEADER { get { return _texts["FEEDBACK_SEARCH_OUTLET_MAP_HEADER"]; } }
        public static string MAP { get { return _texts["MAP"]; } }
        public static string FEEDBACK_ENTER_ADEQUATE_COMMENT { get { return _texts["FEEDBACK_ENTER_ADEQUATE_COMMENT"]; } }
        public static string FEEDBACK_THANK_YOU_MAX_RATING { get { return _texts["FEEDBACK_THANK_YOU_MAX_RATING"]; } }
        public static string FEEDBACK_THANK_YOU_MIN_RATING { get { return _texts["FEEDBACK_THANK_YOU_MIN_RATING"]; } }
        public static string YOUR_CART_IS_EMPTY { get { return _texts["YOUR_CART_IS_EMPTY"]; } }
        public static string YOUR_CART_IS_EMPTY_DETAILS { get { return _texts["YOUR_CART_IS_EMPTY_DETAILS"]; } }
        public static string VIEW_MENU{ get { return _texts["VIEW_MENU"]; } }
        public static string ADDRESS_NOT_FOUND{ get { return _texts["ADDRESS_NOT_FOUND"]; } }
        public static string MAKE_AN_ORDER{ get { return _texts["MAKE_AN_ORDER"]; } }
        public static string ORDER_INFO_HEADER { get { return _texts["ORDER_INFO_HEADER"]; } }
        public static string DELIVERY_TIME_HEADER { get { return _texts["DELIVERY_TIME_HEADER"]; } }
        public static string DELIVERY_SERVICE_PHONE { get { return _texts["DELIVERY_SERVICE_PHONE"]; } }
        public static string PICKUP_TIME_HEADER { get { return _texts["PICKUP_TIME_HEADER"]; } }
        public static string ORDER_NUMBER_HEADER_PICK_UP { get { return _texts["ORDER_NUMBER_HEADER_PICK_UP"]; } }
        public static string ORDER_NUMBER_HEADER_DELIVERY { get { return _texts["ORDER_NUMBER_HEADER_DELIVERY"]; } }
        public static string ORDER_NUMBER_HEADER_EAT_IN { get { return _texts["ORDER_NUMBER_HEADER_EAT_IN"]; } }
        public static string ORDER_NUMBER_HEADER { get { return _texts["ORDER_NUMBER_HEADER"]; } }
        public static string INCOMPLETED_ORDER_FOUND { get { return _texts["INCOMPLETED_ORDER_FOUND"]; } }
        public static string NEW_ORDER { get { return _texts["NEW_ORDER"]; } }
        public static string VIEW_DETAILS { get { return _texts["VIEW_DETAILS"]; } }
        public static string ORDERING_PLACE_NOT_AVAILABLE_SELECT_PICKUP {get { return _texts["ORDERING_PLACE_NOT_AVAILABLE_SELECT_PICKUP"]; }}
        public static string ORDERING_PLACE_NOT_AVAILABLE_NO_PICKUP {get { return _texts["ORDERING_PLACE_NOT_AVAILABLE_NO_PICKUP"]; }}
        public static string ORDERING_ADD_TO_CART { get { return _texts["ORDERING_ADD_TO_CART"]; } }
        public static string DO_REQUIRED { get { return _texts["DO_REQUIRED"]; } }
        public static string ORDERING_PAY_WITH_ANOTHER_CARD { get { return _texts["ORDERING_PAY_WITH_ANOTHER_CARD"]; } }
        /// <summary>
        /// Chooses between two phrasings by weekday. On a matching weekday, the ORDERING_TIME_ASAP
        /// template gets just the time in the current thread culture's short time pattern.
        /// Otherwise no template is used: the result is the abbreviated month and day number ("MMM
        /// d"), a comma and space, then the same short time. Month names come from the current
        /// culture.
        /// </summary>
        public static string ORDERING_TIME_ASAP(DateTime time)
        {
            // Only DayOfWeek is compared, not the full date. The reference point is
            // LpDateTime.PartnerNow rather than the local clock.
            if (time.DayOfWeek == Backend.EngineFolder.LpDateTime.PartnerNow.DayOfWeek)
            {
                return string.Format(_texts["ORDERING_TIME_ASAP"],
                                     time.ToString(Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern));
            }
            // Under en-US, a 19:30 time on another weekday gives the abbreviated month, the day
            // number, ", " and then "7:30 PM".
            return time.ToString("MMM d") + ", " +
                   time.ToString(Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern);
        }

        /// <summary>
        /// Uses the same number building as PURCHASE, but without a try/catch, so a formatting
        /// failure propagates to the caller. For example, 2.5 gives "2.50", and 0.75 gives ".75",
        /// which becomes "0.75". The CurrencyFormat result then fills {0}.
        /// </summary>
        public static string FREE_MODIFIERS_PRICE_HEADER( decimal price )
        {
            var nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            nfi.NumberGroupSeparator = " ";
            string stringToConvert = (price).ToString("#,#.00", nfi);
            if(stringToConvert.StartsWith("."))
            {
                stringToConvert = stringToConvert.Insert(0, ("0"));
            }
            return string.Format( _texts["FREE_MODIFIERS_PRICE_HEADER"], LpBackend.Instance.CurrencyFormat(stringToConvert) );
        }

        public static string FREE_MODIFIERS_QUANTITY_HEADER( int count )
        {
            // The one-option ending is chosen only when count is exactly 1. Every other value,
            // including 0 and negatives, takes the many-options ending. The template gets the
            // count as {0} and the ending as {1}: 1 pairs with DO_ONE_OPTION_ENDING and 3 with
            // DO_MANY_OPTIONS_ENDING.
            var s = count == 1 ? DO_ONE_OPTION_ENDING : DO_MANY_OPTIONS_ENDING;
            return string.Format( _texts["FREE_MODIFIERS_QUANTITY_HEADER"], count, s );
        }

        public static string DELETE_POSITION_FROM_CART( DOCartPosition item )
        {
            // Only the position's Title is read, and it fills {0}.
            return string.Format( _texts["DELETE_POSITION_FROM_CART"], item.Title );
        }

        public static string ORDERING_MAX_OPTIONS( int max, string title )
        {
            // Applies the same ending rule as FREE_MODIFIERS_QUANTITY_HEADER but with a different
            // argument order: title is {0}, the limit is {1} and the ending is {2}. A max of 1
            // selects the one-option ending; 0, or 2 and above, select the many-options ending.
            var s = max == 1 ? DO_ONE_OPTION_ENDING : DO_MANY_OPTIONS_ENDING;
            return string.Format( _texts["ORDERING_MAX_OPTIONS"], title, max, s );
        }

        public static string ORDERING_MIN_OPTIONS( int min, string title )
        {
            // Mirrors ORDERING_MAX_OPTIONS for the lower bound, with the same order of {0} title,
            // {1} count and {2} ending.
            var s = min == 1 ? DO_ONE_OPTION_ENDING : DO_MANY_OPTIONS_ENDING;
            return string.Format( _texts["ORDERING_MIN_OPTIONS"], title, min, s );
        }

        /// <summary>
        /// This is the ending chosen by the option-count messages above when the count is exactly
        /// 1. DO_MANY_OPTIONS_ENDING covers every other count.
        /// </summary>
        public static string DO_ONE_OPTION_ENDING { get { return _texts["DO_ONE_OPTION_ENDING"]; } }
        public static string START_NOW { get { return _texts["START_NOW"]; } }
        public static string DO_MANY_OPTIONS_ENDING { get { return _texts["DO_MANY_OPTIONS_ENDING"]; } }
        public static string ORDERING_TIME_LATER { get { return _texts["ORDERING_TIME_LATER"]; } }
        public static string ORDERING_CART_HEADER { get { return _texts["ORDERING_CART_HEADER"]; } }
        public static string ORDERING_DATE { get { return _texts["ORDERING_DATE"]; } }
        public static string ORDERING_TIME { get { return _texts["ORDERING_TIME"]; } }
        public static string ORDERING_PAY_WITH_CARD_HEADER { get { return _texts["ORDERING_PAY_WITH_CARD_HEADER"]; } }
        public static string CHECKOUT_HEADER { get { return _texts["CHECKOUT_HEADER"]; } }
        public static string CHECKOUT_DELIVERY_TIME { get { return _texts["CHECKOUT_DELIVERY_TIME"]; } }
        public static string CHECKOUT_PICKUP_TIME { get { return _texts["CHECKOUT_PICKUP_TIME"]; } }
        public static string ORDERING_NOT_ENOUGH_POINTS { get { return _texts["ORDERING_NOT_ENOUGH_POINTS"]; } }
        public static string DO_DELIVERY_FEE { get { return _texts["DO_DELIVERY_FEE"]; } }
        public static string DO_TAX { get { return _texts["DO_TAX"]; } }
        public static string DO_TIP { get { return _texts["DO_TIP"]; } }
        public static string DO_SUBTOTAL { get { return _texts["DO_SUBTOTAL"]; } }
        public static string DO_TOTAL { get { return _texts["DO_TOTAL"]; } }
        public static string DO_ADDRESS_DETAILS { get { return _texts["DO_ADDRESS_DETAILS"]; } }
        public static string LOGIN_USING_HEADER { get { return _texts["LOGIN_USING_HEADER"]; } }
        public static string TO_BE_CLOSED_AT( TimeSpan interval )
        {
            // TimeSpan.Minutes is the minutes component of the span, so for a positive interval
            // the value inserted as {0} runs from 0 to 59.
            var minutes = interval.Minutes;
            return string.Format( _texts["TO_BE_CLOSED_AT"], minutes );
        }

        /// <summary>
        /// Builds the message for an order handled at a later date. The zone reports its date
        /// choices and a date label. That label's date selects the matching working day by weekday.
        /// The day's opening time then fills the template together with the lowercased label.
        /// </summary>
        public static string WE_WILL_PROCESS_YOUR_ORDER_LATER( BaseDOZone zone )
        {
            //eg.: We will process your order Tomorrow at 5.00
            var pattern = _texts["WE_WILL_PROCESS_YOUR_ORDER_LATER"];

            string date = "";
            // GetDateControlValues returns a dictionary and assigns date through its out
            // parameter, so the empty initial value is always overwritten. The next lookup treats
            // the returned label as one of the dictionary's keys.
            var dateControlValues = zone.GetDateControlValues( out date );
            // Finds the key equal to the label and takes its value. The DayOfWeek of that value is
            // all that the working-day match uses.
            var dateKey = dateControlValues.Keys.ToList().FirstOrDefault( arg => arg == date );
            var selectedDate = dateControlValues[dateKey];
            
            // The first WorkingDays entry whose Day equals that weekday supplies the opening time
            // From; later entries for the same day are ignored.
            var wd = zone.WorkingDays.FirstOrDefault( arg => arg.Day == selectedDate.DayOfWeek );
            try
            {
                var format = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
                // new DateTime() is midnight on the first day of year 1, so adding From yields a
                // moment whose time of day is From. Formatting with the culture's short time
                // pattern prints only that time: 17:00 renders as "5:00 PM" under en-US. Add
                // throws ArgumentOutOfRangeException for a negative span, which sends control to
                // the catch.
                var time = new DateTime().Add( wd.From ).ToString( format );
                // The label is lowercased with the current culture, so "Tomorrow" reads "tomorrow"
                // inside the sentence. The label fills {0} and the time fills {1}.
                return string.Format( pattern, date.ToLower(), time );
            }
            catch
            {
                // The fallback formats the TimeSpan directly with the custom pattern hh\:mm, where
                // the backslash escapes the colon as TimeSpan custom formats require. Five hours
                // gives "05:00", and a negative span prints without a sign.
                return string.Format( pattern, date.ToLower(), wd.From.ToString( "hh\\:mm" ) );
            }
        }

        /// <summary>
        /// Applies the same steps as WE_WILL_PROCESS_YOUR_ORDER_LATER to the closed template. The
        /// lowercased date label fills {0} and the matching working day's opening time fills {1}.
        /// </summary>
        public static string WE_CANNOT_PROCESS_YOUR_ORDER( BaseDOZone zone )
        {
            //eg.: We are closed today. Our business hours are: 5.00-20.00. Please choose date and time to order.
            var pattern = _texts["WE_CANNOT_PROCESS_YOUR_ORDER"];

            string date = "";
            var dateControlValues = zone.GetDateControlValues( out date );
            var dateKey = dateControlValues.Keys.ToList().FirstOrDefault( arg => arg == date );
            var selectedDate = dateControlValues[dateKey];

            // The weekday match against WorkingDays picks the first entry for that day, and only
            // its From time appears in the message.
            var wd = zone.WorkingDays.FirstOrDefault( arg => arg.Day == selectedDate.DayOfWeek );
            try
            {
                var format = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
                // Uses the same short-time rendering from a midnight base, with the same hh\:mm
                // fallback for a negative span, as the method above.
                var time = new DateTime().Add( wd.From ).ToString( format );
                return string.Format( pattern, date.ToLower(), time );
            }
            catch
            {
                return string.Format( pattern, date.ToLower(), wd.From.ToString( "hh\\:mm" ) );
            }
        }

        /// <summary>
        /// Renders both bounds of the allowed range with the culture's short time pattern, filling
        /// {0} with the minimum and {1} with the maximum. Under en-US, 09:00 and 21:30 give "9:00
        /// AM" and "9:30 PM". If either Add throws, for example on a negative span, both bounds
        /// fall back to hh\:mm, giving "09:00" and "21:30".
        /// </summary>
        public static string DO_CANNOT_SELECT_DATE_TIME( TimeSpan minTime, TimeSpan maxTime )
        {
            try
            {
                var format = CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
                // A span of 24 hours or more still adds without error but rolls into the next day,
                // so only the leftover time of day is shown. A span of 25 hours prints as "1:00
                // AM" under en-US.
                var min = new DateTime().Add( minTime ).ToString( format );
                var max = new DateTime().Add( maxTime ).ToString( format );
                return string.Format( _texts["DO_CANNOT_SELECT_DATE_TIME"], min, max );
            }
            catch
            {
                return string.Format( _texts["DO_CANNOT_SELECT_DATE_TIME"], minTime.ToString( "hh\\:mm" ), maxTime.ToString( "hh\\:mm" ) );
            }
        }

        public static string DO_PRESENT_WAS_ADDED_TO_ORDER_SELECT_PROCESS { get { return _texts["DO_PRESENT_WAS_ADDED_TO_ORDER_SELECT_PROCESS"]; } }
        public static string DO_PRESENT_WAS_ADDED_TO_ORDER { get { return _texts["DO_PRESENT_WAS_ADDED_TO_ORDER"]; } }
        public static string FREE { get { return _texts["FREE"]; } }
        public static string DO_NOT_AVAILABLE_ANDROID { get { return _texts["DO_NOT_AVAILABLE_ANDROID"]; } }
        public static string PAY_WITH_NEW_CARD { get { return _texts["PAY_WITH_NEW_CARD"]; } }
        public static string DO_REDEEM_PRESEN_IN_ORDER_HEADER { get { return _texts["DO_REDEEM_PRESEN_IN_ORDER_HEADER"]; } }
        public static string DO_REDEEM_PRESEN_IN_ORDER_DESCRIPTION { get { return _texts["DO_REDEEM_PRESEN_IN_ORDER_DESCRIPTION"]; } }
        public static string DO_REDEEM_PRESEN_NOW_HEADER { get { return _texts["DO_REDEEM_PRESEN_NOW_HEADER"]; } }
        public static string DO_REDEEM_PRESEN_NOW_DESCRIPTION { get { return _texts["DO_REDEEM_PRESEN_NOW_DESCRIPTION"]; } }
        public static string DO_HINT_HEADER { get { return _texts["DO_HINT_HEADER"]; } }
        public static string DO_HINT_DESCRIPTION { get { return _texts["DO_HINT_DESCRIPTION"]; } }
        public static string DO_REDEEM_PRESENT_TITLE { get { return _texts["DO_REDEEM_PRESENT_TITLE"]; } }
        public static string MODIFIERS_WERE_NOT_ADDED { get { return _texts["MODIFIERS_WERE_NOT_ADDED"]; } }
        /// <summary>
        /// These three members read keys that begin with a digit, "1DAY", "2DAYS" and "5DAYS",
        /// which differ from the member names. Searching the text source for DAY1 therefore finds
        /// nothing.
        /// </summary>
        public static string DAY1{get{return _texts["1DAY"];}}
        public static string DAY2{get{return _texts["2DAYS"];}}
        public static string DAY5{get{return _texts["5DAYS"];}}
        /// <summary>
        /// The hour and minute members, unlike the day members above, use their own names as keys.
        /// </summary>
        public static string HOUR1{get{return _texts["HOUR1"];}}
        public static string HOUR2{get{return _texts["HOUR2"];}}
        public static string HOUR5{get{return _texts["HOUR5"];}}
        public static string MINUTES1{get{return _texts["MINUTES1"];}}
        public static string SOON{get { return _texts["SOON"]; } }
        public static string DO_CANNOT_CREATE_ORDER_INTEGRATION_ERROR { get { return _texts["DO_CANNOT_CREATE_ORDER_INTEGRATION_ERROR"]; } }
        public static string ASK_GEOFENCING_PERMISSION { get { return _texts["ASK_GEOFENCING_PERMISSION"]; } }
        public static string GEOFENCING_ALLOW { get { return _texts["GEOFENCING_ALLOW"]; } }
        public static string GEOFENCING_SETTING { get { return _texts["GEOFENCING_SETTING"]; } }
        public static string NEED_HELP { get { return _texts["NEED_HELP"]; } }

        public static string CORRECT_TIME_FOR_PAYMENT { get { return _texts["CORRECT_TIME_FOR_PAYMENT"]; } }
        /// <summary>
        /// The phone number is inserted verbatim as {0}. No formatting or validation is applied
        /// here, so the caller controls how it is shown.
        /// </summary>
        public static string DO_CALL_SUPPORT( string phoneNmber ) { return string.Format( _texts["DO_CALL_SUPPORT"], phoneNmber ); }

        /// <summary>
        /// Resource texts.
        /// </summary>
        private static readonly ResourcesTexts ResourcesTexts = new ResourcesTexts();

        /// <summary>
        /// Text source for localization.
        /// </summary>
        private static AbstractTextsSource _texts = ResourcesTexts;
    }
}
