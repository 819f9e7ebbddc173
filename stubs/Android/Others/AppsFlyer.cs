// Stand-in of Com.Appsflyer: the tracker keeps launches and in-app events in memory (AppsFlyerLib.Instance.Events) instead of sending them.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Com.Appsflyer
{
    public class AFInAppEventParameterName : Java.Lang.Object
    {
        public const string CustomerUserId = "af_customer_user_id";
        public const string City = "af_city";
        public const string ContentId = "af_content_id";
        public const string OrderId = "af_order_id";
        public const string Price = "af_price";
    }

    public class AFInAppEventType : Java.Lang.Object
    {
        public const string CompleteRegistration = "af_complete_registration";
        public const string AddToCart = "af_add_to_cart";
        public const string InitiatedCheckout = "af_initiated_checkout";
        public const string Purchase = "af_purchase";
    }

    public class AppsFlyerLib : Java.Lang.Object
    {
        private readonly object _lock = new object();
        private readonly List<string> _events = new List<string>();

        private AppsFlyerLib()
        {
        }

        public static AppsFlyerLib Instance { get; } = new AppsFlyerLib();

        // What was tracked, oldest first: "launch" or the event name followed by its values.
        public IList<string> Events
        {
            get
            {
                lock (_lock)
                {
                    return _events.ToArray();
                }
            }
        }

        /// <summary>
        /// Does nothing and adds nothing to Events, unlike the SDK, which starts session tracking
        /// here.
        /// </summary>
        public void StartTracking(Application application, string key)
        {
        }

        public void TrackAppLaunch(Context context, string devKey)
        {
            lock (_lock)
            {
                _events.Add("launch");
            }
        }

        public void TrackEvent(Context context, string eventName, IDictionary<string, Java.Lang.Object> eventValues)
        {
            var values = eventValues == null ? "" : string.Join(",", eventValues.Select(p => p.Key + "=" + p.Value));
            lock (_lock)
            {
                _events.Add(eventName + (values.Length > 0 ? " " + values : ""));
            }
        }
    }
}
