/*
 * Shows every outlet of a PosOnMapCard as a marker on a Google map, plus a details panel for the
 * tapped outlet with a way to get directions from the device's last known location. OnCreate
 * resolves the card from the CARD_ID extra, hides the panel and adds a map fragment. OnMapReady
 * adds the markers, records which outlet each marker id belongs to, widens a bounds builder and
 * frames the camera. A marker tap scrolls the camera and fills the panel through OnMarkerClicked,
 * which stores the chosen coordinates. The directions button passes a location-permission check,
 * connects a GoogleApiClient and, once connected, opens a maps URL from the last location to those
 * coordinates. _mResolvingError, kept across saved instance state, stops a second error resolution
 * from starting while one is pending.
 */
namespace Frontend.Activities
{
    using System;
    using Android.App;
    using Android.Content;
    using Android.Gms.Common;
    using Android.Gms.Common.Apis;
    using Android.Gms.Location;
    using Android.Gms.Maps;
    using Android.Gms.Maps.Model;
    using Android.Graphics;
    using Android.Locations;
    using Android.OS;
    using Android.Runtime;
    using Android.Support.V4.App;
    using Android.Text;
    using Android.Text.Method;
    using Android.Text.Style;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using BackendLibrary.LogFolder;
    using BackendLibrary.Utils.i18n;
    using BackendLibrary;
    using BackendLibrary.Backend.ModelFolder;
    using BackendLibrary.Backend.ModelFolder.Cards;
    using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
    using BackendLibrary.Backend.Utils.Messages;
    using Customviews;
    using TorriDor;
    using TorriDor.Utils;
    using LpAndroid;
    using System.Collections;
    using System.Collections.Generic;

    [Activity(Theme = "@style/SyveTorTheme",
        LaunchMode = global::Android.Content.PM.LaunchMode.SingleTop,
        ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait,
		ParentActivity = typeof(MainScreenActivity))]
	[MetaData("android.support.PARENT_ACTIVITY", Value = "frontend.activities.MainScreenActivity")]
	public class MapWithMarkersActivity : BaseActivity, 
                                          GoogleApiClient.IConnectionCallbacks,
                                          GoogleApiClient.IOnConnectionFailedListener, 
                                          IOnMapReadyCallback
    {
        #region Fields

        /// <summary>
        /// Built only in DoNavigate, so it stays null until the first directions request; OnStop
        /// disconnects it only when it exists.
        /// </summary>
        private GoogleApiClient _googleApiClient;
        private GoogleMap _map; // Might be null if Google Play services APK is not available

        private SupportMapFragment _mapFragment;
        private PosOnMapCard _card;
        /// <summary>
        /// Filled in AddMarkersToMap and built in OnMapReady. The card needs at least one outlet,
        /// because Build requires an included point and the close-together branch reads Outlets[0].
        /// </summary>
        private LatLngBounds.Builder _latLngBounds;
        /// <summary>
        /// Maps a marker Id to its Outlet, so MapOnMarkerClick can find the outlet behind a tapped
        /// marker.
        /// </summary>
        private Hashtable _outletsToMarkerAssociations;

        /// <summary>
        /// The directions destination: set by OnMarkerClicked and read by ProceedWithNavigation
        /// together with _selectedLongitude.
        /// </summary>
        private double _selectedLatitude;
        private double _selectedLongitude;
        /// <summary>
        /// The tapped marker's pixel position in the map view, set in MapOnMarkerClick just before
        /// OnMarkerClicked reads it to compute the camera scroll.
        /// </summary>
        private Android.Graphics.Point _clickedMarkerPoint;

        /// <summary>
        /// Request code for the resolution activity; OnActivityResult reacts only to this code.
        /// </summary>
        private const int REQUEST_RESOLVE_ERROR = 1001;
        /// <summary>
        /// Bundle key under which ShowErrorDialog passes the error code to the dialog fragment.
        /// </summary>
        private const string DIALOG_ERROR = "dialog_error";
        /// <summary>
        /// True while a resolution activity or an error dialog is outstanding; OnActivityResult and
        /// OnDialogDismissed clear it.
        /// </summary>
        private bool _mResolvingError = false;
        private Location _location;
        #endregion

        #region Methods
        /// <summary>
        /// first method called after starting.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A missing extra gives -1. The as-cast gives null when the card found is not a
            // PosOnMapCard.
            _card = LpBackend.Instance.GetCard(this.Intent.GetIntExtra("CARD_ID", -1)) as PosOnMapCard;
            _latLngBounds = new LatLngBounds.Builder();
            _outletsToMarkerAssociations = new Hashtable();

            SetContentView(Resource.Layout.MapAcitvity);
            Window.DecorView.SetBackgroundColor(Color.White);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true); // to display the home-As-up icon on the action bar and respond to is click with other actions instead of exiting the app


            // MAIN_SCREEN BUTTON
            NavigationButtons = FindViewById<NavigationButtonsView>(Resource.Id.navigation_buttons);
            // The buttons and the details card stay hidden until a marker is tapped.
            NavigationButtons.Visibility = ViewStates.Gone;
            FindViewById<View>(Resource.Id.on_map_card).Visibility = ViewStates.Gone;


            // A recreated activity keeps ignoring connection failures if a resolution started
            // before recreation is still pending.
            this._mResolvingError = savedInstanceState != null && savedInstanceState.GetBoolean(STATE_RESOLVING_ERROR, false);
            // Building the Map.


            GoogleMapOptions mapOptions = new GoogleMapOptions();
            mapOptions.InvokeZoomControlsEnabled(true);
            mapOptions.InvokeZoomGesturesEnabled(true);
            // Zoom controls and gestures are set through options because they must be set before
            // the fragment is created.
            _mapFragment = SupportMapFragment.NewInstance(mapOptions);

            Android.Support.V4.App.FragmentTransaction fragTransaction = this.SupportFragmentManager.BeginTransaction();
            fragTransaction.Add(Resource.Id.map_fragment_layout, _mapFragment);
            // The fragment is added asynchronously; GetMapAsync below calls OnMapReady once the
            // map exists.
            fragTransaction.Commit();
            
            _mapFragment.GetMapAsync(this);
        }

        public void OnMapReady(GoogleMap googleMap)
        {
            _map = googleMap;
            // The WITH_LOCATION extra defaults to false, so the my-location layer is shown only
            // when the caller asks for it.
            if (this.Intent.GetBooleanExtra("WITH_LOCATION", false))
            {
                _map.MyLocationEnabled = true;
            }

            AddMarkersToMap(googleMap);
            var bounds = _latLngBounds.Build();

            // Width and height of the outlet spread, in degrees. For example, outlets at (10.000,
            // 20.000) and (10.003, 20.004) give a width of 0.004, a height of 0.003 and a diagonal
            // of 0.005.
            var width = Math.Abs(bounds.Northeast.Longitude - bounds.Southwest.Longitude);
            var height = Math.Abs(bounds.Northeast.Latitude - bounds.Southwest.Latitude);

            var length = Math.Sqrt(width * width + height * height);
            CameraUpdate cameraUpdate;
            // A diagonal above 0.004 degrees fits all outlets into view. Smaller spreads, such as
            // a single outlet, where the length is 0, zoom to level 14 on the first outlet.
            if (length > 0.004)
            {
                var actionBarHeight = GetActionBarHeight();
                int heightGoogleMaps = LpBackend.Instance.PlatformConfiguration.GetScreenHeightPx();
                int widthGoogleMaps = LpBackend.Instance.PlatformConfiguration.GetScreenWidthPx();

                // 25 dip converted to pixels with the screen density; at density 2.0 this is 50
                // px.
                var searchBarHeight = Android.Util.TypedValue.ApplyDimension(ComplexUnitType.Dip, 25f, Resources.DisplayMetrics);
                // Map height is screen height minus action bar minus that margin, e.g. 1920 − 112
                // − 50 = 1758 px. Giving explicit sizes lets NewLatLngBounds work before the map
                // view has been laid out.
                var mapHeight = (int)(heightGoogleMaps - actionBarHeight - searchBarHeight);
                cameraUpdate = CameraUpdateFactory.NewLatLngBounds(bounds, widthGoogleMaps, mapHeight, Resources.GetDimensionPixelSize(Resource.Dimension.map_padding)); // offset from edges of the map};
            }
            else
            {
                var firstOutlet = _card.Outlets[0];
                cameraUpdate = CameraUpdateFactory.NewLatLngZoom((new LatLng(firstOutlet.Latitude, firstOutlet.Longitude)), 14f);
            }
            _map.AnimateCamera(cameraUpdate);

            
            // The info window is opened explicitly, then the details panel is filled for the same
            // marker.
            googleMap.MarkerClick += (sender, args) =>
            {
                args.Marker.ShowInfoWindow();
                this.MapOnMarkerClick(args.Marker);
            };
        }

        private void AddMarkersToMap(GoogleMap googleMap)
        {
            // One bitmap is decoded and turned into a descriptor for each outlet; it is recycled
            // only after every marker has been added.
            Bitmap defaultMaker = BitmapFactory.DecodeResource(this.Resources, Resource.Drawable.image_map_icon);
            foreach (var outlet in _card.Outlets)
            {
                // define default point by code
                var icon = BitmapDescriptorFactory.FromBitmap(defaultMaker);
                MarkerOptions markerOpt = new MarkerOptions().SetPosition(new LatLng(outlet.Latitude, outlet.Longitude)).SetIcon(icon).SetTitle(outlet.Name);
                Marker googleMarker = googleMap.AddMarker(markerOpt);
                _outletsToMarkerAssociations.Add(googleMarker.Id, outlet);
                _latLngBounds.Include(new Android.Gms.Maps.Model.LatLng(outlet.Latitude, outlet.Longitude));
            }
            defaultMaker.Recycle();
        }

        /// <summary>
        /// Renders a view that is not attached to a window into a bitmap the size of its measured
        /// dimensions, measuring and laying it out against the screen size first. The context must
        /// be an Activity because of the cast.
        /// </summary>
        public static Bitmap CreateDrawableFromView(Context context, View view)
        {
            DisplayMetrics displayMetrics = new DisplayMetrics();
            ((Activity)context).WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
            view.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            view.Measure(displayMetrics.WidthPixels, displayMetrics.HeightPixels);
            view.Layout(0, 0, displayMetrics.WidthPixels, displayMetrics.HeightPixels);
            view.BuildDrawingCache();
            Bitmap bitmap = Bitmap.CreateBitmap(view.MeasuredWidth,
                                                        view.MeasuredHeight, Bitmap.Config.Argb8888);

        	Canvas canvas = new Canvas(bitmap);
            view.Draw(canvas);
            return bitmap;
        }

        //show point info
        private void MapOnMarkerClick(Marker marker)
        {
            Projection projection = _map.Projection;
            // Reads the marker's screen point before any camera move, so the scroll in
            // OnMarkerClicked is relative to the current view.
            _clickedMarkerPoint = projection.ToScreenLocation(marker.Position);

            var clickedOutlet = (Outlet)_outletsToMarkerAssociations[marker.Id];
            OnMarkerClicked(_card, clickedOutlet.Latitude, clickedOutlet.Longitude, clickedOutlet.Name, clickedOutlet.Address, clickedOutlet.Phones, clickedOutlet.MetroStations, clickedOutlet.OpeningHours);
        }

        public void OnMarkerClicked(PosOnMapCard card, double latitude, double longitude, string name, string address, List<Phone> phones, List<string> metroStations, string openingHours)
        {
            NavigationButtons.Visibility = ViewStates.Visible;
            FindViewById<View>(Resource.Id.navigation_buttons_line).Measure(0, 0);
            FindViewById<View>(Resource.Id.on_map_card).Visibility = ViewStates.Visible;

            // Scrolls so the marker ends up centred horizontally and one third down the map. For
            // example, with a 1080×1500 map and a marker at (300, 1200), deltaY is 500 and the
            // scroll is (−240, 700), which moves the marker to (540, 500).
            var deltaY = (int)(_mapFragment.View.Height * 1f / 3f);
            var toMoveY = _clickedMarkerPoint.Y - deltaY;
            CameraUpdate cameraUpdate = CameraUpdateFactory.ScrollBy(_clickedMarkerPoint.X - _mapFragment.View.Width / 2, toMoveY);
            _map.AnimateCamera(cameraUpdate);
            // Close hides the panel and scrolls back only vertically, by the deltaY captured for
            // this tap. Get directions calls DoNavigate.
            NavigationButtons.SetButtons(I18N.CLOSE, new EventHandler((sender, args) =>
             {
                 FindViewById<View>(Resource.Id.on_map_card).Visibility = ViewStates.Gone;
                 NavigationButtons.Visibility = ViewStates.Gone;
                 CameraUpdate update = CameraUpdateFactory.ScrollBy(0, -1 * deltaY);
                 _map.AnimateCamera(update);
             }), I18N.GET_DIRECTIONS, new EventHandler(this.DoNavigate));

            this._selectedLatitude = latitude;
            this._selectedLongitude = longitude;
            // With a null name, the title keeps whatever text it had before, such as the
            // previously tapped outlet's name.
            if (name != null)
            {
                FindViewById<TextView>(Resource.Id.map_card_text_title).Text =  name;
            }

            if (address != null)
            {
                FindViewById<View>(Resource.Id.map_card_address_layout).Visibility = ViewStates.Visible;
                FindViewById<TextView>(Resource.Id.map_card_text_address).Text = address;
                var map_card_icon_address = FindViewById<TextView>(Resource.Id.map_card_icon_address);
                var fontsTypeface = Frontend.Helpers.FontsLoader.LoadTypeface(this, "icon_fonts.ttf");

                map_card_icon_address.SetTypeface(fontsTypeface, TypefaceStyle.Normal);
                map_card_icon_address.Text = "K";
            }
            else
            {
                FindViewById<View>(Resource.Id.map_card_address_layout).Visibility = ViewStates.Gone;
            }

            if (metroStations != null && metroStations.Count > 0)
            {
                FindViewById<View>(Resource.Id.map_card_metro_stations_view).Visibility = ViewStates.Visible;
                // Builds the same result as joining all stations with newlines, e.g. ["A", "B",
                // "C"] becomes "A\nB\nC".
                var metroTxt = "";
                for (int i = 0; i < metroStations.Count; i++)
                    if (i == 0)
                        metroTxt = metroStations[i];
                    else metroTxt = string.Join("\n", metroTxt, metroStations[i]);
                FindViewById<TextView>(Resource.Id.map_card_text_metro_stations).Text = metroTxt;
                var map_card_icon_metro_stations = FindViewById<TextView>(Resource.Id.map_card_icon_metro_stations);
                var fontsTypeface = Frontend.Helpers.FontsLoader.LoadTypeface(this, "icon_fonts.ttf");

                map_card_icon_metro_stations.SetTypeface(fontsTypeface, TypefaceStyle.Normal);
                map_card_icon_metro_stations.Text = "N";
            }
            else
            {
                FindViewById<View>(Resource.Id.map_card_metro_stations_view).Visibility = ViewStates.Gone;
            }

            // phones must not be null. The phone rows are rebuilt from scratch each time, since
            // RemoveAllViews clears the previous outlet's numbers.
            if (phones.Count > 0)
            {
                ViewGroup linearLayout = FindViewById<ViewGroup>(Resource.Id.map_card_text_phones);
                linearLayout.RemoveAllViews();
                FindViewById<View>(Resource.Id.map_card_phones_view).Visibility = ViewStates.Visible;

                var map_card_icon_phones = FindViewById<TextView>(Resource.Id.map_card_icon_phones);
                var fontsTypeface = Frontend.Helpers.FontsLoader.LoadTypeface(this, "icon_fonts.ttf");
                map_card_icon_phones.SetTypeface(fontsTypeface, TypefaceStyle.Normal);
                map_card_icon_phones.Text = "J";
                ContextThemeWrapper themeWrapper = new ContextThemeWrapper(this, Resource.Style.DefaultContentText);
                for (int i = 0; i < phones.Count; i++)
                {
                    TextView textView = new TextView(themeWrapper);
                    textView.SetLinkTextColor(Resources.GetColor(Resource.Color.BlackSky));

                    Phone phone = phones[i];
                    // Every number except the last gets a trailing newline. The span covers only
                    // the shown number, so for "123" at index 0 of 2 the text is "123\n" and the
                    // clickable range is 0..3.
                    string str = phone.PhoneToShow + (i == phones.Count - 1 ? "" : "\n");
                    SpannableString str2 = new SpannableString(str);
                    str2.SetSpan(new CallSpan(phone.PhoneToCall), 0, phone.PhoneToShow.Length, Android.Text.SpanTypes.Composing);
                    textView.Append(str2);
                    // A ClickableSpan receives taps only when the TextView uses
                    // LinkMovementMethod.
                    if (!(textView.MovementMethod is LinkMovementMethod) && textView.LinksClickable)
                    {
                        textView.MovementMethod = LinkMovementMethod.Instance;
                    }

                    linearLayout.AddView(textView);
                }
            }
            else
            {
                FindViewById<View>(Resource.Id.map_card_phones_view).Visibility = ViewStates.Gone;
            }


            // A null, empty or whitespace-only opening-hours value hides the row.
            if (!string.IsNullOrWhiteSpace(openingHours))
            {
                FindViewById<View>(Resource.Id.map_card_time_view).Visibility = ViewStates.Visible;
                var map_card_icon_time = FindViewById<TextView>(Resource.Id.map_card_icon_time);
                var fontsTypeface = Frontend.Helpers.FontsLoader.LoadTypeface(this, "icon_fonts.ttf");
                map_card_icon_time.SetTypeface(fontsTypeface, TypefaceStyle.Normal);
                map_card_icon_time.Text = "I";

                FindViewById<TextView>(Resource.Id.map_card_text_time).Text = openingHours;

            }
            else
            {

                FindViewById<View>(Resource.Id.map_card_time_view).Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// handles the home button of the action bar.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The button-press event is recorded for every menu item, before checking which item
            // was chosen.
            LpBackend.Instance.Analytics.GoogleAnalytics.BUTTON_PRESSED(
                ApplicationScreenType.PosOnMapCardScreen,
                I18N.GET_DIRECTIONS);
            int id = item.ItemId;
            // Home closes this activity instead of building a new parent, returning to the
            // activity below it in the task.
            if (id == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void DoNavigate(object sender, EventArgs eventArgs)
        {
            // The first callback connects a location client; the second shows the
            // can't-determine-location message on the UI thread. LpPermission.Location names the
            // permission checked.
            LpBackend.Instance.Frontend.DoWithPermissionCheck(() =>
            {
                // Each directions tap builds and connects a new client; a successful connection
                // reaches OnConnected and then ProceedWithNavigation.
                _googleApiClient = new GoogleApiClient.Builder(this)
                                                      .AddConnectionCallbacks(this)
                                                      .AddOnConnectionFailedListener(this)
                                                      .AddApi(LocationServices.API)
                                                      .Build();
                _googleApiClient.Connect();
            }, () =>
            {
                RunOnUiThread(() =>
                {
                     ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable, I18N.CANT_DETERMINE_LOCATION_CHECK_SETTINGS);
                });
            }, LpPermission.Location);
        }

        private void ProceedWithNavigation()
        {
            // The last known location is null when no location is cached, for example with
            // location turned off, and that case shows a message instead of opening the URL.
            var location = LocationServices.FusedLocationApi.GetLastLocation(_googleApiClient);

            if (location == null)
            {
                RunOnUiThread(() =>
                {
                    ApplicationMessage.CreateOkMessage(MessageLogicType.SorryFunctionUnvailable, I18N.CANT_DETERMINE_LOCATION_CHECK_SETTINGS);
                });
                return;
            }

            // Invariant culture keeps '.' as the decimal point. In a comma-decimal locale, 10.5
            // would otherwise become "10,5" and corrupt the comma-separated latitude,longitude
            // pair.
            LpFrontend.OpenUrl("http://maps.google.com/maps" +
                                 "?saddr=" + location.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + location.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                                 "&daddr=" + _selectedLatitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + _selectedLongitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        protected override void OnStop()
        {
            base.OnStop();
            // The check covers users who never asked for directions, since the client exists only
            // after DoNavigate.
            if (_googleApiClient != null)
            {
                _googleApiClient.Disconnect();
            }
        }

        #region GoogleApiClient.IConnectionCallbacks implementation

        public void OnConnected(Bundle connectionHint)
        {
            ProceedWithNavigation();
        }

        public void OnConnectionSuspended(int cause)
        {
        }

        #endregion

        #region GoogleApiClient.IOnConnectionFailedListener implementation
        public void OnConnectionFailed(ConnectionResult result)
        {
            // While a resolution or error dialog is pending, further failures are ignored.
            if (_mResolvingError)
            {
                // Already attempting to resolve an error.
                return;
            }

            if (result.HasResolution)
            {
                try
                {
                    _mResolvingError = true;
                    // The outcome returns through OnActivityResult with REQUEST_RESOLVE_ERROR.
                    result.StartResolutionForResult(this, REQUEST_RESOLVE_ERROR);
                }
                catch (IntentSender.SendIntentException)
                {
                    // There was an error with the resolution intent. Try again.
                    _googleApiClient.Connect();
                }
            }
            else
            { 
                // The flag stays true until OnDialogDismissed clears it, so repeated failures do
                // not stack dialogs.
                ShowErrorDialog(result.ErrorCode);
                _mResolvingError = true;
            }
        }

        /* Creates a dialog for an error message */
        private void ShowErrorDialog(int errorCode)
        {
            // Create a fragment for the error dialog
            SupportErrorDialogFragment dialogFragment = new SupportErrorDialogFragment();
            // Pass the error that should be displayed
            Bundle args = new Bundle();
            args.PutInt(DIALOG_ERROR, errorCode);
            dialogFragment.Arguments = args;
            dialogFragment.Show(this.SupportFragmentManager, "errordialog");
        }

        /* Called from ErrorDialogFragment when the dialog is dismissed. */
        public void OnDialogDismissed()
        {
            // Clears the flag so a later connection failure is handled again.
            _mResolvingError = false;
        }
        #endregion

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Reconnects only after a successful resolution, and only if the client is neither
            // connecting nor connected.
            if (requestCode == REQUEST_RESOLVE_ERROR)
            {
                _mResolvingError = false;
                if (resultCode == Result.Ok &&
                    !_googleApiClient.IsConnecting &&
                    !_googleApiClient.IsConnected)
                {
                    _googleApiClient.Connect();
                }
            }
        }

        private const string STATE_RESOLVING_ERROR = "STATE_RESOLVING_ERROR";


        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Saved so OnCreate can restore the flag when the activity is recreated.
            outState.PutBoolean(STATE_RESOLVING_ERROR, this._mResolvingError);
        }

        /// <summary>
        /// cllick span with number.
        /// </summary>
        internal class CallSpan : ClickableSpan
        {
            /// <summary>
            /// The number that is dialled, which can differ from the PhoneToShow text the span
            /// covers.
            /// </summary>
            private readonly string _phoneToCall;

            /// <summary>
            /// Initializes a new instance of the <see cref="CallSpan"/> class.
            /// </summary>
            public CallSpan(string phoneToCall)
            {
                _phoneToCall = phoneToCall;
            }

            /// <summary>
            /// handle onclick on a number.
            /// </summary>
            public override void OnClick(View widget)
            {
                // Tapping the number hands it to the frontend's call handling.
                LpBackend.Instance.Frontend.MakeCall(_phoneToCall);
            }
        }
        
        #endregion
    }
}
