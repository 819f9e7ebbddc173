/*
 * City choice dialog for an application message. The radio list first shows the featured districts
 * with a button for the full list, or the full list straight away. When the message asks for it
 * and the location permission is granted, a location services client looks up the last known
 * location. The first district with a polygon that contains that location is then checked, and a
 * line reports the result. _shownDistricts always matches the radio buttons by index, and
 * GetSelectedAnswer turns the checked button into that district's id.
 */
using System.Collections.Generic;
using System.Linq;
using Android;
using Android.Content.PM;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder.Internal;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;
using Frontend.Helpers;

namespace Frontend.Fragments
{
	/// <summary>
	/// City (district) choice: the featured districts first with a button for the full list, and,
	/// when the location may be used, the district found from the device's location preselected.
	/// </summary>
	public class SmartSelectDistrictFragment : MessageCenterDialogFragment, ISmartSelectCityMessage,
		GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener
	{
		private ApplicationMessage _message;
		private TextView _messageView;
		private TextView _autoDetectionView;
		private RadioGroup _districtsList;
		private Button _fullListButton;
		/// <summary>
		/// Districts in the same order as the radio buttons in _districtsList; ShowDistricts
		/// replaces both together.
		/// </summary>
		private List<District> _shownDistricts = new List<District>();
		/// <summary>
		/// Non-null only while a connection is open or pending; OnConnected, OnConnectionFailed and
		/// OnDismiss clear it.
		/// </summary>
		private GoogleApiClient _googleApiClient;

		protected override Message ShownMessage => _message;

		public static SmartSelectDistrictFragment NewInstance(long messageId)
		{
			return NewInstance<SmartSelectDistrictFragment>(messageId);
		}

		public override void OnCreateDialogView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Only application messages can be shown here; any other message leaves the container
			// empty.
			_message = LpBackend.Instance.GetMessageById(Arguments.GetLong(Consts.MessageId)) as ApplicationMessage;
			if (_message == null)
			{
				return;
			}
			var elements = LayoutInflater.From(container.Context);
			SetTitle(_message.Title);
			Cancelable = _message.IsCancelable;

			_messageView = (TextView)elements.Inflate(Resource.Layout.messagebox_textview_element, container, false);
			_messageView.Text = string.IsNullOrEmpty(_message.Text) ? I18N.CHOOSE_YOUR_CITY : _message.Text;
			container.AddView(_messageView);

			_autoDetectionView = (TextView)elements.Inflate(Resource.Layout.messagebox_select_city_title, container, false);
			_autoDetectionView.Visibility = ViewStates.Gone;
			container.AddView(_autoDetectionView);

			_districtsList = (RadioGroup)elements.Inflate(Resource.Layout.messasgebox_single_choice_element, container, false);
			container.AddView(_districtsList);

			_fullListButton = (Button)elements.Inflate(Resource.Layout.messagebox_action_button, container, false);
			_fullListButton.Text = I18N.OTHER_CITY;
			_fullListButton.Click += (sender, args) => ShowFullDistrictsList(null);
			container.AddView(_fullListButton);

			var districts = _message.Districts ?? new List<District>();
			var featured = districts.Where(district => district.IsFeaturedDistrict()).ToList();
			// The short list is used only when some but not all districts are featured. For
			// example, 2 of 10 featured shows those 2 plus the button, while 0 or 10 of 10 shows
			// the full list and hides the button.
			if (featured.Count > 0 && featured.Count < districts.Count)
			{
				ShowDistricts(featured);
			}
			else
			{
				ShowFullDistrictsList(null);
			}

			// Detection is only started when both the message allows it and the permission is
			// already granted; the dialog does not ask for the permission.
			if (_message.AutoDetectLocation && CanAutoDetectLocation())
			{
				DetectLocation();
			}

			SetPositiveButton(_message.PositiveButtonText, (sender, args) => Answer(_message.OkButtonClicked));
			SetNegativeButton(_message.NegativeButtonText, (sender, args) => Answer(_message.CancelButtonClicked));
		}

		private void ShowDistricts(List<District> districts)
		{
			// The checked id is read before the buttons are removed, so a selection made in the
			// short list stays checked when the full list replaces it.
			var selectedId = GetSelectedAnswer();
			_districtsList.RemoveAllViews();
			_shownDistricts = districts;
			foreach (var district in districts)
			{
				_districtsList.AddView(new RadioButton(_districtsList.Context)
				{
					Text = district.Name,
					Checked = selectedId == district.Id.ToString()
				});
			}
		}

		private void SelectDistrict(District district)
		{
			// A detected district that is not in the featured list switches to the full list
			// first, so that the district's button exists.
			if (!_shownDistricts.Contains(district))
			{
				ShowFullDistrictsList(null);
			}
			((RadioButton)_districtsList.GetChildAt(_shownDistricts.IndexOf(district))).Checked = true;
		}

		public override void OnDismiss(Android.Content.IDialogInterface dialog)
		{
			// Closing the dialog while detection is pending drops the connection, and OnConnected
			// then finds no client and does nothing.
			if (_googleApiClient != null)
			{
				_googleApiClient.Disconnect();
				_googleApiClient = null;
			}
			base.OnDismiss(dialog);
		}

		public bool CanAutoDetectLocation()
		{
			return Activity != null && ContextCompat.CheckSelfPermission(Activity, Manifest.Permission.AccessFineLocation) == Permission.Granted;
		}

		public void DetectLocation()
		{
			_autoDetectionView.Visibility = ViewStates.Visible;
			_autoDetectionView.Text = I18N.AUTODETECT_CITY_PLEASE_WAIT;
			_googleApiClient = new GoogleApiClient.Builder(Activity)
				.AddConnectionCallbacks(this)
				.AddOnConnectionFailedListener(this)
				.AddApi(LocationServices.API)
				.Build();
			_googleApiClient.Connect();
		}

		public void OnConnected(Bundle connectionHint)
		{
			// The dialog was dismissed, or detection already finished, before the connection came
			// up.
			if (_googleApiClient == null)
			{
				return;
			}
			// The last known location may be null, for example when the device has none yet; the
			// text then says the city could not be detected.
			var location = LocationServices.FusedLocationApi.GetLastLocation(_googleApiClient);
			_googleApiClient.Disconnect();
			_googleApiClient = null;

			// The first district in the message's order that has any polygon containing the
			// location wins.
			var district = location == null ? null : (_message.Districts ?? new List<District>()).FirstOrDefault(candidate =>
				candidate.Polygons.Any(polygon => IsLocationInPolygon(polygon.DistrictPolygonPoints, location.Latitude, location.Longitude)));
			if (district != null)
			{
				SelectDistrict(district);
			}
			UpdateAutoDetectionCityText(district == null ? null : district.Name);
		}

		public void OnConnectionSuspended(int cause)
		{
		}

		public void OnConnectionFailed(ConnectionResult result)
		{
			LpLogger.LOG_W("Can't detect the location for the city choice: " + result);
			// The client is dropped so that OnDismiss does not disconnect it again.
			_googleApiClient = null;
			UpdateAutoDetectionCityText(null);
		}

		/// <summary>
		/// Ray casting over the polygon's vertices in their order.
		/// </summary>
		public bool IsLocationInPolygon(List<DistrictPolygonPoint> districtPolygonPoints, double latitude, double longitude)
		{
			// Vertices are sorted by Ordinal. A polygon with no points never runs the loop and
			// returns false.
			var points = districtPolygonPoints.OrderBy(point => point.Ordinal).ToList();
			var inside = false;
			// j trails i by one vertex, starting at the last one, so the closing edge from the
			// last vertex back to the first is tested as well.
			for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
			{
				// An edge counts when its ends lie on opposite sides of the location's longitude
				// and the location lies below the edge's latitude at that longitude. Such edges
				// never have equal longitudes, so the division is never by zero. For the square
				// (0,0),(0,10),(10,10),(10,0) and the point (5,5), only the edge from (10,0) to
				// (10,10) counts, so one flip gives inside.
				if ((points[i].Longitude > longitude) != (points[j].Longitude > longitude)
					&& latitude < (points[j].Latitude - points[i].Latitude) * (longitude - points[i].Longitude)
						/ (points[j].Longitude - points[i].Longitude) + points[i].Latitude)
				{
					inside = !inside;
				}
			}
			return inside;
		}

		public void UpdateAutoDetectionCityText(string name)
		{
			// The line is shown for both outcomes, replacing the waiting text that DetectLocation
			// put there.
			_autoDetectionView.Visibility = ViewStates.Visible;
			_autoDetectionView.Text = name == null
				? I18N.CANNOT_AUTODETECT_CITY_SELECT_FROM_LIST
				: I18N.IS_AUTODETECTED_CITY_CORRECT + ": " + name;
		}

		public void ShowFullDistrictsList(string text)
		{
			// A null text keeps the current message text.
			if (text != null)
			{
				_messageView.Text = text;
			}
			// Once the full list is shown, the button has nothing left to do.
			_fullListButton.Visibility = ViewStates.Gone;
			ShowDistricts(_message.Districts ?? new List<District>());
		}

		/// <summary>
		/// The id of the district checked, or null.
		/// </summary>
		public string GetSelectedAnswer()
		{
			// Both counts bound the loop, so a list and a buttons view of different lengths cannot
			// index past either one.
			for (int i = 0; i < _shownDistricts.Count && i < _districtsList.ChildCount; i++)
			{
				if (((RadioButton)_districtsList.GetChildAt(i)).Checked)
				{
					return _shownDistricts[i].Id.ToString();
				}
			}
			return null;
		}
	}
}
