// Stand-in data: the partner's catalogue the replacement servers start from (read from catalogue.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Server.Seed
{
    public class Catalogue
    {
        public const string FileName = "catalogue.json";

        public int PartnerId { get; set; }
        public bool MultiCity { get; set; }
        public bool MultiLanguage { get; set; }
        public string DefaultLanguage { get; set; }
        public List<SeedLanguage> Languages { get; set; }
        public Dictionary<string, string> TextToAskLanguage { get; set; }
        public long TextsVersion { get; set; }

        /// <summary>
        /// Texts by language code, then by key; a key missing in a language is taken from the default language.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> Texts { get; set; }

        /// <summary>
        /// The server's own texts in replies, by language code, then by key (same fallback).
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> ReplyTexts { get; set; }

        public Dictionary<string, string> TextToAskCity { get; set; }
        public List<SeedDistrict> Districts { get; set; }
        public SeedPartner Partner { get; set; }
        public List<SeedOutlet> Outlets { get; set; }
        public List<SeedQuestion> Questions { get; set; }
        public List<string> Features { get; set; }
        public string LogLevel { get; set; }
        public string TimeZone { get; set; }
        public int ValidationCodesPerCard { get; set; }
        public SeedPromoSettings Promo { get; set; }
        public SeedPhoneConfirmation PhoneConfirmation { get; set; }
        public List<SeedBalance> Balances { get; set; }
        public SeedSections Sections { get; set; }
        public SeedLoyaltyCard BonusCard { get; set; }
        public SeedLoyaltyCard DiscountCard { get; set; }
        public SeedLoyaltyCard PayWithPointsCard { get; set; }
        public List<SeedCard> Cards { get; set; }
        public List<SeedPromoCode> PromoCodes { get; set; }
        public SeedMenu Menu { get; set; }
        public SeedDigitalOrdering DigitalOrdering { get; set; }
        public SeedGiftCertificates GiftCertificates { get; set; }
        public SeedGeofences Geofences { get; set; }
        public List<SeedForm> Forms { get; set; }
        public List<SeedBillCategory> BillCategories { get; set; }
        public List<SeedBill> Bills { get; set; }
        public List<SeedAddress> Addresses { get; set; }
        public SeedPayments Payments { get; set; }
        public SeedExternalIntegration ExternalIntegration { get; set; }
        public List<SeedSitePage> SitePages { get; set; }

        /// <summary>
        /// The newest build of the app in the store; each sync offers it (the app ignores builds it is not older than).
        /// </summary>
        public SeedRelease Release { get; set; }

        public static string DefaultPath()
        {
            var candidates = new[]
            {
                Path.Combine(AppContext.BaseDirectory, FileName),
                Path.Combine(Path.GetDirectoryName(typeof(Catalogue).Assembly.Location) ?? ".", FileName)
            };
            return candidates.FirstOrDefault(File.Exists) ?? candidates[0];
        }

        public static Catalogue Load(string path = null)
        {
            path = path ?? DefaultPath();
            var settings = new JsonSerializerSettings
            {
                ContractResolver = new DefaultContractResolver { NamingStrategy = new CamelCaseNamingStrategy() },
                MissingMemberHandling = MissingMemberHandling.Error
            };
            var catalogue = JsonConvert.DeserializeObject<Catalogue>(File.ReadAllText(path), settings);
            catalogue.Check();
            return catalogue;
        }

        /// <summary>
        /// Fails at start on a catalogue the servers could not answer from.
        /// </summary>
        private void Check()
        {
            if (Languages == null || Languages.Count == 0 || Texts == null || !Texts.ContainsKey(DefaultLanguage))
            {
                throw new InvalidDataException("The catalogue needs languages and texts of its default language");
            }
            var ids = new HashSet<int>();
            foreach (var card in AllCards())
            {
                if (!ids.Add(card.Id))
                {
                    throw new InvalidDataException("Card id " + card.Id + " is used twice");
                }
                if (Sections.Find(card.Section) == null)
                {
                    throw new InvalidDataException("Card " + card.Id + " names an unknown section " + card.Section);
                }
            }
        }

        public IEnumerable<SeedCard> AllCards()
        {
            return Cards ?? new List<SeedCard>();
        }

        public SeedCard Card(int id)
        {
            return AllCards().FirstOrDefault(card => card.Id == id);
        }

        public SeedLanguage Language(int id)
        {
            return Languages.FirstOrDefault(language => language.Id == id) ?? Languages.First(language => language.Code == DefaultLanguage);
        }

        public string Text(Dictionary<string, Dictionary<string, string>> table, string languageCode, string key)
        {
            Dictionary<string, string> texts;
            string text;
            if (table != null && languageCode != null && table.TryGetValue(languageCode, out texts) && texts.TryGetValue(key, out text))
            {
                return text;
            }
            if (table != null && table.TryGetValue(DefaultLanguage, out texts) && texts.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }

        public static string Localized(Dictionary<string, string> texts, string languageCode, string defaultLanguage)
        {
            if (texts == null)
            {
                return "";
            }
            string text;
            if (languageCode != null && texts.TryGetValue(languageCode, out text))
            {
                return text;
            }
            return texts.TryGetValue(defaultLanguage, out text) ? text : texts.Values.FirstOrDefault() ?? "";
        }
    }

    public class SeedLanguage
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }

    public class SeedPoint
    {
        public double Lat { get; set; }
        public double Lon { get; set; }
    }

    public class SeedDistrict
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public float Priority { get; set; }
        public List<List<SeedPoint>> Polygons { get; set; }
    }

    public class SeedPhone
    {
        public string Show { get; set; }
        public string Call { get; set; }
    }

    public class SeedContact
    {
        public string Type { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
        public string GroupId { get; set; }
    }

    public class SeedHint
    {
        public string Type { get; set; }
        public string Text1 { get; set; }
        public string Text2 { get; set; }
    }

    public class SeedPartner
    {
        public long Version { get; set; }
        public string ApplicationName { get; set; }
        public string TextAboutApp { get; set; }
        public string TextAboutPartner { get; set; }
        public string TextEnterPersonalInfo { get; set; }
        public string TextEnterPersonalInfoFirstLaunch { get; set; }
        public string TextEnterPersonalInfoSecondLaunch { get; set; }
        public string TextEnterPersonalInfoAfterValidation { get; set; }
        public string TextLeaveFeedbackAfterBonusCardValidation { get; set; }
        public string EulaText { get; set; }
        public string DigitalCodeValidationHintText { get; set; }
        public string TextToShowWithDigitalCode { get; set; }
        public string QrCodePrefix { get; set; }
        public string ApplicationsMarketLink { get; set; }
        public string PhonePrefix { get; set; }
        public string CurrencyFormat { get; set; }
        public int Multiplier { get; set; }
        public string ImageUrl { get; set; }
        public SeedPhone PartnerPhone { get; set; }
        public SeedPhone TechSupportPhone { get; set; }
        public SeedContact PartnerSite { get; set; }
        public List<SeedContact> Contacts { get; set; }
        public List<SeedHint> Hints { get; set; }
        public Dictionary<string, int> Weights { get; set; }
        public bool AuthorizationEnabled { get; set; }
        public List<string> AuthTypes { get; set; }
    }

    public class SeedOutlet
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public string OpeningHours { get; set; }
        public List<string> MetroStations { get; set; }
        public List<SeedPhone> Phones { get; set; }
    }

    public class SeedAnswer
    {
        public int Id { get; set; }
        public int Priority { get; set; }
        public string Text { get; set; }
    }

    public class SeedQuestion
    {
        public int Id { get; set; }
        public string Type { get; set; }
        public int Priority { get; set; }
        public bool Required { get; set; }
        public string Meta { get; set; }
        public string WhenShow { get; set; }
        public string Text { get; set; }
        public string Placeholder { get; set; }
        public List<SeedAnswer> Answers { get; set; }
    }

    public class SeedPromoSettings
    {
        public bool AskAtFirstLaunch { get; set; }
        public int InviteCodeDays { get; set; }
        public int InvitedClientPoints { get; set; }
        public int InviterPoints { get; set; }
    }

    public class SeedPhoneConfirmation
    {
        public bool Required { get; set; }
        public string Text { get; set; }
        public int CodeLength { get; set; }
        public int MaxRequests { get; set; }
    }

    public class SeedBalance
    {
        public int Id { get; set; }
        public string Type { get; set; }
    }

    public class SeedSection
    {
        public int Id { get; set; }
        public long Version { get; set; }
        public int Priority { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int Parent { get; set; }
        public bool Image { get; set; }
        public string BackgroundColor { get; set; }
        public string TextColor { get; set; }
        public bool Wide { get; set; }
        public int MainScreenCardsMaxCount { get; set; }
    }

    public class SeedSections
    {
        public int OffersSectionId { get; set; }
        public int PresentsSectionId { get; set; }
        public List<SeedSection> Items { get; set; }

        public SeedSection Find(int id)
        {
            return Items.FirstOrDefault(section => section.Id == id);
        }
    }

    public class SeedLoyaltyCard
    {
        public int Id { get; set; }
        public long Version { get; set; }
        public int Section { get; set; }
        public int Priority { get; set; }
        public string Title { get; set; }
        public bool Image { get; set; }
        public string ValidationText { get; set; }
        public int Min { get; set; }
        public int Max { get; set; }
        public int Multiplier { get; set; }
        public int PointsPercent { get; set; }
        public int Percent { get; set; }
        public string ShortTitle { get; set; }
        public string Description { get; set; }
        public string SumEnterText { get; set; }
        public string QrText { get; set; }
        public decimal Rate { get; set; }
    }

    public class SeedButton
    {
        public int Priority { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
        public string Phone { get; set; }
        public string Id { get; set; }
        public bool FullBrowser { get; set; }
    }

    public class SeedBonus
    {
        public int Priority { get; set; }
        public string Text { get; set; }
        public int Points { get; set; }
    }

    public class SeedWallText
    {
        public string Text { get; set; }
        public string LinkTail { get; set; }
        public bool Long { get; set; }
    }

    public class SeedPurpose
    {
        public int Id { get; set; }
        public string Text { get; set; }
    }

    public class SeedCard
    {
        public int Id { get; set; }
        public long Version { get; set; }
        public string Type { get; set; }
        public int Section { get; set; }
        public int Priority { get; set; }
        public string Title { get; set; }
        public string ShortDescription { get; set; }
        public string Details { get; set; }
        public bool Image { get; set; }
        public List<int> Districts { get; set; }
        public int ExpiresInDays { get; set; }
        public List<int> PeriodDays { get; set; }

        // When the card is shown: from the start, after a number of visits, after a promo code, on the birthday.
        public bool Hidden { get; set; }
        public int ShownAfterVisits { get; set; }
        public bool Welcome { get; set; }
        public bool Birthday { get; set; }

        // present
        public int Price { get; set; }
        public bool? PriceVisible { get; set; }
        public string CustomPriceText { get; set; }
        public bool OneTime { get; set; }
        public bool? MoveToHiddenAfterUse { get; set; }
        public bool ShowTimer { get; set; }
        public bool DigitalCode { get; set; }
        public List<int> LinkedItems { get; set; }
        public int BalanceId { get; set; }
        public string UnableReason { get; set; }

        /// <summary>
        /// Days from the server's start when the present may first be taken (its use window; the app then wants a sync under an hour old).
        /// </summary>
        public int? EnableFromDays { get; set; }

        // offer, open-url, make-call
        public SeedButton Button { get; set; }
        public SeedButton Call { get; set; }
        public List<SeedButton> Buttons { get; set; }
        public bool FullBrowser { get; set; }
        public string TokenType { get; set; }
        public string TriggerUrl { get; set; }
        public string TriggerHtml { get; set; }
        public int RewardPoints { get; set; }

        // invite-friend
        public string Header { get; set; }
        public string WallText { get; set; }
        public string LpLink { get; set; }
        public string QrCodeLink { get; set; }
        public string SmsText { get; set; }
        public List<SeedBonus> Bonuses { get; set; }
        public List<string> Networks { get; set; }
        public List<SeedWallText> WallTexts { get; set; }

        // social cards
        public string SuccessMessage { get; set; }
        public string Link { get; set; }
        public string GroupId { get; set; }

        // pos-on-map
        public List<int> Outlets { get; set; }

        // enter-promo-code
        public string TextToAsk { get; set; }

        // menu
        public bool DigitalOrdering { get; set; }

        // pay-by-sms
        public string ButtonText { get; set; }
        public string SmsDetails { get; set; }
        public int DefaultSum { get; set; }
        public string SmsPhone { get; set; }
        public string SmsPaymentText { get; set; }

        // show-qr-code
        public string QrCode { get; set; }
        public string Text { get; set; }

        // form
        public string SubmitButton { get; set; }
        public string ProcessingText { get; set; }
        public List<SeedQuestion> Questions { get; set; }

        // make-payment
        public decimal PriceSuggest { get; set; }
        public string PurposeText { get; set; }
        public List<SeedPurpose> Purposes { get; set; }
        public decimal Commission { get; set; }
    }

    public class SeedPromoCode
    {
        public int Code { get; set; }
        public int Points { get; set; }
        public int UnlocksCard { get; set; }
        public int ExpiresInDays { get; set; }
        public string Text { get; set; }
    }

    public class SeedMenuItem
    {
        public int Id { get; set; }
        public long Version { get; set; }
        public int Priority { get; set; }
        public string Type { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int Price { get; set; }
        public bool Image { get; set; }
        public string Tag { get; set; }
        public string TagColor { get; set; }
        public List<string> Badges { get; set; }
    }

    public class SeedMenuCategory
    {
        public int Id { get; set; }
        public long Version { get; set; }
        public int Priority { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Image { get; set; }
        public List<SeedMenuItem> Items { get; set; }
    }

    public class SeedDeliveryDay
    {
        public string Day { get; set; }
        public string From { get; set; }
        public string To { get; set; }
    }

    public class SeedMenu
    {
        public long Version { get; set; }
        public string Header { get; set; }
        public string DeliveryFormText { get; set; }
        public string PickupFormText { get; set; }
        public string DeliveryEula { get; set; }
        public string WorkingHoursText { get; set; }
        public List<SeedQuestion> DeliveryQuestions { get; set; }
        public List<SeedQuestion> PickupQuestions { get; set; }
        public List<string> PaymentOptions { get; set; }
        public List<int> ZipCodes { get; set; }
        public int MinimalOrderAmount { get; set; }
        public int DeliveryCost { get; set; }
        public int FreeDeliveryFrom { get; set; }
        public bool OrderingOutsideWorkingHours { get; set; }
        public List<SeedDeliveryDay> DeliveryDays { get; set; }
        public List<SeedMenuCategory> Categories { get; set; }
    }

    public class SeedHours
    {
        public List<string> Days { get; set; }
        public string From { get; set; }
        public int Duration { get; set; }
        public int ExecutionTime { get; set; }
    }

    public class SeedZoneSettings
    {
        public decimal? Tax { get; set; }
        public decimal? MinimalOrderSum { get; set; }
        public int? DefaultTip { get; set; }
        public List<int> Tips { get; set; }
        public List<string> PaymentTypes { get; set; }
        public int? FeePercent { get; set; }
        public decimal? FeeFix { get; set; }
        public decimal? MinimalOrderSumForZeroFee { get; set; }
        public int? TimeInterval { get; set; }
        public bool? EnableOrderWhileNotWorking { get; set; }
        public int? DefaultExecutionTime { get; set; }
        public List<SeedHours> PeakHours { get; set; }
        public List<SeedHours> WorkingHours { get; set; }

        /// <summary>
        /// Districts or outlets the settings are for (custom settings only).
        /// </summary>
        public List<int> Zones { get; set; }
    }

    public class SeedDoDistrict
    {
        public int Id { get; set; }
        public List<int> ZipCodes { get; set; }
        public List<SeedPoint> Points { get; set; }
    }

    public class SeedProcess
    {
        public int Id { get; set; }
        public string Type { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int Priority { get; set; }
        public int FormId { get; set; }
        public SeedZoneSettings Defaults { get; set; }
        public List<int> Outlets { get; set; }
        public List<SeedDoDistrict> Districts { get; set; }
        public List<SeedZoneSettings> Custom { get; set; }
        public string StatusPhone { get; set; }
        public string StatusPhoneShown { get; set; }
    }

    public class SeedDoCategory
    {
        public int Id { get; set; }
        public long Version { get; set; }
        public int Priority { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int Parent { get; set; }
        public bool Image { get; set; }
    }

    public class SeedDoGroupSetting
    {
        public int Id { get; set; }
        public int Priority { get; set; }
        public decimal FreePrice { get; set; }
        public int FreeQuantity { get; set; }
        public bool? Collapsible { get; set; }
    }

    public class SeedDoItem
    {
        public int Id { get; set; }
        public long Version { get; set; }
        public int Priority { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int Category { get; set; }
        public decimal Price { get; set; }
        public decimal Tax { get; set; }
        public bool GiftOnly { get; set; }
        public bool Image { get; set; }
        public List<SeedDoGroupSetting> Groups { get; set; }
    }

    public class SeedDoGroup
    {
        public int Id { get; set; }
        public long Version { get; set; }
        public string Title { get; set; }
        public int Min { get; set; }
        public int? Max { get; set; }
        public List<int> Modifiers { get; set; }
        public List<int> Defaults { get; set; }
    }

    public class SeedDoModifier
    {
        public int Id { get; set; }
        public long Version { get; set; }
        public string Title { get; set; }
        public decimal Price { get; set; }
    }

    public class SeedDigitalOrdering
    {
        public long ProcessesVersion { get; set; }
        public string Title { get; set; }
        public string MenuTitle { get; set; }
        public int GiftsCategoryId { get; set; }
        public List<SeedProcess> Processes { get; set; }
        public List<SeedDoCategory> Categories { get; set; }
        public List<SeedDoItem> Items { get; set; }
        public List<SeedDoGroup> Groups { get; set; }
        public List<SeedDoModifier> Modifiers { get; set; }
    }

    public class SeedCertificateImage
    {
        public int Id { get; set; }
        public long Version { get; set; }
        public int Priority { get; set; }
    }

    public class SeedCertificateItem
    {
        public int Id { get; set; }
        public int Priority { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal Price { get; set; }
    }

    public class SeedGiftCertificates
    {
        public long Version { get; set; }
        public List<SeedCertificateImage> Images { get; set; }
        public List<SeedCertificateItem> Items { get; set; }
    }

    public class SeedZone
    {
        public string Id { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public float Radius { get; set; }
        public string Message { get; set; }
    }

    public class SeedGeofences
    {
        public long Version { get; set; }
        public int PauseMinutes { get; set; }
        public List<SeedZone> Zones { get; set; }
    }

    public class SeedFormField
    {
        public int Id { get; set; }
        public int Priority { get; set; }
        public bool Required { get; set; }
        public string Type { get; set; }
        public string ControlType { get; set; }
        public string Label { get; set; }
        public int LinkedQuestionId { get; set; }
        public List<SeedAnswer> Answers { get; set; }
    }

    public class SeedForm
    {
        public int Id { get; set; }
        public long Version { get; set; }
        public string Header { get; set; }
        public string ProcessingText { get; set; }
        public string SubmitButton { get; set; }
        public string ResultText { get; set; }
        public List<SeedFormField> Fields { get; set; }
    }

    public class SeedBillCategory
    {
        public int Id { get; set; }
        public int Priority { get; set; }
        public string Name { get; set; }
    }

    public class SeedBillPart
    {
        public int Priority { get; set; }
        public string Title { get; set; }
        public decimal Value { get; set; }
    }

    public class SeedBill
    {
        public int Card { get; set; }
        public int Category { get; set; }
        public int Priority { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string TechName { get; set; }
        public decimal Total { get; set; }
        public bool Editable { get; set; }
        public string BalanceHint { get; set; }
        public List<SeedBillPart> Parts { get; set; }
        public string TariffHeader { get; set; }
        public string TariffName { get; set; }
        public string ChargePeriodName { get; set; }
        public decimal ChargePeriodValue { get; set; }
        public decimal Commission { get; set; }
    }

    public class SeedAddress
    {
        public string Address { get; set; }
        public string Zip { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
    }

    public class SeedPayments
    {
        public string Gate { get; set; }
        public decimal MinAmount { get; set; }
        public string Currency { get; set; }
        public int CurrencyId { get; set; }
        public int SectorId { get; set; }
        public string StripeSecretKey { get; set; }
        public string PayeezyUrl { get; set; }
        public string PayeezyApiKey { get; set; }
        public string PayeezyApiSecret { get; set; }
        public string PayeezyMerchantToken { get; set; }
        public string PayeezyJsSecurityKey { get; set; }
        public string PayeezyTaToken { get; set; }
        public string UsaEpayUrl { get; set; }
        public string UsaEpaySourceKey { get; set; }
        public string UsaEpayPin { get; set; }
        public string YandexShopId { get; set; }
        public string YandexScid { get; set; }
        public string YandexPaymentType { get; set; }
        public bool Capture { get; set; }
    }

    public class SeedExternalIntegration
    {
        public bool Enabled { get; set; }
        public string HintErrorText { get; set; }
        public string PhoneInfoMessageText { get; set; }
        public SeedQuestion EmailQuestion { get; set; }
        public int SmsCodeMinLength { get; set; }
        public int SmsCodeMaxLength { get; set; }
        public int RetrySmsRequestMaxCount { get; set; }
        public string MaxRetriesReachedText { get; set; }
        public List<SeedKnownPerson> KnownClients { get; set; }
    }

    public class SeedKnownPerson
    {
        public string Phone { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
    }

    public class SeedSitePage
    {
        public string Url { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
    }

    public class SeedRelease
    {
        public string Version { get; set; }
        public int Build { get; set; }
        public string Url { get; set; }
    }
}
