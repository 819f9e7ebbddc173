using System;
using System.IO;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.LogFolder;
using Frontend;

namespace BackendLibrary.CacheFolder
{
	public class ModelCache : Cache
	{
		public const string ModelFileName = "model";

		public static void SaveModel()
		{
			if (Engine.Instance == null || Engine.Instance.Model == null)
			{
				return;
			}
			lock (Model.Lock)
			{
				CryptoSaveObject(ModelFileName, Engine.Instance.Model, FileMode.Create);
			}
		}

		public static Model LoadModel()
		{
			return CryptoLoadObject(ModelFileName, typeof(Model)) as Model;
		}

		public static bool ModelExists()
		{
			return FileExists(ModelFileName);
		}

		public static void DeleteModel()
		{
			DeleteFile(ModelFileName);
		}

		/// <summary>
		/// The client id is part of the saved model, so the model is written at once.
		/// </summary>
		public static void SaveClientId()
		{
			SaveModel();
		}

		/// <summary>
		/// Removes the device id kept outside the app's folder, so the next registration gets a new
		/// identity.
		/// </summary>
		public static void DeleteDeviceIdKeychain()
		{
			try
			{
				var configuration = LpBackend.Instance.PlatformConfiguration as LpPlatformConfiguration;
				if (configuration != null && configuration.IsSdDeviceIdExists())
				{
					configuration.DeleteSdDeviceId();
				}
				if (Engine.Instance != null && Engine.Instance.Model != null)
				{
					Engine.Instance.Model.DeviceIdSdAndroid = null;
				}
			}
			catch (Exception e)
			{
				LpLogger.LOG_W("Cannot delete device id keychain", e);
			}
		}
	}
}
