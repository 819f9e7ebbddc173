/*
 * Reads a payment-intent reply from the server's XML root into a status, payment id, message and
 * capture flag. It then passes the optional payment-info element to the subclass through
 * ParsePaymentInfo. Subclasses also supply Proceed, which takes card and amount details.
 */
using System;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.LogFolder;

namespace TorriDor
{
	public abstract class BasePaymentIntentResponce : Response
	{
		public enum PaymentIntentStatus
		{
			InProgress,
			Succeeded,
			NotAllowed,
			Error
		}
		public PaymentIntentStatus Status { get; set; }
		public int OrderId { get; set; }
		public int PaymentId { get; set; }
		public bool Capture { get; set; }
		public string Message { get; set; }
		protected BasePaymentIntentResponce(string responseString) : base(responseString)
		{
		}
		public abstract void ParsePaymentInfo(XElement paymentInfo);
		public abstract void Proceed(BankCard _card, bool _needToRememberCard, decimal amount, decimal fee, string _cvv, string _pan, string _name, int _month, int _year);
		/// <summary>
		/// RootElement must already be set by the base Response. A status outside the four known
		/// strings leaves Status unchanged, which is InProgress on a fresh object because that is
		/// the enum's zero value.
		/// </summary>
		public override void Parse()
		{
			PaymentId = Convert.ToInt32(RootElement.Attribute("payment-id").Value);
			switch (RootElement.GetAttributeValue("status"))
			{
				case "SUCCEEDED":
					Status = PaymentIntentStatus.Succeeded;
					break;
				case "IN_PROGRESS":
					Status = PaymentIntentStatus.InProgress;
					break;
				case "NOT_ALLOWED":
					Status = PaymentIntentStatus.NotAllowed;
					break;
				case "ERROR":
					Status = PaymentIntentStatus.Error;
					break;
			}
			Message = RootElement.Contains("message") ? RootElement.GetCData("message") : "";
			if (RootElement.Contains("payment-info"))
			{
				XElement paymentInfo = RootElement.Element("payment-info");
				// A missing capture attribute means capture is on. A present value goes through
				// Convert.ToBoolean, so only "true" or "false", in any letter case, parse; other
				// text throws FormatException.
				if (paymentInfo.GetAttributeValue("capture") != null)
				{
					Capture = Convert.ToBoolean(paymentInfo.GetAttributeValue("capture"));
				}
				else
				{
					Capture = true;
				}
				ParsePaymentInfo(paymentInfo);
			}
		}
	}
}
