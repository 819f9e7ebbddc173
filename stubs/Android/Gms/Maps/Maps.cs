// Stand-in of Android.Gms.Maps: no map is drawn; the camera and markers are kept as data, listed by the map view (id "map") and clicked by picking them on the device.
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public sealed class CameraUpdate : Java.Lang.Object
    {
        private readonly Func<CameraState, int, int, CameraState> _apply;

        internal CameraUpdate(Func<CameraState, int, int, CameraState> apply)
        {
            _apply = apply;
        }

        internal CameraState Apply(CameraState current, int width, int height)
        {
            return _apply(current, width, height);
        }
    }

    internal struct CameraState
    {
        public LatLng Target;
        public float Zoom;

        // Web-Mercator pixels per degree of longitude at this zoom (256 px tiles).
        public double PixelsPerDegree => 256.0 * Math.Pow(2, Zoom) / 360.0;
    }

    public sealed class CameraUpdateFactory : Java.Lang.Object
    {
        private const float MinZoom = 2f;
        private const float MaxZoom = 21f;

        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom)
        {
            return new CameraUpdate((current, w, h) => new CameraState { Target = latLng, Zoom = Clamp(zoom) });
        }

        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int width, int height, int padding)
        {
            return new CameraUpdate((current, w, h) =>
            {
                double lngSpan = Math.Max(bounds.Northeast.Longitude - bounds.Southwest.Longitude, 1e-9);
                double latSpan = Math.Max(bounds.Northeast.Latitude - bounds.Southwest.Latitude, 1e-9);
                double usableWidth = Math.Max(width - 2 * padding, 1);
                double usableHeight = Math.Max(height - 2 * padding, 1);
                double zoomX = Math.Log(usableWidth * 360.0 / (lngSpan * 256.0), 2);
                double zoomY = Math.Log(usableHeight * 360.0 / (latSpan * 256.0), 2);
                return new CameraState { Target = bounds.Center, Zoom = Clamp((float)Math.Min(zoomX, zoomY)) };
            });
        }

        public static CameraUpdate ScrollBy(float xPixel, float yPixel)
        {
            return new CameraUpdate((current, w, h) =>
            {
                double perDegree = current.PixelsPerDegree;
                var target = new LatLng(current.Target.Latitude - yPixel / perDegree, current.Target.Longitude + xPixel / perDegree);
                return new CameraState { Target = target, Zoom = current.Zoom };
            });
        }

        private static float Clamp(float zoom)
        {
            return Math.Max(MinZoom, Math.Min(MaxZoom, zoom));
        }
    }

    public sealed class GoogleMapOptions : Java.Lang.Object
    {
        internal bool ZoomControlsEnabled;
        internal bool ZoomGesturesEnabled = true;

        public GoogleMapOptions InvokeZoomControlsEnabled(bool enabled)
        {
            ZoomControlsEnabled = enabled;
            return this;
        }

        public GoogleMapOptions InvokeZoomGesturesEnabled(bool enabled)
        {
            ZoomGesturesEnabled = enabled;
            return this;
        }
    }

    public sealed class Projection : Java.Lang.Object
    {
        private readonly GoogleMap _map;

        internal Projection(GoogleMap map)
        {
            _map = map;
        }

        public Point ToScreenLocation(LatLng location)
        {
            var camera = _map.Camera;
            double perDegree = camera.PixelsPerDegree;
            int x = (int)Math.Round(_map.ViewWidth / 2.0 + (location.Longitude - camera.Target.Longitude) * perDegree);
            // Latitude is scaled linearly with the same pixels per degree as longitude, whereas
            // the real projection is Web-Mercator and stretches latitude away from the equator.
            // ScrollBy and NewLatLngBounds use the same linear scale.
            int y = (int)Math.Round(_map.ViewHeight / 2.0 - (location.Latitude - camera.Target.Latitude) * perDegree);
            return new Point(x, y);
        }
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        private readonly MapView _view;
        private int _nextMarkerId;

        internal GoogleMap(MapView view)
        {
            _view = view;
            Camera = new CameraState { Target = new LatLng(0, 0), Zoom = 2f };
        }

        internal CameraState Camera { get; private set; }

        internal readonly List<Marker> Markers = new List<Marker>();

        internal int ViewWidth => _view.Width;

        internal int ViewHeight => _view.Height;

        public event EventHandler<MarkerClickEventArgs> MarkerClick;

        /// <summary>
        /// This is only a flag shown by Describe; the real map needs a location permission, throws
        /// SecurityException without it, and draws the location layer.
        /// </summary>
        public bool MyLocationEnabled { get; set; }

        public Projection Projection => new Projection(this);

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker("m" + _nextMarkerId++, options);
            Markers.Add(marker);
            return marker;
        }

        public void AnimateCamera(CameraUpdate update)
        {
            // The new camera is applied at once; the real map animates towards it, and reads
            // during the animation would show in-between positions.
            Camera = update.Apply(Camera, ViewWidth, ViewHeight);
        }

        // A tap on a marker: the handler decides; unhandled, the map shows its info window and centres on it.
        internal bool ClickMarker(int index)
        {
            if (index < 0 || index >= Markers.Count)
            {
                return false;
            }
            var marker = Markers[index];
            foreach (var other in Markers)
            {
                if (other != marker)
                {
                    other.HideInfoWindow();
                }
            }
            var handler = MarkerClick;
            var args = new MarkerClickEventArgs(handler != null, marker);
            handler?.Invoke(this, args);
            if (!args.Handled)
            {
                marker.ShowInfoWindow();
                Camera = new CameraState { Target = marker.Position, Zoom = Camera.Zoom };
            }
            return true;
        }

        internal string Describe()
        {
            var c = CultureInfo.InvariantCulture;
            return "camera " + Camera.Target.Latitude.ToString("0.#####", c) + "," + Camera.Target.Longitude.ToString("0.#####", c)
                   + " zoom " + Camera.Zoom.ToString("0.#", c) + (MyLocationEnabled ? " [my location]" : "");
        }

        public class MarkerClickEventArgs : EventArgs
        {
            public MarkerClickEventArgs(bool handled, Marker marker)
            {
                Handled = handled;
                Marker = marker;
            }

            public bool Handled { get; set; }

            public Marker Marker { get; }
        }
    }

    // The map's view on the device: lists the markers as items; picking item n clicks marker n.
    internal sealed class MapView : FrameLayout
    {
        internal MapView(Context context) : base(context)
        {
            Id = context.Resources.GetIdentifier("map", "id", context.PackageName);
            Map = new GoogleMap(this);
        }

        internal GoogleMap Map { get; }

        protected internal override string DescribeState()
        {
            var state = base.DescribeState();
            var map = Map.Describe();
            return string.IsNullOrEmpty(state) ? map : state + " " + map;
        }

        protected internal override void DescribeItems(List<string> lines, int depth)
        {
            base.DescribeItems(lines, depth);
            var indent = new string(' ', 2 * (depth + 1));
            for (int i = 0; i < Map.Markers.Count; i++)
            {
                var marker = Map.Markers[i];
                lines.Add(indent + "[" + i + "] marker \"" + marker.Title + "\"" + (marker.IsInfoWindowShown ? " [info]" : ""));
            }
        }

        protected internal override bool PickItem(int position)
        {
            return Map.ClickMarker(position);
        }
    }

    public class SupportMapFragment : Android.Support.V4.App.Fragment
    {
        private readonly List<IOnMapReadyCallback> _waiting = new List<IOnMapReadyCallback>();
        private MapView _mapView;

        public SupportMapFragment()
        {
        }

        public static SupportMapFragment NewInstance(GoogleMapOptions options)
        {
            // The options are ignored, so zoom control and zoom gesture settings have no effect,
            // unlike the real fragment, which applies them to its map.
            return new SupportMapFragment();
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _mapView = new MapView(Activity);
            return _mapView;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            foreach (var callback in _waiting)
            {
                Deliver(callback);
            }
            _waiting.Clear();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            _mapView = null;
        }

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            if (_mapView == null)
            {
                _waiting.Add(callback);
            }
            else
            {
                Deliver(callback);
            }
        }

        private void Deliver(IOnMapReadyCallback callback)
        {
            var map = _mapView.Map;
            DeviceHost.Post(() => callback.OnMapReady(map));
        }
    }
}
