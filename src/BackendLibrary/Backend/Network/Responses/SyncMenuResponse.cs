/*
 * Builds the whole delivery Menu from a sync-menu reply. It reads form texts, the delivery and
 * pickup question lists through the shared question parser, payment options, zip codes, amounts
 * and delivery days, then categories with their item cards. Parse fills a local Menu and publishes
 * it only at the end. An error inside a category or its items is logged and drops that category,
 * while a bad top-level value such as a zip code or delivery day throws out of Parse and the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// The delivery menu:
    /// &lt;response type="sync-menu" version="{long}"&gt;&lt;header&gt;..&lt;/header&gt;&lt;delivery-form-text&gt;..&lt;/delivery-form-text&gt;
    /// &lt;pickup-form-text&gt;..&lt;/pickup-form-text&gt;&lt;delivery-eula&gt;..&lt;/delivery-eula&gt;&lt;delivery-working-hours-text&gt;..&lt;/delivery-working-hours-text&gt;
    /// &lt;delivery-questions&gt;&lt;question/&gt;*&lt;/delivery-questions&gt;&lt;pickup-questions&gt;&lt;question/&gt;*&lt;/pickup-questions&gt;
    /// &lt;payment-options&gt;&lt;payment-option value="bank-card-app|cache-courier|bank-card-courier"/&gt;*&lt;/payment-options&gt;
    /// &lt;zip-codes&gt;&lt;zip-code value="12345"/&gt;*&lt;/zip-codes&gt;&lt;minimal-order-amount value="500"/&gt;&lt;delivery-cost value="100"/&gt;
    /// &lt;free-delivery-from value="2000"/&gt;&lt;ordering-outside-working-hours value="false"/&gt;
    /// &lt;delivery-days&gt;&lt;delivery-day day="monday" from="10:00" to="22:00"/&gt;*&lt;/delivery-days&gt;
    /// &lt;categories&gt;&lt;category id="1" priority="1" version="1" image-url-part=".."&gt;&lt;name&gt;..&lt;/name&gt;&lt;description&gt;..&lt;/description&gt;
    /// &lt;items&gt;&lt;item id="11" version="1" priority="1" type="menu-item|present|offer" price="350" price-visible="true"
    /// image-url-part=".."&gt;&lt;name&gt;..&lt;/name&gt;&lt;description&gt;..&lt;/description&gt;&lt;tag color="ff0000"&gt;..&lt;/tag&gt;?
    /// &lt;badges&gt;&lt;badge value="hot1|hot2|hot3|vegan"/&gt;*&lt;/badges&gt;?&lt;/item&gt;*&lt;/items&gt;&lt;/category&gt;*&lt;/categories&gt;&lt;/response&gt;
    /// (amounts in minor units, the menu's prices as the sums are).
    /// </summary>
    public class SyncMenuResponse : Response
    {
        /// <summary>
        /// Once construction succeeds this always holds a Menu, because Parse runs from the
        /// constructor and assigns it as its last step.
        /// </summary>
        public Menu Menu { get; private set; }

        public SyncMenuResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            // The menu is built locally and assigned last, so Menu never points at a half-filled
            // menu.
            var menu = new Menu();
            menu.Version = Convert.ToInt64(RootElement.GetAttributeValue("version"));
            menu.Header = RootElement.GetCData("header");
            menu.DeliveryFormText = RootElement.GetCData("delivery-form-text");
            menu.PickUpFormText = RootElement.GetCData("pickup-form-text");
            menu.DeliveryEula = RootElement.GetCData("delivery-eula");
            menu.DeliveryWorkingHoursText = RootElement.GetCData("delivery-working-hours-text");
            // Each list comes back sorted by priority, with unreadable questions dropped.
            menu.DeliveryQuestions = ParseQuestions(RootElement, "delivery-questions");
            menu.PickUpFormQuestions = ParseQuestions(RootElement, "pickup-questions");
            // Each value goes through ParseEnum, so "bank-card-app" is compared with the member
            // names without dashes or case. Values that name no member become Default and the
            // Where removes them, so an unknown option vanishes instead of showing as Default.
            menu.PaymentOptions = RootElement.GetElementsList("payment-options", "payment-option")
                .Select(option => ParseEnum(option.GetAttributeValue("value"), Menu.PaymentOptionType.Default))
                .Where(option => option != Menu.PaymentOptionType.Default)
                .ToList();
            // Zip codes are plain ints: "01234" becomes 1234, and text with letters or a number
            // beyond int range throws and fails the reply.
            menu.ZipCodes = RootElement.GetElementsList("zip-codes", "zip-code")
                .Select(zip => Convert.ToInt32(zip.GetAttributeValue("value")))
                .ToList();
            // Amounts are whole ints read without a culture argument: "500" gives 500, null text
            // gives 0, and "500.50" throws.
            menu.MinimalDeliveryOrderAmount = Convert.ToInt32(RootElement.GetAttributeValueTag("minimal-order-amount"));
            menu.DeliveryCost = Convert.ToInt32(RootElement.GetAttributeValueTag("delivery-cost"));
            menu.FreeDeliveryFromAmount = Convert.ToInt32(RootElement.GetAttributeValueTag("free-delivery-from"));
            menu.OrderingOutsideWorkingHoursEnabled = Convert.ToBoolean(RootElement.GetAttributeValueTag("ordering-outside-working-hours"));
            // Delivery days have no try, so one bad day fails the whole reply.
            foreach (var day in RootElement.GetElementsList("delivery-days", "delivery-day"))
            {
                // Day names lose dashes and case, so "monday" gives DayOfWeek.Monday, and a
                // missing or unknown day defaults to Monday. "10:00" and "22:00" parse to 10-hour
                // and 22-hour TimeSpans; a null or malformed time throws.
                menu.DeliveryDays.Add(new DeliveryDay(ParseEnum(day.GetAttributeValue("day"), DayOfWeek.Monday),
                    TimeSpan.Parse(day.GetAttributeValue("from"), CultureInfo.InvariantCulture),
                    TimeSpan.Parse(day.GetAttributeValue("to"), CultureInfo.InvariantCulture)));
            }

            foreach (var categoryElement in RootElement.GetElementsList("categories", "category"))
            {
                // The try spans the category and all its items, so one bad item drops the whole
                // category, while later categories are still read.
                try
                {
                    // The id is converted once and passed to every item, so each card records its
                    // category.
                    var categoryId = Convert.ToInt32(categoryElement.GetAttributeValue("id"));
                    var category = new MenuCategory(categoryId, Convert.ToInt32(categoryElement.GetAttributeValue("priority")),
                        categoryElement.GetCData("name") ?? "", categoryElement.GetCData("description"),
                        Convert.ToInt64(categoryElement.GetAttributeValue("version")), categoryElement.GetAttributeValue("image-url-part") ?? "");
                    foreach (var item in categoryElement.GetElementsList("items", "item"))
                    {
                        category.MenuCards.Add(ParseItem(item, categoryId));
                    }
                    menu.Categories.Add(category);
                }
                catch (Exception e)
                {
                    LpLogger.LOG_W("Cannot parse menu category " + categoryElement.GetAttributeValue("id"), e);
                }
            }
            Menu = menu;
        }

        /// <summary>
        /// Builds one card: a MenuItem when the type is menu-item or cannot be read, otherwise a
        /// MenuCard that carries the parsed type. It then adds the optional tag with its colour and
        /// the badges. Exceptions are not caught here and reach the category loop.
        /// </summary>
        private static MenuCard ParseItem(System.Xml.Linq.XElement item, int categoryId)
        {
            var id = Convert.ToInt32(item.GetAttributeValue("id"));
            var version = Convert.ToInt64(item.GetAttributeValue("version"));
            var priority = Convert.ToInt32(item.GetAttributeValue("priority"));
            // Price is an int: "350" gives 350 and "350.00" throws.
            var price = Convert.ToInt32(item.GetAttributeValue("price"));
            // Null price-visible text means the price is shown; otherwise only true or false text
            // is accepted.
            var priceVisible = item.GetAttributeValue("price-visible") == null || Convert.ToBoolean(item.GetAttributeValue("price-visible"));
            var imageUrl = item.GetAttributeValue("image-url-part") ?? "";
            // A missing or unknown type falls back to MenuItem, so such items are built as
            // MenuItem cards.
            var type = ParseEnum(item.GetAttributeValue("type"), MenuCardType.MenuItem);
            MenuCard card = type == MenuCardType.MenuItem
                ? new MenuItem(id, version, item.GetCData("name") ?? "", item.GetCData("description"), categoryId, priority, price, priceVisible, imageUrl)
                : new MenuCard(id, version, item.GetCData("name") ?? "", item.GetCData("description"), categoryId, priority, type, price, priceVisible, imageUrl);
            var tag = item.GetElement("tag");
            if (tag != null)
            {
                card.Tag = tag.Value;
                var color = StringToByteArray(tag.GetAttributeValue("color"));
                // Only a colour of at least three bytes is used, and only its first three.
                // "ff0000" gives {255, 0, 0}, "ff000080" also gives {255, 0, 0}, and "ff00" or
                // empty text leaves TagColor untouched.
                if (color != null && color.Length >= 3)
                {
                    card.TagColor = new int[] { color[0], color[1], color[2] };
                }
            }
            foreach (var badge in item.GetElementsList("badges", "badge"))
            {
                // A missing or unknown badge value becomes Hot1 rather than being skipped; badges
                // keep document order.
                card.BageTypes.Add(ParseEnum(badge.GetAttributeValue("value"), BadgeType.Hot1));
            }
            return card;
        }
    }
}
