/*
 * Keeps received push messages in one encrypted file until they are removed, ignoring duplicates.
 * Save and Remove each load the whole list, change it and write it back while holding PushLock.
 * This stops two callers from overwriting each other's changes, which the base class lock can't
 * prevent because it covers only single file operations.
 */
using System.Collections.Generic;
using System.IO;
using TorriDor.ModelFolder.Internal;

namespace BackendLibrary.CacheFolder
{
	/// <summary>
	/// Push messages kept until the engine has processed them.
	/// </summary>
	public class PushCache : Cache
	{
		private const string PushFileName = "push_messages";
		private static readonly object PushLock = new object();

		public static void Save(LpPushMessage message)
		{
			lock (PushLock)
			{
				// LoadAll takes PushLock again; this works because a thread may re-enter a lock it
				// already holds.
				var messages = LoadAll() ?? new List<LpPushMessage>();
				if (messages.Exists(m => IsSame(m, message)))
				{
					return;
				}
				messages.Add(message);
				CryptoSaveObject(PushFileName, messages, FileMode.Create);
			}
		}

		/// <summary>
		/// Null when no message is kept.
		/// </summary>
		public static List<LpPushMessage> LoadAll()
		{
			lock (PushLock)
			{
				var messages = CryptoLoadObject(PushFileName, typeof(List<LpPushMessage>)) as List<LpPushMessage>;
				// An empty stored list also reads as null, so once Remove drops the last message,
				// callers see no messages.
				return messages != null && messages.Count > 0 ? messages : null;
			}
		}

		public static void Remove(LpPushMessage message)
		{
			lock (PushLock)
			{
				var messages = LoadAll();
				if (messages == null)
				{
					return;
				}
				messages.RemoveAll(m => IsSame(m, message));
				CryptoSaveObject(PushFileName, messages, FileMode.Create);
			}
		}

		public static void Clear()
		{
			lock (PushLock)
			{
				DeleteFile(PushFileName);
			}
		}

		private static bool IsSame(LpPushMessage first, LpPushMessage second)
		{
			if (first.IsDetailed() || second.IsDetailed())
			{
				return first.PushId == second.PushId && first.Message == second.Message;
			}
			return first.Hash == second.Hash;
		}
	}
}
