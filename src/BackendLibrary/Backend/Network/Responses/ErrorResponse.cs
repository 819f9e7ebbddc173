/*
 * Turns an error reply into an ErrorType value and a message text; Parse reads the nested error
 * element and maps its type word through a fixed switch.
 */
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// Error document of the loyalty server:
    /// &lt;response type="error" protocol-version="9"&gt;&lt;error type="bad-request|force-update|internal-error|not-registered|bad-server|wipe"&gt;
    /// &lt;message&gt;&lt;![CDATA[text]]&gt;&lt;/message&gt;&lt;/error&gt;&lt;/response&gt;
    /// </summary>
    public class ErrorResponse : Response
    {
        public ErrorType Type { get; private set; }
        public string Message { get; private set; }

        public ErrorResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            // Falls back to the root when there is no error child, so a flat reply is still read;
            // the documented root carries type="error", which then reaches the default branch.
            var error = RootElement.GetElement("error") ?? RootElement;
            // A missing message becomes an empty string, never null.
            Message = error.GetCData("message") ?? "";
            switch (error.GetAttributeValue("type"))
            {
                case "bad-request":
                    Type = ErrorType.BadRequest;
                    break;
                case "force-update":
                    Type = ErrorType.ForceUpdate;
                    break;
                case "internal-error":
                    Type = ErrorType.InternalError;
                    break;
                case "not-registered":
                    Type = ErrorType.NotRegistered;
                    break;
                case "bad-server":
                    Type = ErrorType.BadServer;
                    break;
                case "wipe":
                    Type = ErrorType.Wipe;
                    break;
                // Any unlisted or missing type word, including a null value, lands here as
                // ErrorType.Default instead of throwing.
                default:
                    Type = ErrorType.Default;
                    break;
            }
        }
    }
}
