/*
 * Handles the intent response for a hosted cashdesk flow. ParsePaymentInfo stores shop id, scid,
 * customer number, payment type and order number. Proceed builds a payment-page URL from these
 * values and opens it in the app's web page. Stored cards without 3-D Secure skip the page and go
 * straight to the payment-status check.
 */
using System.Globalization;
using System.Xml.Linq;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.PaymentProcessing.GetPaymentStatus;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.LogFolder;

namespace TorriDor
{
	public class YandexMoneyPaymentIntentResponce : BasePaymentIntentResponce
	{
		public string ShopId { get; set; }
		public string Scid { get; set; }
		public string CustomerNumber { get; set; }
		public string PaymentType { get; set; }
		public string OrderNumber { get; set; }

		public YandexMoneyPaymentIntentResponce(string responseString) : base(responseString)
		{
		}

		public override void ParsePaymentInfo(XElement paymentInfo)
		{
			// OrderId is not set here; the order is identified by the order-number string instead.
			ShopId = paymentInfo.Element("shop-id").Value;
			Scid = paymentInfo.Element("scid").Value;
			CustomerNumber = paymentInfo.Element("customer-number").Value;
			PaymentType = paymentInfo.Element("payment-type").Value;
			OrderNumber = paymentInfo.Element("order-number").Value;
		}

		public override void Proceed(BankCard _card, bool _needToRememberCard, decimal amount, decimal fee,
			string _cvv,
			string _pan,
			string _name,
			int _month, int _year)
		{
			if(_card != null && _card.KnownCard && !_card.Need3DS)
			{
				LpLogger.LOG_I("Will pay with known card with no 3ds");
				Engine.ScheduleTaskImmediately(new GetPaymentStatusTask(true));
				return;
			}

			const string demoUrl = "https://m.demomoney.yandex.ru/cashdesk/2.0/";
			const string releaseUrl = "https://m.money.yandex.ru/cashdesk/2.0/";

			// The release cashdesk is used only when the stored server URL resolves to the release
			// server. Every other server uses the demo cashdesk.
			string url = Server.GetServerByUrl(Engine.Instance.PersistenceFields.ServerUrl) == Server.RELEASE_SERVER
				? releaseUrl
				: demoUrl;

			// A Scid equal to this literal forces the release cashdesk whatever the server.
			if(Scid == "YOUR_SCID")
			{
				url = releaseUrl;
			}

			url = Server.OutsideUrl(url) +
				"?scid={0}&shopId={1}&sum={2}&customerNumber={3}&paymentType={4}&orderNumber={5}&rebillingOn=true";

			LpBackend.Instance.Frontend.HideLoadingIndicator();

			// Content is empty and the URL is passed instead. The placeholders fill in order, and
			// the amount uses en-US "F" format, e.g. 12.5 becomes "12.50".
			LpBackend.Instance.Frontend.OpenPaymentProcessingWebPage("", _needToRememberCard, string.Format(url,
				Scid,
				ShopId,
				amount.ToString("F", new CultureInfo("en-US")),
				CustomerNumber,
				PaymentType,
				OrderNumber));
		}
	}
}
