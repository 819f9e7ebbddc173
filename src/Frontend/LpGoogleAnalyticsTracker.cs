using System;
using System.Collections.Generic;
using System.Linq;
using Android.Gms.Analytics;
using BackendLibrary.Backend;
using BackendLibrary.Backend.Blackbox;
using BackendLibrary.Backend.BlackboxFolder;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.LogFolder;
using Com.Appsflyer;
using AFInAppEventParameterName = Com.Appsflyer.AFInAppEventParameterName;
using GoogleAnalytics = Android.Gms.Analytics.GoogleAnalytics;

namespace Frontend
{
    public class LpGoogleAnalyticsTracker : ILpGoogleAnalyticsTracker
    {
        // ReSharper disable once InconsistentNaming
        private const string DefaultTrackerId = "UA-00000000-0";
        /// <summary>
        /// Lazy&lt;T&gt; builds the single instance on first access to Instance, and its default
        /// mode makes that creation thread-safe.
        /// </summary>
        private static readonly System.Lazy<LpGoogleAnalyticsTracker> _instance = new System.Lazy<LpGoogleAnalyticsTracker>(() => new LpGoogleAnalyticsTracker());
        private LpGoogleAnalyticsTracker()
        {
        }

        public static LpGoogleAnalyticsTracker Instance { get { return _instance.Value; } }

        public static void SendGeoEvent(string key, string value, string label = "", int param = 0)
        {
            try
            {
                // Unlike the instance methods, this static path checks the context first and sends
                // nothing without one.
                if (LpFrontend.Context != null)
                {
                    var tracker = GoogleAnalytics.GetInstance(LpFrontend.Context).NewTracker(DefaultTrackerId);
                    var eventBuilder = new Android.Gms.Analytics.HitBuilders.EventBuilder()
                        .SetCategory(key)
                        .SetAction(value)
                        .SetLabel(label)
                        .SetValue((long)param);
                    tracker.Send(eventBuilder.Build());
                }
            }
            catch
            {
            }
        }

        public void SendEvent(string key, string value, string label = "", int param = 0)
        {
            // Every failure is swallowed, including a null context, so analytics never breaks the
            // caller. The Google Analytics hit is sent before the AppsFlyer part, so it stays sent
            // even if AppsFlyer throws.
            try
            {
                var tracker = GoogleAnalytics.GetInstance(LpFrontend.Context).NewTracker(DefaultTrackerId);
                var eventBuilder = new Android.Gms.Analytics.HitBuilders.EventBuilder()
                    .SetCategory(key)
                    .SetAction(value)
                    .SetLabel(label)
                    .SetValue((long)param);
                tracker.Send(eventBuilder.Build());

                // An event goes to AppsFlyer only when a developer key is configured and the key
                // is listed in Analytics.AppsFlyerKeys. Every other event goes to Google Analytics
                // alone.
                if (!string.IsNullOrEmpty(GoogleAnalyticas.AppsFlyerDeveloperKey) &&
                    Analytics.AppsFlyerKeys.Contains(key))
                {
                    var eventValue = new Dictionary<string, Java.Lang.Object>
                    {
                        {AFInAppEventParameterName.CustomerUserId, new Java.Lang.String(Engine.Instance.Model.PublicId.ToString())}                        
                    };

                    // The city is attached only when the model asks for one and a city id above
                    // zero is selected. Otherwise the event carries the customer id alone.
                    if (Engine.Instance.Model.ShouldAskCity() && Engine.Instance.Model.SelectedCityId > 0)
                    {
                        var cityName = "";
                        // The same SelectedCityId is looked up in Cities or in Districts,
                        // depending on IsOldMulticityFeature.
                        if (Engine.Instance.IsOldMulticityFeature)
                        {
                            cityName = Engine.Instance.Model.Cities
                                .FirstOrDefault(arg => arg.Id == Engine.Instance.Model.SelectedCityId).Name;
                        }
                        else
                        {
                            cityName = Engine.Instance.Model.Districts
                                .FirstOrDefault(arg => arg.Id == Engine.Instance.Model.SelectedCityId).Name;
                        }

                        eventValue.Add(AFInAppEventParameterName.City, new Java.Lang.String(cityName));
                    }

                    // A listed key that matches no case below builds the parameters but sends
                    // nothing to AppsFlyer.
                    switch (key)
                    {
                        case "REGISTRATION_COMPLETED":
                            AppsFlyerLib.Instance.TrackEvent(LpFrontend.Context,
                                AFInAppEventType.CompleteRegistration, eventValue);
                            break;
                        case "POSITION_WAS_ADDED":
                            // For add-to-cart, label carries the content id.
                            eventValue.Add(AFInAppEventParameterName.ContentId,
                                new Java.Lang.String(label));
                            AppsFlyerLib.Instance.TrackEvent(LpFrontend.Context,
                                AFInAppEventType.AddToCart, eventValue);
                            break;
                        case "SUBMIT_ORDER":
                            // For checkout and purchase, value carries the order id and label
                            // carries the price, so callers must pass them in that order.
                            eventValue.Add(AFInAppEventParameterName.OrderId,
                                new Java.Lang.String(value));
                            eventValue.Add(AFInAppEventParameterName.Price, new Java.Lang.String(label));
                            AppsFlyerLib.Instance.TrackEvent(LpFrontend.Context,
                                AFInAppEventType.InitiatedCheckout, eventValue);
                            break;
                        case "ORDER_COMPLETED":
                            eventValue.Add(AFInAppEventParameterName.OrderId,
                                new Java.Lang.String(value));
                            eventValue.Add(AFInAppEventParameterName.Price, new Java.Lang.String(label));
                            AppsFlyerLib.Instance.TrackEvent(LpFrontend.Context,
                                AFInAppEventType.Purchase, eventValue);
                            break;
                    }
                }
            }
            catch
            {
            }
        }

        public void SendEventForPartnerId(string key, string value, string trackingAccount, string label = "", int param = 0)
        {
            try
            {
                // The hit goes to the tracking account passed in, not to the default tracker id.
                var tracker = GoogleAnalytics.GetInstance(LpFrontend.Context).NewTracker(trackingAccount);
                var eventBuilder = new Android.Gms.Analytics.HitBuilders.EventBuilder()
                    .SetCategory(key)
                    .SetAction(value)
                    .SetLabel(label)
                    .SetValue((long)param);
                tracker.Send(eventBuilder.Build());
            }
            catch
            { }
        }

        public void SetValue(int type, string value)
        {
            try
            {
                var tracker = GoogleAnalytics.GetInstance(LpFrontend.Context).NewTracker(DefaultTrackerId);
                var eventBuilder = new Android.Gms.Analytics.HitBuilders.EventBuilder();
                // type is the custom dimension index. The hit is an event carrying only that
                // dimension, with no category or action.
                eventBuilder.SetCustomDimension(type, value);
                tracker.Send(eventBuilder.Build());
            }
            catch
            {
            }
        }

        public void SetValueForPartnerId(int type, string value, string trackingAccount)
        {
            try
            {
                var tracker = GoogleAnalytics.GetInstance(LpFrontend.Context).NewTracker(trackingAccount);
                var eventBuilder = new Android.Gms.Analytics.HitBuilders.EventBuilder();
                eventBuilder.SetCustomDimension(type, value);
                tracker.Send(eventBuilder.Build());
            }
            catch
            {
            }
        }

        public void TrackPage(string screen)
        {
            try
            {
                var tracker = GoogleAnalytics.GetInstance(LpFrontend.Context).NewTracker(DefaultTrackerId);
                var eventBuilder = new Android.Gms.Analytics.HitBuilders.ScreenViewBuilder();
                // The screen view is reported under the name set on the tracker, since the builder
                // itself carries no screen name.
                tracker.SetScreenName(screen);
                tracker.Send(eventBuilder.Build());
            }
            catch
            {
            }
        }
        public void TrackPageForPartnerId(string screen, string trackingAccount)
        {
            try
            {
                var tracker = GoogleAnalytics.GetInstance(LpFrontend.Context).NewTracker(trackingAccount);
                var eventBuilder = new Android.Gms.Analytics.HitBuilders.ScreenViewBuilder();
                tracker.SetScreenName(screen);
                tracker.Send(eventBuilder.Build());
            }
            catch
            {}
        }
    }
}
