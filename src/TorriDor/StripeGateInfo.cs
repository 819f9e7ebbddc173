namespace TorriDor
{
	/// <summary>
	/// Stripe and Stripe Connect: the key the card is saved with.
	/// </summary>
	public class StripeGateInfo : BaseGateInfo
	{
		public string SecretApiKey { get; set; }
	}
}
