/*
 * Reads the server's save-bank-card reply and exposes the bank-card-id attribute of its root
 * element as an integer.
 */
using System;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.Network.Responses;

namespace TorriDor
{
    public class SaveBankCardResponse:Response
    {
        public int BankCardId { get; set; }

        public SaveBankCardResponse(string response):base(response)
        {

        }

        public override void Parse()
        {
            // Convert.ToInt32 throws on text that is not a whole number.
            BankCardId = Convert.ToInt32(RootElement.GetAttributeValue("bank-card-id"));
        }
    }
}
