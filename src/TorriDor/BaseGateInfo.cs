namespace TorriDor
{
	/// <summary>
	/// Keys of the partner's payment gate that the phone itself needs; gates that need none have
	/// no gate info.
	/// </summary>
	public abstract class BaseGateInfo
	{
	}
}
