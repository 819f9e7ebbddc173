using System.Collections.Generic;
using Newtonsoft.Json;

namespace BackendLibrary.TextsFolder
{
	/// <summary>
	/// Texts downloaded with get-i18n; keys the server did not send keep the built-in text.
	/// </summary>
	public class ServerTexts : AbstractTextsSource
	{
		private static readonly ResourcesTexts BuiltInTexts = new ResourcesTexts();

		[JsonProperty("Texts")]
		private readonly Dictionary<string, string> _texts;

		[JsonProperty]
		public long Version { get; private set; }

		[JsonIgnore]
		public override Dictionary<string, string> Texts
		{
			get { return _texts; }
		}

		[JsonConstructor]
		public ServerTexts(long version, Dictionary<string, string> texts)
		{
			Version = version;
			_texts = texts ?? new Dictionary<string, string>();
		}

		protected override string GetFallbackText(string key)
		{
			return BuiltInTexts[key];
		}
	}
}
