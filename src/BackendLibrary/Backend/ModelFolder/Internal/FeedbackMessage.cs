/*
 * Holds a pending feedback entry for an order: rating, outlet, type, message and the time it was
 * created, in server UTC milliseconds. NeedToShow keeps it visible for six hours after that time,
 * and UpdateRating resets the clock.
 */
using System;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.ModelFolder.Internal
{
	[Serializable]
	[DataContract]
	public class FeedbackMessage
	{
		[DataMember]
		public int OrderId;

		[DataMember]
		public int LastSelectedOutletId;

		[DataMember]
		public int CurrentRating;

		[DataMember]
		public long CreationTimestamp;

		[DataMember]
		public readonly int Ccid;

		[DataMember]
		public readonly string Message;

		[DataMember]
		public readonly FeedbackType Type;
		
		/// <summary>
		/// 1000 ms × 60 × 60 × 6 = 21,600,000 ms, which is six hours.
		/// </summary>
		private const int sixHours = (1000 * 60 * 60 * 6);

		public bool NeedToShow()
		{
			// True while the age is at most six hours; a message created 21,600,000 ms ago still
			// shows, and one a millisecond older does not.
			return LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow) - CreationTimestamp <= sixHours;
		}

		public FeedbackMessage(int currentRating, int ccid, FeedbackType type, string message, int orderId, int lastSelectedOutletId)
		{
			OrderId = orderId;
			CurrentRating = currentRating;
			Ccid = ccid;
			Type = type;
			Message = message;
			// The timestamp comes from the same server clock that NeedToShow reads, so the age is
			// measured on a single time base.
			CreationTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow);
			LastSelectedOutletId = lastSelectedOutletId;
		}

		public void UpdateRating(int currentRating)
		{
			CurrentRating = currentRating;
			// Changing the rating restarts the six-hour display window from now.
			CreationTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow);
		}
	}
}
