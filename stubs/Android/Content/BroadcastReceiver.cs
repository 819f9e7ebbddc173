// Stand-in of Android.Content.BroadcastReceiver (and its manifest attribute) and ContentResolver.
namespace Android.Content
{
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        protected BroadcastReceiver(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }

        public abstract void OnReceive(Context context, Intent intent);
    }

    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class BroadcastReceiverAttribute : System.Attribute
    {
        public BroadcastReceiverAttribute() { }

        public bool Enabled { get; set; } = true;
        public bool Exported { get; set; }
        public string Name { get; set; }
        public string Permission { get; set; }
        public string Label { get; set; }
    }

    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>
        /// Android's ContentResolver has query, insert, update and delete methods; this one has
        /// none.
        /// </summary>
        internal ContentResolver() { }
    }
}
