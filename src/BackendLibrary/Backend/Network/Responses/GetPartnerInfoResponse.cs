/*
 * Fills one PartnerInfo from the large get-partner-info reply and reports the multi-city and
 * multi-language flags beside it. Parse reads the texts, value tags and phones, then the contacts,
 * questions, outlets, hints, weights, authorization and external integration in turn. The
 * inherited helpers ParsePhone, ParseEnum, ParseQuestions and ParseOutlets handle the shared
 * pieces. Most parts are optional: absent texts are left as GetCData returns them, some value tags
 * get defaults, and absent blocks leave their PartnerInfo fields untouched. The object is built in
 * a local variable and published only after every step has succeeded.
 */
using System;
using System.Collections.Generic;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Internal;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// &lt;response type="get-partner-info" version="{long}"&gt; with (all optional; texts in CDATA):
    /// &lt;application-name&gt; &lt;text-about-app&gt; &lt;text-about-partner&gt; &lt;text-enter-personal-info&gt;
    /// &lt;text-enter-personal-info-first-launch&gt; &lt;text-enter-personal-info-second-launch&gt;
    /// &lt;text-enter-personal-info-after-validation&gt; &lt;text-leave-feedback-after-bonuscard-validation&gt; &lt;eula-text&gt;
    /// &lt;digital-code-validation-hint-text&gt; &lt;text-to-show-with-digital-code&gt;;
    /// value tags &lt;qr-code-prefix value=""/&gt; &lt;applications-market-link value=""/&gt; &lt;phone-prefix value="+7"/&gt;
    /// &lt;currency-format value="{0} $"/&gt; &lt;multiplier value="100"/&gt; &lt;image-url value=""/&gt; &lt;multi-city value="true"/&gt;
    /// &lt;multi-language value="true"/&gt;;
    /// &lt;partner-phone to-call=".."&gt;shown&lt;/partner-phone&gt; &lt;tech-support-phone to-call=".."&gt;shown&lt;/tech-support-phone&gt;
    /// &lt;partner-site url=".."&gt;shown&lt;/partner-site&gt;
    /// &lt;contacts&gt;&lt;contact type="twitter|facebook|vkontakte|instagram|odnoklassniki|foursquare|tripadvisor|default|email"
    /// url=".." group-id=".."&gt;text&lt;/contact&gt;*&lt;/contacts&gt;
    /// &lt;questions&gt;..&lt;/questions&gt; (Response.ParseQuestions) &lt;outlets&gt;..&lt;/outlets&gt; (Response.ParseOutlets)
    /// &lt;hints&gt;&lt;hint type="main-screen-bonus-card"&gt;&lt;text1&gt;..&lt;/text1&gt;&lt;text2&gt;..&lt;/text2&gt;?&lt;/hint&gt;*&lt;/hints&gt;
    /// &lt;weights expiration-timestamp-is-coming="" card-was-used-in-message="" shown-on-main-screen-counter="" priority=""
    /// activity-time-is-coming="" activity-time-is-now="" was-opened="" having-cta-button=""/&gt;
    /// &lt;authorization enabled="true"&gt;&lt;auth-type value="facebook|google|vk|phone|email"/&gt;*&lt;/authorization&gt;
    /// &lt;external-integration server-url=".."&gt;&lt;registration&gt;&lt;hint-error-text&gt;..&lt;/hint-error-text&gt;
    /// &lt;phone-info-message-text&gt;..&lt;/phone-info-message-text&gt;&lt;questions&gt;(the email question)&lt;/questions&gt;&lt;/registration&gt;
    /// &lt;sms-validation sms-code-min-length="4" sms-code-max-length="6" retry-sms-request-max-count="3"&gt;
    /// &lt;max-retries-reached-text&gt;..&lt;/max-retries-reached-text&gt;&lt;/sms-validation&gt;&lt;/external-integration&gt;
    /// &lt;/response&gt;
    /// </summary>
    public class GetPartnerInfoResponse : Response
    {
        /// <summary>
        /// Assigned only at the end of Parse, so it keeps its previous value (null before any
        /// parse), and a conversion that throws part-way never exposes a half-filled object.
        /// </summary>
        public PartnerInfo PartnerInfo { get; private set; }
        /// <summary>
        /// Null means the reply had no multi-city tag, which callers can tell apart from an
        /// explicit false; MultiLanguage follows the same rule.
        /// </summary>
        public bool? MultiCity { get; private set; }
        public bool? MultiLanguage { get; private set; }

        public GetPartnerInfoResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            var info = new PartnerInfo();
            // The version attribute must be numeric: a null value converts to 0, while non-numeric
            // text throws FormatException.
            info.Version = Convert.ToInt64(RootElement.GetAttributeValue("version"));
            info.ApplicationName = RootElement.GetCData("application-name");
            info.TextAboutApp = RootElement.GetCData("text-about-app");
            info.TextAboutPartner = RootElement.GetCData("text-about-partner");
            info.TextEnterPersonalInfo = RootElement.GetCData("text-enter-personal-info");
            info.TextEnterPersonalInfoFirstLaunch = RootElement.GetCData("text-enter-personal-info-first-launch");
            info.TextEnterPersonalInfoSecondLaunch = RootElement.GetCData("text-enter-personal-info-second-launch");
            info.TextEnterPersonalInfoAfterValidation = RootElement.GetCData("text-enter-personal-info-after-validation");
            info.TextLeaveFeedbackAfterBonusCardValidation = RootElement.GetCData("text-leave-feedback-after-bonuscard-validation");
            info.EulaText = RootElement.GetCData("eula-text");
            info.DigitalCodeValidationHintText = RootElement.GetCData("digital-code-validation-hint-text");
            info.TextToShowWithDigitalCode = RootElement.GetCData("text-to-show-with-digital-code");
            // Both prefixes fall back to an empty string, so callers can prepend them without null
            // checks; the market link and image URL get no such fallback.
            info.QrCodePrefix = RootElement.GetAttributeValueTag("qr-code-prefix") ?? "";
            info.ApplicationsMarketLink = RootElement.GetAttributeValueTag("applications-market-link");
            info.PhonePrefix = RootElement.GetAttributeValueTag("phone-prefix") ?? "";
            // The default "{0}" formats an amount as the bare number, so 150 gives "150", whereas
            // the sample format "{0} $" would give "150 $".
            info.CurrencyFormat = RootElement.GetAttributeValueTag("currency-format") ?? "{0}";
            // Contains guards the conversion, so an absent tag yields 1 and leaves amounts
            // unscaled, while a tag with the value "100" yields 100.
            info.Multiplier = RootElement.Contains("multiplier") ? Convert.ToInt32(RootElement.GetAttributeValueTag("multiplier")) : 1;
            info.ImageUrl = RootElement.GetAttributeValueTag("image-url");
            // GetElement's result goes to ParsePhone as it is, including null when the phone
            // element is absent.
            info.PartnerPhone = ParsePhone(RootElement.GetElement("partner-phone"));
            info.TechSupportPhone = ParsePhone(RootElement.GetElement("tech-support-phone"));

            var site = RootElement.GetElement("partner-site");
            // Without a partner-site element, PartnerSite keeps whatever the new PartnerInfo
            // holds; otherwise the displayed text and the url attribute form the Site.
            if (site != null)
            {
                info.PartnerSite = new Site(site.Value, site.GetAttributeValue("url"));
            }

            // Contacts start as an empty list, so the field is never null even when the reply has
            // no contacts element.
            info.PartnerContacts = new List<PartnerContact>();
            foreach (var contact in RootElement.GetElementsList("contacts", "contact"))
            {
                // ParseEnum gets the type word and ContactType.Default; the element text, url and
                // group-id reach the contact unchanged.
                info.PartnerContacts.Add(new PartnerContact(ParseEnum(contact.GetAttributeValue("type"), ContactType.Default),
                    contact.Value, contact.GetAttributeValue("url"), contact.GetAttributeValue("group-id")));
            }

            // Questions and outlets use the shared base parsers; the same ParseQuestions also
            // reads the registration question further down.
            info.Questions = ParseQuestions(RootElement, "questions");
            info.Outlets = ParseOutlets(RootElement);

            info.Hints = new List<Hint>();
            foreach (var hint in RootElement.GetElementsList("hints", "hint"))
            {
                // Hints get the same ParseEnum treatment with HintType.Default. Because text2 is
                // optional, the second text is whatever GetCData gives for an absent element.
                info.Hints.Add(new Hint(ParseEnum(hint.GetAttributeValue("type"), HintType.Default), hint.GetCData("text1"), hint.GetCData("text2")));
            }

            var weights = RootElement.GetElement("weights");
            // The weights are set only when the element exists, and each attribute must hold an
            // integer: empty text throws FormatException and a null value gives 0.
            if (weights != null)
            {
                info.ExpirationTimestampIsComingWeight = Convert.ToInt32(weights.GetAttributeValue("expiration-timestamp-is-coming"));
                info.CardWasUsedInMessageWeight = Convert.ToInt32(weights.GetAttributeValue("card-was-used-in-message"));
                info.ShownOnMainScreenCounterWeight = Convert.ToInt32(weights.GetAttributeValue("shown-on-main-screen-counter"));
                info.PriorityWeight = Convert.ToInt32(weights.GetAttributeValue("priority"));
                info.ActivityTimeIsComingWeight = Convert.ToInt32(weights.GetAttributeValue("activity-time-is-coming"));
                info.ActivityTimeIsNowWeight = Convert.ToInt32(weights.GetAttributeValue("activity-time-is-now"));
                info.WasOpenedWeight = Convert.ToInt32(weights.GetAttributeValue("was-opened"));
                info.HavingCtaButtonWeight = Convert.ToInt32(weights.GetAttributeValue("having-cta-button"));
            }

            // AuthTypes is always created, so it is empty rather than null when there is no
            // authorization element; IsAuthorizationEnabled is then left untouched.
            info.AuthTypes = new List<PartnerInfo.AuthType>();
            var authorization = RootElement.GetElement("authorization");
            if (authorization != null)
            {
                info.IsAuthorizationEnabled = Convert.ToBoolean(authorization.GetAttributeValue("enabled"));
                foreach (var authType in authorization.Elements("auth-type"))
                {
                    // Here ParseEnum is given AuthType.Email, not a Default member, with each
                    // auth-type value.
                    info.AuthTypes.Add(ParseEnum(authType.GetAttributeValue("value"), PartnerInfo.AuthType.Email));
                }
            }

            var externalIntegration = RootElement.GetElement("external-integration");
            if (externalIntegration != null)
            {
                ExternalRegistrationSettings registrationSettings = null;
                var registration = externalIntegration.GetElement("registration");
                if (registration != null)
                {
                    var questions = ParseQuestions(registration, "questions");
                    // Only the first registration question is kept, which is the email question in
                    // the reply format; an empty list gives null.
                    registrationSettings = new ExternalRegistrationSettings(questions.Count > 0 ? questions[0] : null,
                        registration.GetCData("hint-error-text"), registration.GetCData("phone-info-message-text"));
                }
                // Either settings object stays null when its element is missing, and
                // ExternalIntegration is then built with that null.
                ExternalSmsValidationSettings smsSettings = null;
                var smsValidation = externalIntegration.GetElement("sms-validation");
                if (smsValidation != null)
                {
                    smsSettings = new ExternalSmsValidationSettings(
                        Convert.ToInt32(smsValidation.GetAttributeValue("sms-code-min-length")),
                        Convert.ToInt32(smsValidation.GetAttributeValue("sms-code-max-length")),
                        Convert.ToInt32(smsValidation.GetAttributeValue("retry-sms-request-max-count")),
                        smsValidation.GetCData("max-retries-reached-text"));
                }
                info.ExternalIntegration = new BackendLibrary.Backend.ModelFolder.ExternalIntegration(externalIntegration.GetAttributeValue("server-url"), registrationSettings, smsSettings);
            }

            // Contains keeps the flag null when the tag is absent; "true" or "True" both give
            // true, since Convert.ToBoolean ignores case.
            if (RootElement.Contains("multi-city"))
            {
                MultiCity = Convert.ToBoolean(RootElement.GetAttributeValueTag("multi-city"));
            }
            if (RootElement.Contains("multi-language"))
            {
                MultiLanguage = Convert.ToBoolean(RootElement.GetAttributeValueTag("multi-language"));
            }
            PartnerInfo = info;
        }
    }
}
