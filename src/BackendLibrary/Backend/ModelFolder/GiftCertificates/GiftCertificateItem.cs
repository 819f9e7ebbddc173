/*
 * A certificate that can be bought, with a price text built for display and a comparator that
 * orders items by Priority, highest first.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.ModelFolder.GiftCertificates
{
    /// <summary>
    /// A gift certificate that can be bought: its nominal price (currency units).
    /// </summary>
    [Serializable]
    [DataContract]
    public class GiftCertificateItem
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public decimal Price { get; set; }

        [DataMember]
        public int Priority { get; set; }

        public GiftCertificateItem()
        {
        }

        public GiftCertificateItem(int id, string name, string description, decimal price, int priority)
        {
            Id = id;
            Name = name;
            Description = description;
            Price = price;
            Priority = priority;
        }

        public string GetPriceToShow()
        {
            // Whole prices drop the decimals and other prices keep two, in the invariant culture:
            // 500 gives "500" and 499.5 gives "499.50".
            var price = Price.ToString(Price == decimal.Truncate(Price) ? "0" : "0.00", CultureInfo.InvariantCulture);
            var partnerInfo = Engine.Instance != null && Engine.Instance.Model != null ? Engine.Instance.Model.PartnerInfo : null;
            // With a CurrencyFormat such as "{0} USD" the result is "500 USD". The placeholder
            // receives text, so a numeric format specifier inside it has no effect. Without an
            // engine, model, partner info or format, the bare number is returned.
            return partnerInfo != null && !string.IsNullOrEmpty(partnerInfo.CurrencyFormat) ? string.Format(partnerInfo.CurrencyFormat, price) : price;
        }

        public static int PriorityComparator(GiftCertificateItem first, GiftCertificateItem second)
        {
            // Higher Priority sorts first: 5 against 3 gives -1, 3 against 5 gives 1, and equal
            // values give 0.
            if (first.Priority != second.Priority)
            {
                if (first.Priority <= second.Priority)
                {
                    return 1;
                }
                return -1;
            }
            return 0;
        }
    }
}
