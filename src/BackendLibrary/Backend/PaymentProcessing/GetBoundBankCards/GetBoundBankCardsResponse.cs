/*
 * Turns the bound-cards reply into a list of BankCard objects, one for each bank-card element
 * anywhere below the root, in document order.
 */
namespace BackendLibrary.Backend.PaymentProcessing.GetBoundBankCards
{
    using System;
    using System.Collections.Generic;
    using Internal;
    using Network.Responses;
    using Network.ResponseParser;

    public class GetBoundBankCardsResponse : Response
    {
        public const string NO_NEED_3DS = "NO_NEED_3DS";
        public const string NEED_3DS = "NEED_3DS";

        public List<BankCard> BankCards { get; set; }

        public GetBoundBankCardsResponse(string response) : base(response)
        {
        }

        public override void Parse()
        {
            // The list is created fresh on each parse, so a reply without bank-card elements gives
            // an empty list, not null.
            BankCards = new List<BankCard>();
            foreach (var item in RootElement.Descendants("bank-card"))
            {
                var itemId = Convert.ToInt32(item.GetAttributeValue("bank-card-id"));
                var maskedCardNumber = item.GetAttributeValue("card-mask");
                var paymentToken = item.GetAttributeValue("token");
                // Only a token-status of exactly NEED_3DS flags the card for 3-D Secure
                // confirmation; NO_NEED_3DS and any other value give false.
                var needTokenConfirmationVia3DS = item.GetAttributeValue("token-status") == NEED_3DS;
                BankCards.Add(new BankCard(itemId, maskedCardNumber, paymentToken, needTokenConfirmationVia3DS, true));
            }
        }
    }
}
