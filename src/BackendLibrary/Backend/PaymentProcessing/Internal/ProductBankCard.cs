/*
 * Classifies a card number by its leading digits into a card type with an allowed length range,
 * and maps that type to a digit-grouping mask. GetProductBankCardToValidate tests prefix rules in
 * a fixed order and returns the first match, so the order of the if blocks settles overlapping
 * prefixes; GetFormat only switches on the resulting type. Numbers shorter than four characters
 * get the Other result or an empty format.
 */
using System;

namespace BackendLibrary.Backend.PaymentProcessing.Internal
{
    public class ProductBankCard
    {
        public enum Types
        {
            AmericanExpress,
            DinersClub,
            DiscoverCard,
            InterPayment,
            Maestro,
            Dankort,
            MasterCard,
            Visa,
            Verve,
            Other
        }

        /// <summary>
        /// MinLength and MaxLength are inclusive digit counts; IsInterval is true only for the
        /// Other, InterPayment, Maestro and Visa results.
        /// </summary>
        public readonly Types CType;
        public readonly int MinLength;
        public readonly int MaxLength;
        public readonly bool IsInterval;

        public ProductBankCard(Types type, int minLength, int maxLength, bool isInterval = false)
        {
            CType = type;
            MinLength = minLength;
            MaxLength = maxLength;
            IsInterval = isInterval;
        }

        /// <summary>
        /// Source: https://www.bincodes.com/bin-list-csv-files/
        /// </summary>
        public static string GetFormat(string cardNumber)
        {
            // cardNumber must not be null, since both methods read Length first.
            if (cardNumber.Length < 4)
                return "";

            // Each mask has as many stars as the matching MaxLength, e.g. 4+6+5 = 15 for the
            // 15-digit type and 4+4+4+4+3 = 19 for the 19-digit types.
            var type = GetProductBankCardToValidate(cardNumber).CType;
            switch (type)
            {
                case Types.AmericanExpress:
                    return "**** ****** *****";
                case Types.DinersClub:
                    return "**** ****** ****";
                case Types.DiscoverCard:
                    return "**** **** **** **** ***";
                case Types.InterPayment:
                    return "**** **** **** **** ***";
                case Types.Maestro:
                    return "**** **** **** **** ***";
                case Types.Dankort:
                    return "**** **** **** ****";
                case Types.MasterCard:
                    return "**** **** **** ****";
                case Types.Visa:
                    return "**** **** **** **** ***";
                case Types.Verve:
                    return "**** **** **** **** ***";
                default:
                    return "**** **** **** **** ***";  
            }
        }

        public static ProductBankCard GetProductBankCardToValidate(string cardNumber)
        {
            if (cardNumber.Length < 4)
            {
                // Too short to test four-digit prefixes, so the widest range, 12 to 19, is
                // allowed.
                return new ProductBankCard(Types.Other, 12, 19, true);
            }

            // carrierCode 34, 37
            if (cardNumber.StartsWith("34") || cardNumber.StartsWith("37"))
            {
                return new ProductBankCard(Types.AmericanExpress, 15, 15);
            }

            // carrierCode 30, 36, 38, 39
            if (cardNumber.StartsWith("30") || cardNumber.StartsWith("36") || cardNumber.StartsWith("38") || cardNumber.StartsWith("39"))
            {
                return new ProductBankCard(Types.DinersClub, 14, 14);
            }

            // carrierCode 6011, 622, 644-649, 65
            if (cardNumber.StartsWith("6011")
                || cardNumber.StartsWith("622")
                || cardNumber.StartsWith("644")
                || cardNumber.StartsWith("65")
                || cardNumber.StartsWith("648")
                || cardNumber.StartsWith("649")
                || cardNumber.StartsWith("645")
                || cardNumber.StartsWith("646")
                || cardNumber.StartsWith("647")
                )
            {
                return new ProductBankCard(Types.DiscoverCard, 16, 19);
            }

            // carrierCode 636-639
            if (cardNumber.StartsWith("636")
                || cardNumber.StartsWith("637")
                || cardNumber.StartsWith("638")
                || cardNumber.StartsWith("639"))
            {
                return new ProductBankCard(Types.InterPayment, 16, 19, true);
            }

            // carrierCode 50 (but not 5019, 506), (56-69)
            if ((cardNumber.StartsWith("50") && (!cardNumber.StartsWith("506") && !cardNumber.StartsWith("5019"))) ||
                (Convert.ToInt32(cardNumber.Substring(0, 2)) >= 56 && Convert.ToInt32(cardNumber.Substring(0, 2)) <= 69))
            {
                // Reached for a 50 prefix other than 506 and 5019, or for first two digits from 56
                // to 69 that no earlier rule took, e.g. 6304; Convert.ToInt32 throws
                // FormatException when the first two characters are not digits.
                return new ProductBankCard(Types.Maestro, 12, 19, true);
            }

            // carrierCode 5019
            if (cardNumber.StartsWith("5019"))
            {
                // 5019 is excluded from the previous rule, so it lands here with an exact 16-digit
                // length.
                return new ProductBankCard(Types.Dankort, 16, 16);
            }

            // Matches first four digits from 2221 to 2720 or first two from 51 to 55, e.g. 2500 or
            // 5412; if this check is reached and any of the first four characters is not a digit,
            // it throws FormatException.
            if ((Convert.ToInt32(cardNumber.Substring(0, 4)) >= 2221 && Convert.ToInt32(cardNumber.Substring(0, 4)) <= 2720) ||
                (Convert.ToInt32(cardNumber.Substring(0, 2)) >= 51 && Convert.ToInt32(cardNumber.Substring(0, 2)) <= 55))
            {
                return new ProductBankCard(Types.MasterCard, 16, 16);
            }

            // Every number starting with 4 ends here, because no earlier rule matches a leading 4.
            if (System.Text.RegularExpressions.Regex.IsMatch(cardNumber, "^4"))
            {
                return new ProductBankCard(Types.Visa, 13, 19, true);
            }

            if (cardNumber.StartsWith("506") || cardNumber.StartsWith("6500"))
            {
                // 5061 reaches here: the Maestro rule excludes 506, and 5061 fits no MasterCard
                // range.
                return new ProductBankCard(Types.Verve, 16, 19);
            }

            // Everything else, e.g. 1234 or 7000, allows 12 to 19 digits.
            return new ProductBankCard(Types.Other, 12, 19, true);
        }
    }
}
