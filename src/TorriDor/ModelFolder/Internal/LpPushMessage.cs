using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;

namespace TorriDor.ModelFolder.Internal
{
	/// <summary>
	/// Внутренняя модель события. Используется для передачи сообщения между внутренними системами (GCM, WUI, ...)
	/// Содержит информацию о сообщении и о версии приломения, отправившего сообщение
	/// </summary>
	[Serializable]
	[DataContract]
	public class LpPushMessage
	{
		/// <summary>
		/// Текст сообщения
		/// </summary>
		[DataMember]
		public string Message { get; set; }

		// Эти поля будут использоваться только для обнаружения пересылки ранее отправленных сообщений. 
		//
		// Хэш сообщения. Рассчитывается как SHA-хэш от отссылаемого сообщения
		[DataMember]
		public string Hash { get; set; }
		// Дата/время создания. Сравнению не подлежит, проверку делать не нужно
		[DataMember]
		public long Timestamp { get; set; }
		// Версия плагина. Сравнению не подлежит, проверку делать не нужно
		[DataMember]
		public int Build { get; set; }
		// Признак, что сообщение отсылается, но ответ еще не получен
		public bool PreparingToSend { get; set; }

		/// <summary>
		/// Создает внутренний объект сообщения. Используется для 
		/// </summary>
		/// <param name="message">Текст сообщения</param>
		public LpPushMessage(string message)
		{
			// Build and hash are set here, but the second constructor sets neither the hash nor
			// the timestamp.
			Message = message;
			Build = LpBackend.GetBuildVersion();

			Hash = GetMessageHash();
			Timestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
		}

		// Реклама на главном экране

		// Тип события
		[DataMember]
		public string Type { get; set; }

		// Идентификатор известения
		[DataMember]
		public long PushId { get; set; }

		// Время жизни известения
		[DataMember]
		public long TimeToLive { get; set; }

		// Идентификатор карты
		[DataMember]
		public int CardId { get; set; }

		// Ссылка на изображение
		[DataMember]
		public string Image { get; set; }

		/// <summary>
		/// Hash stays null and Timestamp stays zero here, so this constructor cannot be used for
		/// the resend check.
		/// </summary>
		[Newtonsoft.Json.JsonConstructor]
		public LpPushMessage(string message, string type, long pushId, long ttl, int cardId, string img)
		{
			Message = message;
			Type = type;
			PushId = pushId;
			TimeToLive = ttl;
			CardId = cardId;
			Image = img;
            Build = LpBackend.GetBuildVersion();
        }

		/// <summary>
		/// Lowercase hex SHA-256 of the UTF-8 message text, giving 64 characters. A null Message
		/// makes GetBytes throw.
		/// </summary>
		private string GetMessageHash()
		{
			var messageBytes = Encoding.UTF8.GetBytes(Message);
			return new SHA256Managed().ComputeHash(messageBytes).Aggregate(string.Empty, (current, t) => current + $"{t:x2}");
		}

		public bool IsDetailed()
		{
			// A PushId of zero marks a plain message without the details carried by the second
			// constructor.
			return PushId != 0;
		}
	}
}
