/*
 * Stores a list of kept log entries in an encrypted file whose name the caller chooses. LpLogger
 * uses it under the name "logs" to keep its entries between runs.
 */
using System.Collections.Generic;
using System.IO;
using BackendLibrary.LogFolder;

namespace BackendLibrary.CacheFolder
{
	public class LogsCache : Cache
	{
		public static void Save(string fileName, List<Log> logs)
		{
			CryptoSaveObject(fileName, logs, FileMode.Create);
		}

		public static List<Log> Load(string fileName)
		{
			return CryptoLoadObject(fileName, typeof(List<Log>)) as List<Log>;
		}

		public static void Delete(string fileName)
		{
			DeleteFile(fileName);
		}
	}
}
