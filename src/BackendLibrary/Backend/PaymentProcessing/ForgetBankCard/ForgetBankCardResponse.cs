/*
 * Parses the reply to a forget-card request into a status and an optional message. The root's
 * status attribute is matched against four upper-case strings. Any other value assigns nothing and
 * leaves Status at its prior value, which on a new object is InProgress, the enum's first member.
 */
namespace BackendLibrary.Backend.PaymentProcessing.ForgetBankCard
{
    using Network.Responses;
    using Network.ResponseParser;

    public class ForgetBankCardResponse : Response
    {
        public enum ForgetBankCardStatus
        {
            InProgress,
            Succeeded,
            NotAllowed,
            Error

        }

        public ForgetBankCardResponse(string response) : base(response)
        {
        }

        public ForgetBankCardStatus Status { get; set; }
        public string Message { get; set; }
       

        public override void Parse()
        {
            switch (RootElement.GetAttributeValue("status"))
            {
                case "SUCCEEDED":
                    Status = ForgetBankCardStatus.Succeeded;
                    break;
                case "IN_PROGRESS":
                    Status = ForgetBankCardStatus.InProgress;
                    break;
                case "NOT_ALLOWED":
                    Status = ForgetBankCardStatus.NotAllowed;
                    break;
                case "ERROR":
                    Status = ForgetBankCardStatus.Error;
                    break;
            }
            // A missing message child yields an empty string, not null.
            Message = RootElement.Contains("message") ? RootElement.GetCData("message") : "";
        }
    }
}
