// Stand-in of Android.Gms.Analytics: trackers keep every hit they send in memory (GoogleAnalytics.Hits) instead of sending it.
using System.Collections.Generic;
using System.Globalization;
using Android.Content;

namespace Android.Gms.Analytics
{
    public sealed class GoogleAnalytics : Java.Lang.Object
    {
        private static readonly object Lock = new object();
        private static readonly List<IDictionary<string, string>> SentHits = new List<IDictionary<string, string>>();
        private static GoogleAnalytics _instance;

        private GoogleAnalytics()
        {
        }

        /// <summary>
        /// The context is ignored, and every call gives the same instance.
        /// </summary>
        public static GoogleAnalytics GetInstance(Context context)
        {
            lock (Lock)
            {
                return _instance ?? (_instance = new GoogleAnalytics());
            }
        }

        // Every hit sent by any tracker, oldest first.
        public static IList<IDictionary<string, string>> Hits
        {
            get
            {
                lock (Lock)
                {
                    return SentHits.ToArray();
                }
            }
        }

        internal static void Record(IDictionary<string, string> hit)
        {
            lock (Lock)
            {
                SentHits.Add(hit);
            }
        }

        public Tracker NewTracker(string trackingId)
        {
            return new Tracker(trackingId);
        }
    }

    public class Tracker : Java.Lang.Object
    {
        private readonly Dictionary<string, string> _params = new Dictionary<string, string>();

        internal Tracker(string trackingId)
        {
            _params["&tid"] = trackingId;
        }

        public void SetScreenName(string screenName)
        {
            lock (_params)
            {
                _params["&cd"] = screenName;
            }
        }

        public void Send(IDictionary<string, string> @params)
        {
            Dictionary<string, string> hit;
            lock (_params)
            {
                hit = new Dictionary<string, string>(_params);
            }
            foreach (var pair in @params)
            {
                hit[pair.Key] = pair.Value;
            }
            GoogleAnalytics.Record(hit);
        }
    }

    public class HitBuilders : Java.Lang.Object
    {
        public class HitBuilder : Java.Lang.Object
        {
            internal readonly Dictionary<string, string> Params = new Dictionary<string, string>();

            public IDictionary<string, string> Build()
            {
                return new Dictionary<string, string>(Params);
            }
        }

        public class EventBuilder : HitBuilder
        {
            public EventBuilder()
            {
                Params["&t"] = "event";
            }

            public EventBuilder SetCategory(string category)
            {
                Params["&ec"] = category;
                return this;
            }

            public EventBuilder SetAction(string action)
            {
                Params["&ea"] = action;
                return this;
            }

            public EventBuilder SetLabel(string label)
            {
                Params["&el"] = label;
                return this;
            }

            public EventBuilder SetValue(long value)
            {
                Params["&ev"] = value.ToString(CultureInfo.InvariantCulture);
                return this;
            }

            public EventBuilder SetCustomDimension(int index, string dimension)
            {
                Params["&cd" + index.ToString(CultureInfo.InvariantCulture)] = dimension;
                return this;
            }
        }

        public class ScreenViewBuilder : HitBuilder
        {
            public ScreenViewBuilder()
            {
                Params["&t"] = "screenview";
            }
        }
    }
}
