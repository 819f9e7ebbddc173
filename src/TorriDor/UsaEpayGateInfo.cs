namespace TorriDor
{
	/// <summary>
	/// USAePay: the SOAP endpoint and the source key with its pin.
	/// </summary>
	public class UsaEpayGateInfo : BaseGateInfo
	{
		public string ApiUrl { get; set; }
		public string SourceKey { get; set; }
		public string Pin { get; set; }
	}
}
