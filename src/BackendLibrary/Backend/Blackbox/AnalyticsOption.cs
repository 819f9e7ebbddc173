/*
 * Pairs an analytics key with any value and renders the pair as key=value text, formatting the
 * value the same way on every locale.
 */
using System;
using System.Globalization;

namespace BackendLibrary.Backend.Blackbox
{
    /// <summary>
    /// A named value attached to an analytics event.
    /// </summary>
    public class AnalyticsOption
    {
        public static readonly string CardId = "card_id";
        public static readonly string ButtonText = "button_text";

        /// <summary>
        /// Kinds of numeric values recorded with IAnalytics.SET_VALUE.
        /// </summary>
        public enum AnalyticsValues
        {
            PointsAmount,
            CardsCount
        }

        public string Key { get; private set; }
        public object Value { get; private set; }

        public AnalyticsOption(string key, object value)
        {
            Key = key;
            Value = value;
        }

        public string ValueString
        {
            // A null value becomes an empty string, and the invariant culture writes a number like
            // 1.5 with a dot on every device locale.
            get { return Value == null ? "" : Convert.ToString(Value, CultureInfo.InvariantCulture); }
        }

        public override string ToString()
        {
            // For example, key card_id with value 12 gives card_id=12.
            return Key + "=" + ValueString;
        }
    }
}
