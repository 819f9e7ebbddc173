// Stand-in of Android.App.Notification, NotificationManager and PendingIntent: posted notifications stay on the device until opened or cancelled.
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    [System.Flags]
    public enum NotificationDefaults
    {
        Sound = 1,
        Vibrate = 2,
        Lights = 4,
        All = -1,
    }

    [System.Flags]
    public enum NotificationFlags
    {
        ShowLights = 1,
        OngoingEvent = 2,
        Insistent = 4,
        OnlyAlertOnce = 8,
        AutoCancel = 16,
        NoClear = 32,
    }

    public class Notification : Java.Lang.Object
    {
        public const string ExtraTitle = "android.title";
        public const string ExtraText = "android.text";
        public const string ExtraBigText = "android.bigText";
        public const string ExtraSummaryText = "android.summaryText";
        public const string ExtraPicture = "android.picture";

        public Notification() { }

        public PendingIntent ContentIntent { get; set; }
        public Android.OS.Bundle Extras { get; set; } = new Android.OS.Bundle();
        public NotificationFlags Flags { get; set; }
        public NotificationDefaults Defaults { get; set; }
        public int Icon { get; set; }
        public Android.Graphics.Bitmap LargeIcon { get; set; }
        public int Color { get; set; }
        public long When { get; set; } = Java.Lang.JavaSystem.CurrentTimeMillis();

        public override string ToString()
        {
            var text = Extras.GetString(ExtraBigText) ?? Extras.GetString(ExtraText);
            return Extras.GetString(ExtraTitle) + ": " + text;
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        static readonly List<KeyValuePair<int, Notification>> posted = new List<KeyValuePair<int, Notification>>();

        internal NotificationManager() { }

        internal static IReadOnlyList<KeyValuePair<int, Notification>> Posted
        {
            get { lock (posted) return posted.ToList(); }
        }

        public void Notify(int id, Notification notification) => Notify(null, id, notification);

        public void Notify(string tag, int id, Notification notification)
        {
            lock (posted)
            {
                // The tag is ignored here, so one id holds one notification whatever its tag;
                // Android keys notifications by tag and id together, so Cancel(id) there removes
                // only the untagged one.
                posted.RemoveAll(p => p.Key == id);
                posted.Add(new KeyValuePair<int, Notification>(id, notification));
            }
            Android.Runtime.DeviceHost.Note("notification " + id + ": " + notification);
        }

        public void Cancel(int id)
        {
            lock (posted)
                posted.RemoveAll(p => p.Key == id);
        }

        public void CancelAll()
        {
            lock (posted)
                posted.Clear();
        }

        // The person taps the notification: its content intent is sent; an auto-cancel one goes away.
        internal static void Open(int id)
        {
            Notification n;
            lock (posted)
            {
                n = posted.FirstOrDefault(p => p.Key == id).Value;
                if (n == null)
                    throw new Java.Lang.IllegalArgumentException("no notification " + id);
                if ((n.Flags & NotificationFlags.AutoCancel) != 0)
                    posted.RemoveAll(p => p.Key == id);
            }
            n.ContentIntent?.Send();
        }
    }

    [System.Flags]
    public enum PendingIntentFlags
    {
        OneShot = 1073741824,
        NoCreate = 536870912,
        CancelCurrent = 268435456,
        UpdateCurrent = 134217728,
        Immutable = 67108864,
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        enum Kind { Activities, Service, Broadcast }

        static readonly List<PendingIntent> live = new List<PendingIntent>();

        readonly Kind kind;
        readonly int requestCode;
        Intent[] intents;

        PendingIntent(Kind kind, int requestCode, Intent[] intents)
        {
            this.kind = kind;
            this.requestCode = requestCode;
            this.intents = intents;
        }

        // As Android does: the same kind, request code and target give the same PendingIntent (UpdateCurrent replaces its extras).
        static PendingIntent Get(Kind kind, int requestCode, Intent[] intents, PendingIntentFlags flags)
        {
            lock (live)
            {
                var last = intents[intents.Length - 1];
                // SameTarget leaves out the categories, so intents that differ only in their
                // categories share one PendingIntent in this stub; on Android they give two.
                var existing = live.FirstOrDefault(p => p.kind == kind && p.requestCode == requestCode && SameTarget(p.intents[p.intents.Length - 1], last));
                if (existing != null && (flags & PendingIntentFlags.CancelCurrent) != 0)
                {
                    live.Remove(existing);
                    existing = null;
                }
                if (existing != null)
                {
                    if ((flags & PendingIntentFlags.UpdateCurrent) != 0)
                        existing.intents = intents.Select(i => new Intent(i)).ToArray();
                    return existing;
                }
                // OneShot and Immutable have no effect in this stub: a PendingIntent can be sent
                // any number of times and always takes the fill-in, while Android allows one send
                // for OneShot and ignores the fill-in for Immutable.
                if ((flags & PendingIntentFlags.NoCreate) != 0)
                    return null;
                var created = new PendingIntent(kind, requestCode, intents.Select(i => new Intent(i)).ToArray());
                live.Add(created);
                return created;
            }
        }

        static bool SameTarget(Intent a, Intent b) =>
            a.Action == b.Action && a.Data?.ToString() == b.Data?.ToString() && a.Type == b.Type && a.Component?.ClassName == b.Component?.ClassName && a.Package == b.Package;

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(Kind.Activities, requestCode, new[] { intent }, flags);
        public static PendingIntent GetActivities(Context context, int requestCode, Intent[] intents, PendingIntentFlags flags) => Get(Kind.Activities, requestCode, intents, flags);
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(Kind.Service, requestCode, new[] { intent }, flags);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(Kind.Broadcast, requestCode, new[] { intent }, flags);

        public Intent Intent => new Intent(intents[intents.Length - 1]);

        public void Send() => Send(null, 0, null);

        public void Send(Context context, int code, Intent fillIn)
        {
            var toSend = intents.Select(i => new Intent(i)).ToArray();
            if (fillIn != null)
            {
                var last = toSend[toSend.Length - 1];
                last.PutExtras(fillIn);
                if (last.Action == null)
                    last.Action = fillIn.Action;
                if (last.Data == null)
                    last.Data = fillIn.Data;
            }
            Android.Runtime.DeviceHost.Post(() =>
            {
                switch (kind)
                {
                    case Kind.Activities: AppRuntime.StartActivities(toSend); break;
                    case Kind.Service: AppRuntime.StartService(toSend[0]); break;
                    case Kind.Broadcast: AppRuntime.Broadcast(toSend[0], false); break;
                }
            });
        }

        public void Cancel()
        {
            // A cancelled PendingIntent can still be sent in this stub; on Android its Send throws
            // a CanceledException.
            lock (live)
                live.Remove(this);
        }

        public override string ToString() => "PendingIntent{" + kind + " " + intents[intents.Length - 1] + "}";
    }
}
