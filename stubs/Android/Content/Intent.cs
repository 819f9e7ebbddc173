// Stand-in of Android.Content.Intent, ComponentName, IntentFilter and the dialog-interface types of Android.Content.
using System.Collections.Generic;

namespace Android.Content
{
    /// <summary>
    /// Imitates the Intent family of Android.Content: an intent keeps its action, data, type,
    /// package, component, flags, categories and extras in plain fields, with extras in a Bundle
    /// made on the first put, while IntentFilter and the dialog types carry only a few of Android's
    /// members.
    /// </summary>
    [System.Flags]
    public enum ActivityFlags
    {
        NoHistory = 1073741824,
        SingleTop = 536870912,
        NewTask = 268435456,
        MultipleTask = 134217728,
        ClearTop = 67108864,
        ForwardResult = 33554432,
        PreviousIsTop = 16777216,
        ExcludeFromRecents = 8388608,
        BroughtToFront = 4194304,
        ResetTaskIfNeeded = 2097152,
        LaunchedFromHistory = 1048576,
        ClearWhenTaskReset = 524288,
        NoUserAction = 262144,
        ReorderToFront = 131072,
        NoAnimation = 65536,
        ClearTask = 32768,
        TaskOnHome = 16384,
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        /// <summary>
        /// A null Context falls back to the host's package name, whereas Android's
        /// ComponentName(Context, Class) throws on a null context.
        /// </summary>
        public ComponentName(Context pkg, System.Type cls) : this(pkg?.PackageName ?? Android.Runtime.DeviceHost.PackageName, Android.Runtime.DeviceHost.JavaName(cls)) { Type = cls; }

        public string PackageName { get; }
        public string ClassName { get; }
        internal System.Type Type { get; }

        public string FlattenToString() => PackageName + "/" + ClassName;
        public override string ToString() => "ComponentInfo{" + FlattenToString() + "}";
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";

        Android.OS.Bundle extras;
        readonly List<string> categories = new List<string>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, System.Type type) { Component = new ComponentName(packageContext, type); }
        public Intent(string action, Android.Net.Uri uri, Context packageContext, System.Type type) : this(packageContext, type) { Action = action; Data = uri; }

        public Intent(Intent o)
        {
            Action = o.Action;
            Data = o.Data;
            Type = o.Type;
            Package = o.Package;
            Component = o.Component;
            Flags = o.Flags;
            categories.AddRange(o.categories);
            if (o.extras != null)
                extras = new Android.OS.Bundle(o.extras);
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string DataString => Data?.ToString();
        public string Type { get; set; }
        public string Package { get; set; }
        public ComponentName Component { get; set; }
        public ActivityFlags Flags { get; set; }
        public ICollection<string> Categories => categories.Count == 0 ? null : new List<string>(categories);

        public Android.OS.Bundle Extras => extras == null ? null : new Android.OS.Bundle(extras);

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetType(string type) { Type = type; Data = null; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { if (!categories.Contains(category)) categories.Add(category); return this; }

        Android.OS.Bundle Put()
        {
            if (extras == null)
                extras = new Android.OS.Bundle();
            return extras;
        }

        public Intent PutExtra(string name, string value) { Put().PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { Put().PutInt(name, value); return this; }
        public Intent PutExtra(string name, long value) { Put().PutLong(name, value); return this; }
        public Intent PutExtra(string name, bool value) { Put().PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, byte[] value) { Put().PutByteArray(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { Put().PutStringArray(name, value); return this; }
        public Intent PutExtra(string name, Android.OS.Bundle value) { Put().PutBundle(name, value); return this; }
        public Intent PutExtras(Android.OS.Bundle extras) { Put().PutAll(extras); return this; }
        public Intent PutExtras(Intent src) { if (src.extras != null) Put().PutAll(src.extras); return this; }

        public void RemoveExtra(string name)
        {
            if (extras == null)
                return;
            extras.Remove(name);
            if (extras.Size() == 0)
                extras = null;
        }

        public string GetStringExtra(string name) => extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => extras == null ? defaultValue : extras.GetInt(name, defaultValue);
        public long GetLongExtra(string name, long defaultValue) => extras == null ? defaultValue : extras.GetLong(name, defaultValue);
        public bool GetBooleanExtra(string name, bool defaultValue) => extras == null ? defaultValue : extras.GetBoolean(name, defaultValue);
        public byte[] GetByteArrayExtra(string name) => extras?.GetByteArray(name);
        public string[] GetStringArrayExtra(string name) => extras?.GetStringArray(name);

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add("act=" + Action);
            if (categories.Count > 0) parts.Add("cat=[" + string.Join(",", categories) + "]");
            if (Data != null) parts.Add("dat=" + Data);
            if (Type != null) parts.Add("typ=" + Type);
            if (Flags != 0) parts.Add("flg=0x" + ((int)Flags).ToString("x"));
            if (Package != null) parts.Add("pkg=" + Package);
            if (Component != null) parts.Add("cmp=" + Component.FlattenToString());
            if (extras != null) parts.Add("(has extras)");
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    /// <summary>
    /// Records only actions, so HasAction is all it can answer; Android's IntentFilter also holds
    /// categories, data schemes and MIME types, which this stub gives no way to add.
    /// </summary>
    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();
        readonly List<string> categories = new List<string>();

        public IntentFilter() { }
        public IntentFilter(string action) { AddAction(action); }

        public void AddAction(string action) { if (!actions.Contains(action)) actions.Add(action); }
        public bool HasAction(string action) => actions.Contains(action);
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public sealed class IntentSender : Java.Lang.Object
    {
        IntentSender() { }

        public class SendIntentException : Java.Lang.Exception
        {
            public SendIntentException() { }
            public SendIntentException(string message) : base(message) { }
        }
    }

    public interface IDialogInterface : Android.Runtime.IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener : Android.Runtime.IJavaObject
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3,
    }

    public class DialogClickEventArgs : System.EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public DialogClickEventArgs(DialogButtonType which) { Which = (int)which; }
        public int Which { get; }
    }
}
