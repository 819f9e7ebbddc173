/*
 * Stores app data as files in the user's personal folder for the typed caches that derive from
 * this class. Objects go through CryptoSaveObject and CryptoLoadObject as JSON passed through
 * Crypto and kept as UTF-8 text. Raw bytes go through SaveBytes and LoadBytes unchanged. Every
 * file read, write and delete that takes FilesLock is serialized with the others, so two threads
 * never touch a file through these calls at the same moment. Failures are logged through LpLogger
 * and swallowed: saves and deletes give no sign, and loads return null.
 */
using System;
using System.IO;
using System.Text;
using BackendLibrary.Backend.Utils;
using BackendLibrary.LogFolder;
using Newtonsoft.Json;

namespace BackendLibrary.CacheFolder
{
	/// <summary>
	/// Files of the app in its personal folder. Objects are stored as JSON encrypted with Crypto.
	/// </summary>
	public class Cache
	{
		private static readonly object FilesLock = new object();

		/// <summary>
		/// Auto writes a type name only where the runtime type differs from the declared one, so
		/// derived objects load back as themselves. Replace makes a stored collection replace one a
		/// constructor already filled, instead of being appended to it.
		/// </summary>
		protected static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
		{
			TypeNameHandling = TypeNameHandling.Auto,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore
		};

		protected static string CacheDirectory
		{
			// The Create option has the framework create the folder when it is missing.
			get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create); }
		}

		protected static string GetPath(string fileName)
		{
			return Path.Combine(CacheDirectory, fileName);
		}

		protected static void CryptoSaveObject(string fileName, object obj, FileMode fileMode)
		{
			try
			{
				// Serializing and encrypting run outside the lock, so only the file write holds
				// it.
				var json = JsonConvert.SerializeObject(obj, JsonSettings);
				var bytes = Encoding.UTF8.GetBytes(Crypto.LpEncryptString(json));
				lock (FilesLock)
				{
					// Only the root folder is created here, so a fileName that names a subfolder
					// must point to one that already exists.
					Directory.CreateDirectory(CacheDirectory);
					using (var stream = new FileStream(GetPath(fileName), fileMode, FileAccess.Write))
					{
						stream.Write(bytes, 0, bytes.Length);
					}
				}
			}
			catch (Exception e)
			{
				LpLogger.LOG_E("Cannot save object to cache: " + fileName, e);
			}
		}

		/// <summary>
		/// Null when the file is missing or cannot be read back as the given type.
		/// </summary>
		protected static object CryptoLoadObject(string fileName, Type type)
		{
			try
			{
				string text;
				lock (FilesLock)
				{
					if (!File.Exists(GetPath(fileName)))
					{
						return null;
					}
					text = File.ReadAllText(GetPath(fileName), Encoding.UTF8);
				}
				// Only the read was locked; decrypting and parsing run after the lock is released,
				// and any failure in them ends as null in the catch below.
				var json = Crypto.LpDecryptString(text);
				return JsonConvert.DeserializeObject(json, type, JsonSettings);
			}
			catch (Exception e)
			{
				LpLogger.LOG_E("Cannot load object from cache: " + fileName, e);
				return null;
			}
		}

		protected static void SaveBytes(string fileName, byte[] bytes)
		{
			try
			{
				lock (FilesLock)
				{
					// A file name may hold a subfolder, as the images cache's "images/<key>", so
					// the file's own folder is created rather than only the root.
					Directory.CreateDirectory(Path.GetDirectoryName(GetPath(fileName)));
					File.WriteAllBytes(GetPath(fileName), bytes);
				}
			}
			catch (Exception e)
			{
				LpLogger.LOG_E("Cannot save file to cache: " + fileName, e);
			}
		}

		protected static byte[] LoadBytes(string fileName)
		{
			try
			{
				lock (FilesLock)
				{
					return File.Exists(GetPath(fileName)) ? File.ReadAllBytes(GetPath(fileName)) : null;
				}
			}
			catch (Exception e)
			{
				LpLogger.LOG_E("Cannot read file from cache: " + fileName, e);
				return null;
			}
		}

		protected static bool FileExists(string fileName)
		{
			return File.Exists(GetPath(fileName));
		}

		protected static void DeleteFile(string fileName)
		{
			try
			{
				lock (FilesLock)
				{
					if (File.Exists(GetPath(fileName)))
					{
						File.Delete(GetPath(fileName));
					}
				}
			}
			catch (Exception e)
			{
				LpLogger.LOG_E("Cannot delete file from cache: " + fileName, e);
			}
		}

		protected static void DeleteDirectory(string directoryName)
		{
			try
			{
				lock (FilesLock)
				{
					if (Directory.Exists(GetPath(directoryName)))
					{
						Directory.Delete(GetPath(directoryName), true);
					}
				}
			}
			catch (Exception e)
			{
				LpLogger.LOG_E("Cannot delete folder from cache: " + directoryName, e);
			}
		}
	}
}
