/*
 * Keeps the latest server texts in one encrypted file that is replaced on every save. Saving null
 * leaves the stored texts untouched, and loading gives null when the file is missing or
 * unreadable.
 */
using System.IO;
using BackendLibrary.TextsFolder;

namespace BackendLibrary.CacheFolder
{
	public class TextsCache : Cache
	{
		private const string TextsFileName = "texts";

		public static void SaveTexts(ServerTexts texts)
		{
			if (texts == null)
			{
				return;
			}
			CryptoSaveObject(TextsFileName, texts, FileMode.Create);
		}

		/// <summary>
		/// Null when no server texts were downloaded yet.
		/// </summary>
		public static ServerTexts LoadTexts()
		{
			return CryptoLoadObject(TextsFileName, typeof(ServerTexts)) as ServerTexts;
		}

		public static void DeleteTexts()
		{
			DeleteFile(TextsFileName);
		}
	}
}
