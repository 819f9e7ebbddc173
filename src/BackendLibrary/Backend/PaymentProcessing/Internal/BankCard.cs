/*
 * Plain data holder for a payment card; the constructor sets every property and nothing here
 * checks them.
 */
namespace BackendLibrary.Backend.PaymentProcessing.Internal
{
    public class BankCard
    {
        public int BankCardId { get; set; }
        public string CardMask { get; set; }
        public string Token { get; set; }
        public bool Need3DS { get; set; }

        /// <summary>
        /// true - if we got it from BD | false - our only
        /// </summary>
        public bool KnownCard { get; set; }

        /// <summary>
        /// PaymentIntentTask builds one with an empty token and Need3DS false after it saves a
        /// newly entered card.
        /// </summary>
        public BankCard(int bankCardId, string cardMask, string token, bool need3Ds, bool knownCard)
        {
            KnownCard = knownCard;
            BankCardId = bankCardId;
            CardMask = cardMask;
            Token = token;
            Need3DS = need3Ds;
        }
    }
}
