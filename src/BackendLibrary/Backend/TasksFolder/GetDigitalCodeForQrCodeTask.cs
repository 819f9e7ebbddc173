/*
 * Asks the server for a digital code that matches a scanned QR string and shows it for the given
 * loyalty card. Network errors, an empty reply and parsing errors are all swallowed. Each of them
 * ends in a "function unavailable" message instead of an exception. Only an empty request escapes
 * as an exception.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.TasksFolder
{
    public class GetDigitalCodeForQrCodeTask : Task
    {

        private readonly string _qrString;
        private readonly LoyaltyCard _card;
        public GetDigitalCodeForQrCodeTask(string qrString, LoyaltyCard card):base("")
        {
            _qrString = qrString;
            _card = card;
        }

        public override void ExecuteTask()
        {
            // The hint flag is cleared before anything else, including the request check that can
            // throw.
            HintsCenter.IsShowingHintNow = false;
            GetDigitalCodeForQrCodeRequest getDigitalCodeForQrCodeRequest=new GetDigitalCodeForQrCodeRequest(_qrString);
            string request = getDigitalCodeForQrCodeRequest.GenerateRequestAndCatchExceptions();
            // This check sits outside the try block below, so an empty request propagates and the
            // indicator is not hidden here.
            if (string.IsNullOrWhiteSpace(request))
            {
                throw new LpEmptyRequestException();
            }

            // This variable stays null unless parsing succeeds, and the null value selects the
            // failure branch below.
            Response response = null;

            try
            {
                // The try block covers the blocking post, the empty-reply check and parsing, and
                // every exception from them is ignored.
                string resp = ServerRequester.SendPostRequest(request, "get-digital-code-for-qrcode").Result;

                if (string.IsNullOrWhiteSpace(resp))
                {
                    throw new LpNoResponseException();
                }

                response = new GetDigitalCodeForQrCodeResponse(resp);

            }
            catch
            {
                // ignored
            }

            // The `is` test is false for null, so any failure above leads to hiding the indicator
            // and showing the sorry message.
            if (!(response is GetDigitalCodeForQrCodeResponse))
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable, I18N.SORRY_FUNCTION_UNVAILABLE);
            }
            else
            {
                LpBackend.Instance.Frontend.HideLoadingIndicator();
                // The code is stored on the card before it is shown, so the card keeps the value
                // that matches this QR string.
                _card.DigitalCodeForCurrentQrCode = ((GetDigitalCodeForQrCodeResponse)response).Code;
                LpBackend.Instance.Frontend.ShowDigitalLoyaltyCardCode(((GetDigitalCodeForQrCodeResponse)response).Code);
            }

        }
    }
}
