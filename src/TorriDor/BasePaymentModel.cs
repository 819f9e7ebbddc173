using System;
using System.Collections.Generic;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Backend.PaymentProcessing.PaymentIntent;

namespace TorriDor
{
	/// <summary>
	/// The payment in progress (Engine.Instance.PaymentProcessingModel): its purpose, amount and
	/// handler for the payment server, and the callbacks of whoever started it. The gate and its
	/// keys belong to the partner, not to one payment, so they are read from what
	/// PaymentGateTask last fetched.
	/// </summary>
	public abstract class BasePaymentModel
	{
		public enum PaymentTypes
		{
			NvServiceOrder,
			Donation,
			BuyCertificate,
			PublicUtilities,
			DeliveryOrder,
			DigitalOrdering
		}

		public enum Gate
		{
			SyveTor,
			Best2Pay,
			YandexMoney,
			Stripe,
			StripeConnect,
			Payeezy,
			UsaEpay
		}

		internal static BaseGateInfo CurrentGateInfo { get; set; }

		protected BasePaymentModel(PaymentTypes type, decimal amount)
		{
			Type = type;
			Amount = amount;
			BankCards = new List<BankCard>();
		}

		public PaymentTypes Type { get; private set; }

		public decimal Amount { get; set; }

		public Gate PaymentGate
		{
			get { return Engine.Instance.Model.PPServerGate; }
		}

		public BaseGateInfo PaymentGateInfo
		{
			get { return CurrentGateInfo; }
		}

		public abstract string HandlerType { get; }

		public abstract PaymentHandler Handler { get; }

		/// <summary>
		/// Commission in percent of the amount.
		/// </summary>
		public virtual decimal Commission
		{
			get { return 0; }
		}

		public bool NeedToShowComission()
		{
			return Commission > 0;
		}

		public decimal GetCommissionOnlyAmount()
		{
			return Math.Round(Amount * Commission / 100, 2, MidpointRounding.AwayFromZero);
		}

		public Func<bool> ActionBeforePaymentIntent { get; set; }

		public Action SuccessAction { get; set; }

		public Action<string> FailedAction { get; set; }

		public int OrderId { get; set; }

		public int PaymentId { get; set; }

		public List<BankCard> BankCards { get; set; }

		public bool IsAppleOrAndroidPay { get; set; }

		public string AppleOrAndroidToken { get; set; }

		/// <summary>
		/// Forgets the failed attempt, so the next one starts with a new payment intent.
		/// </summary>
		public void Reset()
		{
			OrderId = 0;
			PaymentId = 0;
			IsAppleOrAndroidPay = false;
			AppleOrAndroidToken = null;
		}
	}
}
