/*
 * Parses a payment status reply into a status, order id, message and optional payment info. Status
 * mapping works like the forget-card reply: four upper-case strings are recognised, and anything
 * else leaves Status unassigned, which on a new object means InProgress. Numeric fields stay 0 and
 * Signature stays null when their sources are missing.
 */
namespace BackendLibrary.Backend.PaymentProcessing.GetPaymentStatus
{
    using System;
    using Network.Responses;
    using Network.ResponseParser;

    public class GetPaymentStatusResponse : Response
    {
        public enum GetPaymentResponseStatus
        {
            InProgress,
            Succeeded,
            NotAllowed,
            Error

        }

        public GetPaymentStatusResponse(string responseString)
            : base(responseString)
        {
        }


        public GetPaymentResponseStatus Status { get; set; }
        public int OrderId { get; set; }
        public string Message { get; set; }
        public int CurrencyId { get; set; }
        public int SectorId { get; set; }
        public string Signature { get; set; }
    

        public override void Parse()
        {
            switch (RootElement.GetAttributeValue("status"))
            {
                case "SUCCEEDED":
                    Status = GetPaymentResponseStatus.Succeeded;
                    break;
                case "IN_PROGRESS":
                    Status = GetPaymentResponseStatus.InProgress;
                    break;
                case "NOT_ALLOWED":
                    Status = GetPaymentResponseStatus.NotAllowed;
                    break;
                case "ERROR":
                    Status = GetPaymentResponseStatus.Error;
                    break;
            }
            // OrderId defaults to 0 when Contains reports no order-id.
            OrderId = RootElement.Contains("order-id") ? Convert.ToInt32(RootElement.GetAttributeValue("order-id")) : 0;
            Message = RootElement.Contains("message") ? RootElement.GetCData("message") : "";
            // Once payment-info is present, currency-id, sector-id and signature are each read
            // without a presence check, and both ids must parse as Int32 or Convert throws.
            if (RootElement.Contains("payment-info")) {
                var paymentInfoElement = RootElement.Element("payment-info");
                CurrencyId = Convert.ToInt32(paymentInfoElement.Element("currency-id").Value);
                SectorId = Convert.ToInt32(paymentInfoElement.Element("sector-id").Value);
                Signature = paymentInfoElement.Element("signature").Value;
            }
        }

    }
}
