// Stand-in of Android.Gms.Location: geofences are kept with their PendingIntent so the device can fire a transition; the fused location is a fixed point.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Runtime;

namespace Android.Gms.Location
{
    public static class Geofence
    {
        public const long NeverExpire = -1;
        public const int GeofenceTransitionEnter = 1;
        public const int GeofenceTransitionExit = 2;
        public const int GeofenceTransitionDwell = 4;
    }

    public interface IGeofence : IJavaObject
    {
        string RequestId { get; }
    }

    internal sealed class ParcelableGeofence : Java.Lang.Object, IGeofence
    {
        internal ParcelableGeofence(string requestId, double latitude, double longitude, float radius, long expirationDuration, int transitionTypes)
        {
            RequestId = requestId;
            Latitude = latitude;
            Longitude = longitude;
            Radius = radius;
            ExpirationDuration = expirationDuration;
            TransitionTypes = transitionTypes;
        }

        public string RequestId { get; }

        internal double Latitude { get; }

        internal double Longitude { get; }

        internal float Radius { get; }

        internal long ExpirationDuration { get; }

        internal int TransitionTypes { get; }

        public override string ToString()
        {
            return "Geofence[CIRCLE id:" + RequestId + " transitions:" + TransitionTypes + " " + Latitude + ", " + Longitude + " " + Radius + "m]";
        }
    }

    public sealed class GeofenceBuilder : Java.Lang.Object
    {
        private string _requestId;
        private double _latitude;
        private double _longitude;
        private float _radius;
        private bool _hasRegion;
        private long _expirationDuration;
        private int _transitionTypes;

        public GeofenceBuilder SetRequestId(string requestId)
        {
            _requestId = requestId;
            return this;
        }

        public GeofenceBuilder SetCircularRegion(double latitude, double longitude, float radius)
        {
            _latitude = latitude;
            _longitude = longitude;
            _radius = radius;
            _hasRegion = true;
            return this;
        }

        public GeofenceBuilder SetExpirationDuration(long durationMillis)
        {
            _expirationDuration = durationMillis;
            return this;
        }

        public GeofenceBuilder SetTransitionTypes(int transitionTypes)
        {
            _transitionTypes = transitionTypes;
            return this;
        }

        public IGeofence Build()
        {
            if (_requestId == null)
            {
                throw new ArgumentException("Request ID not set.");
            }
            if (_transitionTypes == 0)
            {
                throw new ArgumentException("Transitions types not set.");
            }
            if (!_hasRegion)
            {
                throw new ArgumentException("Geofence region not set.");
            }
            if (_expirationDuration == 0)
            {
                throw new ArgumentException("Expiration not set.");
            }
            return new ParcelableGeofence(_requestId, _latitude, _longitude, _radius, _expirationDuration, _transitionTypes);
        }
    }

    public class GeofenceStatusCodes : Java.Lang.Object
    {
        public const int GeofenceNotAvailable = 1000;
        public const int GeofenceTooManyGeofences = 1001;
        public const int GeofenceTooManyPendingIntents = 1002;

        public static string GetStatusCodeString(int statusCode)
        {
            switch (statusCode)
            {
                case GeofenceNotAvailable:
                    return "GEOFENCE_NOT_AVAILABLE";
                case GeofenceTooManyGeofences:
                    return "GEOFENCE_TOO_MANY_GEOFENCES";
                case GeofenceTooManyPendingIntents:
                    return "GEOFENCE_TOO_MANY_PENDING_INTENTS";
                case ConnectionResult.Success:
                    return "SUCCESS";
                default:
                    return "unknown status code: " + statusCode;
            }
        }
    }

    public class GeofencingRequest : Java.Lang.Object
    {
        public const int InitialTriggerEnter = 1;
        public const int InitialTriggerExit = 2;
        public const int InitialTriggerDwell = 4;

        internal GeofencingRequest(List<IGeofence> geofences, int initialTrigger)
        {
            Geofences = geofences;
            InitialTrigger = initialTrigger;
        }

        internal List<IGeofence> Geofences { get; }

        internal int InitialTrigger { get; }

        public sealed class Builder : Java.Lang.Object
        {
            private readonly List<IGeofence> _geofences = new List<IGeofence>();
            private int _initialTrigger = InitialTriggerEnter | InitialTriggerDwell;

            public Builder SetInitialTrigger(int initialTrigger)
            {
                _initialTrigger = initialTrigger;
                return this;
            }

            public Builder AddGeofences(IList<IGeofence> geofences)
            {
                if (geofences != null)
                {
                    _geofences.AddRange(geofences.Where(g => g != null));
                }
                return this;
            }

            public GeofencingRequest Build()
            {
                if (_geofences.Count == 0)
                {
                    throw new ArgumentException("No geofence has been added to this request.");
                }
                return new GeofencingRequest(new List<IGeofence>(_geofences), _initialTrigger);
            }
        }
    }

    public class GeofencingEvent : Java.Lang.Object
    {
        internal const string ExtraTransition = "com.google.android.location.intent.extra.transition";
        internal const string ExtraGeofenceList = "com.google.android.location.intent.extra.geofence_list";
        internal const string ExtraErrorCode = "gms_error_code";

        private GeofencingEvent(int errorCode, int transition, IList<IGeofence> triggering)
        {
            ErrorCode = errorCode;
            GeofenceTransition = transition;
            TriggeringGeofences = triggering;
        }

        public static GeofencingEvent FromIntent(Intent intent)
        {
            if (intent == null)
            {
                return null;
            }
            int errorCode = intent.GetIntExtra(ExtraErrorCode, -1);
            int transition = intent.GetIntExtra(ExtraTransition, -1);
            var ids = intent.GetStringArrayExtra(ExtraGeofenceList);
            // For an id that is no longer registered, a geofence at 0,0 with zero radius is built
            // from the id alone. The real event carries the triggering geofences themselves and
            // also a triggering location, which this stub does not offer.
            IList<IGeofence> triggering = ids?.Select(id => (IGeofence)LocationServices.Registered(id) ?? new ParcelableGeofence(id, 0, 0, 0, Geofence.NeverExpire, transition)).ToList();
            return new GeofencingEvent(errorCode, transition, triggering);
        }

        public bool HasError => ErrorCode != -1;

        public int ErrorCode { get; }

        public int GeofenceTransition { get; }

        public IList<IGeofence> TriggeringGeofences { get; }
    }

    public interface IFusedLocationProviderApi : IJavaObject
    {
        Android.Locations.Location GetLastLocation(GoogleApiClient client);
    }

    public interface IGeofencingApi : IJavaObject
    {
        PendingResult AddGeofences(GoogleApiClient client, GeofencingRequest geofencingRequest, PendingIntent pendingIntent);

        PendingResult RemoveGeofences(GoogleApiClient client, PendingIntent pendingIntent);
    }

    public static class LocationServices
    {
        // The device stands still at this point; nothing sets it.
        internal const double DeviceLatitude = 55.7558;
        internal const double DeviceLongitude = 37.6173;

        private static readonly object Lock = new object();
        private static readonly Dictionary<string, Registration> Zones = new Dictionary<string, Registration>();

        public static Api API { get; } = new Api("LocationServices.API");

        public static IFusedLocationProviderApi FusedLocationApi { get; } = new FusedLocationProvider();

        public static IGeofencingApi GeofencingApi { get; } = new GeofencingProvider();

        private sealed class Registration
        {
            public ParcelableGeofence Geofence;
            public PendingIntent PendingIntent;
            public DateTime Expires;
        }

        internal static ParcelableGeofence Registered(string requestId)
        {
            lock (Lock)
            {
                return Zones.TryGetValue(requestId, out var registration) ? registration.Geofence : null;
            }
        }

        // The device's "geofence enter|exit <zone>": sends the zone's PendingIntent with a GeofencingEvent.
        public static bool FireGeofence(string requestId, int transition)
        {
            Registration registration;
            lock (Lock)
            {
                if (!Zones.TryGetValue(requestId, out registration))
                {
                    return false;
                }
                if (registration.Expires < DateTime.UtcNow)
                {
                    Zones.Remove(requestId);
                    return false;
                }
            }
            if ((registration.Geofence.TransitionTypes & transition) == 0)
            {
                return false;
            }
            Send(registration.PendingIntent, transition, new[] { requestId });
            return true;
        }

        private static void Send(PendingIntent pendingIntent, int transition, string[] requestIds)
        {
            var fillIn = new Intent();
            fillIn.PutExtra(GeofencingEvent.ExtraTransition, transition);
            fillIn.PutExtra(GeofencingEvent.ExtraGeofenceList, requestIds);
            pendingIntent.Send(Application.Context, 0, fillIn);
        }

        private static double DistanceMeters(double lat1, double lon1, double lat2, double lon2)
        {
            const double earthRadius = 6371000;
            double dLat = (lat2 - lat1) * Math.PI / 180;
            double dLon = (lon2 - lon1) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                       + Math.Cos(lat1 * Math.PI / 180) * Math.Cos(lat2 * Math.PI / 180) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return earthRadius * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        private static void CheckConnected(GoogleApiClient client)
        {
            if (client == null || !client.IsConnected)
            {
                throw new InvalidOperationException("GoogleApiClient is not connected yet.");
            }
        }

        private sealed class FusedLocationProvider : Java.Lang.Object, IFusedLocationProviderApi
        {
            public Android.Locations.Location GetLastLocation(GoogleApiClient client)
            {
                CheckConnected(client);
                return new Android.Locations.Location("fused")
                {
                    Latitude = DeviceLatitude,
                    Longitude = DeviceLongitude,
                };
            }
        }

        private sealed class GeofencingProvider : Java.Lang.Object, IGeofencingApi
        {
            public PendingResult AddGeofences(GoogleApiClient client, GeofencingRequest geofencingRequest, PendingIntent pendingIntent)
            {
                // No permission or location-setting check is made here, and the stub never fails;
                // the real API needs ACCESS_FINE_LOCATION and can answer GeofenceNotAvailable, or
                // GeofenceTooManyGeofences above 100 geofences per app.
                CheckConnected(client);
                var entered = new List<string>();
                lock (Lock)
                {
                    foreach (ParcelableGeofence geofence in geofencingRequest.Geofences)
                    {
                        Zones[geofence.RequestId] = new Registration
                        {
                            Geofence = geofence,
                            PendingIntent = pendingIntent,
                            Expires = geofence.ExpirationDuration < 0 ? DateTime.MaxValue : DateTime.UtcNow.AddMilliseconds(geofence.ExpirationDuration),
                        };
                        bool inside = DistanceMeters(DeviceLatitude, DeviceLongitude, geofence.Latitude, geofence.Longitude) <= geofence.Radius;
                        // Only the Enter initial trigger is acted on. The real API also fires Exit
                        // when the device starts outside a fence with InitialTriggerExit, and
                        // fires Dwell after the loitering delay, but neither happens in this stub.
                        if (inside && (geofencingRequest.InitialTrigger & GeofencingRequest.InitialTriggerEnter) != 0
                            && (geofence.TransitionTypes & Geofence.GeofenceTransitionEnter) != 0)
                        {
                            entered.Add(geofence.RequestId);
                        }
                    }
                }
                if (entered.Count > 0)
                {
                    DeviceHost.Post(() => Send(pendingIntent, Geofence.GeofenceTransitionEnter, entered.ToArray()));
                }
                return new CompletedPendingResult(new Statuses(ConnectionResult.Success));
            }

            public PendingResult RemoveGeofences(GoogleApiClient client, PendingIntent pendingIntent)
            {
                CheckConnected(client);
                lock (Lock)
                {
                    // Matching is by PendingIntent equality, so every geofence added with an equal
                    // PendingIntent is removed, whatever request added it.
                    foreach (var id in Zones.Where(z => z.Value.PendingIntent.Equals(pendingIntent)).Select(z => z.Key).ToList())
                    {
                        Zones.Remove(id);
                    }
                }
                return new CompletedPendingResult(new Statuses(ConnectionResult.Success));
            }
        }
    }
}
