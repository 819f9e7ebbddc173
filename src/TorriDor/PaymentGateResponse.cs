/*
 * Parse maps the root's gate attribute to a BasePaymentModel.Gate. It then reads into GateInfo
 * only the extra attributes that gate needs: a StripeGateInfo for Stripe and StripeConnect, and a
 * UsaEpayGateInfo for USAePay. The other gates get no GateInfo.
 */
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.Network.Responses;

namespace TorriDor
{
    /// <summary>
    /// The partner's payment gate, and for Stripe and USAePay the keys the phone needs. An unknown
    /// gate name leaves Gate null.
    /// </summary>
    public class PaymentGateResponse : Response
    {
        public BasePaymentModel.Gate? Gate { get; set; }
        public BaseGateInfo GateInfo { get; set; }

        public PaymentGateResponse(string response) : base(response)
        {
        }

        public override void Parse()
        {
            // Names must match exactly, case included. For example, "stripe" or a missing
            // attribute leaves Gate unset.
            switch (RootElement.GetAttributeValue("gate"))
            {
                case "SYVETOR":
                    Gate = BasePaymentModel.Gate.SyveTor;
                    break;
                case "BEST2PAY":
                    Gate = BasePaymentModel.Gate.Best2Pay;
                    break;
                case "YANDEX_MONEY":
                    Gate = BasePaymentModel.Gate.YandexMoney;
                    break;
                case "STRIPE":
                    Gate = BasePaymentModel.Gate.Stripe;
                    break;
                case "STRIPE_CONNECT":
                    Gate = BasePaymentModel.Gate.StripeConnect;
                    break;
                case "PAYEEZY":
                    Gate = BasePaymentModel.Gate.Payeezy;
                    break;
                case "USA_EPAY":
                    Gate = BasePaymentModel.Gate.UsaEpay;
                    break;
            }

            // This runs after the switch so it can test the mapped Gate. Any other gate, or no
            // gate, leaves GateInfo untouched.
            if (Gate == BasePaymentModel.Gate.Stripe || Gate == BasePaymentModel.Gate.StripeConnect)
            {
                // Both Stripe variants use the same secret-api-key attribute.
                GateInfo = new StripeGateInfo
                {
                    SecretApiKey = RootElement.GetAttributeValue("secret-api-key")
                };
            }
            else if (Gate == BasePaymentModel.Gate.UsaEpay)
            {
                // ApiUrl, SourceKey and Pin are read as given from the root's api-url, source-key
                // and pin attributes.
                GateInfo = new UsaEpayGateInfo
                {
                    ApiUrl = RootElement.GetAttributeValue("api-url"),
                    SourceKey = RootElement.GetAttributeValue("source-key"),
                    Pin = RootElement.GetAttributeValue("pin")
                };
            }
        }
    }
}
