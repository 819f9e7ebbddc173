/*
 * Stores the digital-ordering engine in one cache file through the base class's CryptoSaveObject
 * and CryptoLoadObject, and can load or delete that file.
 */
using BackendLibrary.CacheFolder;
using BackendLibrary.Backend.EngineFolder;

namespace TorriDor.Modules.DigitalOrdering.Tasks
{
	public class DOCache : Cache
	{
		public const string MenuFileName = "do_menu_file";

		public static void SaveMenu()
		{
			CryptoSaveObject(MenuFileName, Engine.Instance.DOEngine, System.IO.FileMode.Create);
		}

		public static void LoadMenu()
		{
			var obj = CryptoLoadObject(MenuFileName, typeof(DOEngine));
			// If the loaded object is not a DOEngine, "as" yields null and the engine is set to
			// null.
			Engine.Instance.DOEngine = obj as DOEngine;
		}

		public static void DeleteMenu()
		{
			DeleteFile(MenuFileName);
		}
	}
}
