using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// A purchase sum in minor units: the entered currency sum times the multiplier (100 = two
    /// decimals). "12.5" with multiplier 100 is 1250.
    /// </summary>
    [Serializable]
    [DataContract]
    public class PurchaseAmount
    {
        [DataMember]
        public int Amount { get; set; }

        public PurchaseAmount()
        {
        }

        public PurchaseAmount(int amount)
        {
            Amount = amount;
        }

        /// <summary>
        /// Parses the user's text with '.' or ',' as decimal separator; anything that is not a
        /// non-negative sum throws ArgumentException.
        /// </summary>
        public PurchaseAmount(string enteredSum, int multiplier)
        {
            if (string.IsNullOrWhiteSpace(enteredSum))
            {
                throw new ArgumentException("Purchase sum is empty");
            }
            decimal sum;
            if (!decimal.TryParse(enteredSum.Trim().Replace(',', '.'), NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite,
                    CultureInfo.InvariantCulture, out sum))
            {
                throw new ArgumentException("Purchase sum is not a number: " + enteredSum);
            }
            try
            {
                Amount = decimal.ToInt32(decimal.Round(sum * (multiplier > 0 ? multiplier : 1), MidpointRounding.AwayFromZero));
            }
            catch (OverflowException e)
            {
                throw new ArgumentException("Purchase sum is too big: " + enteredSum, e);
            }
        }

        /// <summary>
        /// Minor units back to currency text with the invariant culture: (1250, 100) gives "12.50",
        /// (12, 1) gives "12".
        /// </summary>
        public static string IncreaseCurrencyRanc(int amount, int multiplier)
        {
            if (multiplier <= 1)
            {
                return amount.ToString(CultureInfo.InvariantCulture);
            }
            var digits = (int) Math.Ceiling(Math.Log10(multiplier));
            return ((decimal) amount / multiplier).ToString("F" + digits, CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            return Amount.ToString(CultureInfo.InvariantCulture);
        }
    }
}
