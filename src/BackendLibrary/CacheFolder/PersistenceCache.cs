using System.IO;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Persistence;

namespace BackendLibrary.CacheFolder
{
	/// <summary>
	/// The persistence fields live in their own file, which no cache clearing removes.
	/// </summary>
	public class PersistenceCache : Cache
	{
		private const string PersistenceFieldsFileName = "persistence_fields";

		public static void SavePersistenceFields()
		{
			if (Engine.Instance == null || Engine.Instance.PersistenceFields == null)
			{
				return;
			}
			CryptoSaveObject(PersistenceFieldsFileName, Engine.Instance.PersistenceFields, FileMode.Create);
		}

		public static PersistenceFields LoadPersistenceFields()
		{
			return CryptoLoadObject(PersistenceFieldsFileName, typeof(PersistenceFields)) as PersistenceFields;
		}
	}
}
