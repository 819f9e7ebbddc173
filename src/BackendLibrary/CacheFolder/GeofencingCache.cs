/*
 * Keeps the single downloaded geofencing module in one encrypted file that is replaced on every
 * save. A null module is ignored rather than erasing the stored one, and Delete removes the file.
 */
using System.IO;
using BackendLibrary.Backend.ModelFolder.Geofencing;

namespace BackendLibrary.CacheFolder
{
	public class GeofencingCache : Cache
	{
		private const string GeofencingFileName = "geofencing";

		public static void Save(GeofencingModule module)
		{
			if (module == null)
			{
				return;
			}
			CryptoSaveObject(GeofencingFileName, module, FileMode.Create);
		}

		/// <summary>
		/// Null when no zones were ever downloaded.
		/// </summary>
		public static GeofencingModule Load()
		{
			return CryptoLoadObject(GeofencingFileName, typeof(GeofencingModule)) as GeofencingModule;
		}

		public static void Delete()
		{
			DeleteFile(GeofencingFileName);
		}
	}
}
