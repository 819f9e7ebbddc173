using System.Collections.Generic;

namespace BackendLibrary.TextsFolder
{
	/// <summary>
	/// Localized texts by key.
	/// </summary>
	public abstract class AbstractTextsSource
	{
		public abstract Dictionary<string, string> Texts { get; }

		/// <summary>
		/// The text of the key; a key this source lacks gets its fallback text.
		/// </summary>
		public string this[string key]
		{
			get
			{
				string text;
				if (Texts != null && Texts.TryGetValue(key, out text) && text != null)
				{
					return text;
				}
				return GetFallbackText(key);
			}
		}

		protected abstract string GetFallbackText(string key);
	}
}
