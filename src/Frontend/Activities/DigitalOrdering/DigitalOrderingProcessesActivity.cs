/*
 * Lets the user pick how to order, then where, and starts an order from that choice. OnCreate puts
 * one radio button per process in the group. ShowProcess swaps in either the delivery layout
 * (address search and place buttons) or the pickup layout (one button per outlet). It also records
 * the chosen process and the place container, which SearchAddress, ShowPlaces and OnPlaceSelected
 * then use, so it must run before them. A delivery place goes through FindDistrict and the
 * recent-address list before StartOrder. An outlet button goes straight to StartOrder.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Utils.i18n;
using TorriDor;
using TorriDor.Modules.DigitalOrdering;
using TorriDor.Modules.DigitalOrdering.Tasks;
using TorriDor.Utils;

namespace Frontend.Activities.DigitalOrdering
{
    /// <summary>
    /// Start of an order: how to order (delivery, take-out, eat-in), then the outlet, or for
    /// delivery the address (a recent one or one found by the search) whose district is the zone.
    /// The order is created for that zone and the zone's menu is shown.
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DigitalOrderingProcessesActivity : BaseActivity
    {
        /// <summary>
        /// A copy of the engine's sorted list; OnPlaceSelected checks it for any non-delivery
        /// process to choose the popup text.
        /// </summary>
        private List<DOProcess> _processes;
        /// <summary>
        /// Set on every ShowProcess; the search callback compares against it and drops results that
        /// arrive after the user switched to another process.
        /// </summary>
        private DOProcess _selectedProcess;
        private ViewGroup _container;
        /// <summary>
        /// Points into whichever layout ShowProcess inflated last, so it is reassigned on each
        /// switch.
        /// </summary>
        private ViewGroup _placeContainer;
        /// <summary>
        /// Null while a pickup process is shown; only the delivery layout's search button leads to
        /// SearchAddress, which reads it.
        /// </summary>
        private EditText _addressInput;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_process_chooser);

            SupportActionBar.Title = LpBackend.Instance.DOEngine.ProcessesTitle;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _container = FindViewById<ViewGroup>(Resource.Id.fragment_container);

            _processes = new List<DOProcess>(LpBackend.Instance.DOEngine.SortedProcesses);
            var processGroup = FindViewById<RadioGroup>(Resource.Id.radio_group);
            foreach (var process in _processes)
            {
                var processButton = new RadioButton(this) { Text = process.Title };
                // Each button's handler is bound to its own process.
                var selectedProcess = process;
                processButton.Click += (sender, args) => ShowProcess(selectedProcess);
                processGroup.AddView(processButton);
            }

            // With one way to order there is nothing to choose.
            if (_processes.Count == 1)
            {
                ((RadioButton)processGroup.GetChildAt(0)).Checked = true;
                // Setting Checked in code does not raise Click, so the only process is shown
                // directly.
                ShowProcess(_processes[0]);
            }
        }

        public override ApplicationScreenType GetCurrentScreenType()
        {
            return ApplicationScreenType.DOProcessesScreen;
        }

        private void ShowProcess(DOProcess process)
        {
            _selectedProcess = process;
            // Removes the previous process's layout. Inflate with attachToRoot true attaches the
            // new one and returns the container, so the FindViewById calls below search inside it.
            _container.RemoveAllViews();

            if (process.Type == DOProcess.ProcessTypes.Delivery)
            {
                var view = LayoutInflater.Inflate(Resource.Layout.fragment_do_delivery_initial, _container, true);
                view.FindViewById<TextView>(Resource.Id.process_description).Text = process.Description;
                _placeContainer = view.FindViewById<ViewGroup>(Resource.Id.place_container);
                _addressInput = view.FindViewById<EditText>(Resource.Id.address_input);
                _addressInput.Hint = I18N.ADDRESS;
                var searchButton = view.FindViewById<Button>(Resource.Id.search_button);
                searchButton.Text = I18N.GO;
                searchButton.Click += (sender, args) => SearchAddress();

                // Before a search the recent addresses are offered.
                ShowPlaces(LpBackend.Instance.DOEngine.LastDeliveryPlaces);
            }
            else
            {
                var view = LayoutInflater.Inflate(Resource.Layout.fragment_do_takeout_initial, _container, true);
                view.FindViewById<TextView>(Resource.Id.process_description).Text = process.Description;
                _placeContainer = view.FindViewById<ViewGroup>(Resource.Id.place_container);
                _addressInput = null;

                // A process with null Outlets shows no buttons.
                foreach (var outlet in process.Outlets ?? new List<DOOutlet>())
                {
                    var outletButton = new Button(this) { Text = outlet.Name + "\n" + outlet.Address };
                    var selectedOutlet = outlet;
                    // A pickup order carries the process and outlet ids but no address or
                    // district.
                    outletButton.Click += (sender, args) => StartOrder(new DOOrder(process.Id, selectedOutlet.Id));
                    _placeContainer.AddView(outletButton);
                }
            }
        }

        /// <summary>
        /// The recent addresses that match are shown at once, the geocoder's results when they
        /// arrive.
        /// </summary>
        private void SearchAddress()
        {
            HideSoftKeyboard();
            // The process is captured at the time of the search, so late results can be matched
            // against the current selection.
            var process = _selectedProcess;
            // The callback touches views, so it is marshalled with RunOnUiThread; a null input is
            // sent as an empty string.
            var places = LpBackendUtils.GetLocationSearchResults(process, _addressInput.Text ?? "", found => RunOnUiThread(() =>
            {
                if (_selectedProcess == process)
                {
                    ShowPlaces(found);
                }
            }));
            ShowPlaces(places);
        }

        private void ShowPlaces(List<Place> places)
        {
            // Every call replaces all buttons, so the geocoder's results replace the recent
            // matches shown at first.
            _placeContainer.RemoveAllViews();
            // The buttons are built from a copy of the list.
            foreach (var place in places.ToList())
            {
                var placeButton = new Button(this) { Text = place.Address };
                var selectedPlace = place;
                placeButton.Click += (sender, args) => OnPlaceSelected(selectedPlace);
                _placeContainer.AddView(placeButton);
            }
        }

        /// <summary>
        /// The district is the one whose zip codes hold the address's zip, else the one whose
        /// polygon holds the address. An address outside every district cannot be delivered to.
        /// </summary>
        private void OnPlaceSelected(Place place)
        {
            var district = FindDistrict(_selectedProcess, place);
            if (district == null)
            {
                // For example, with delivery and take-out processes the message suggests pickup;
                // with delivery only it says there is no alternative.
                bool hasPickup = _processes.Any(process => process.Type != DOProcess.ProcessTypes.Delivery);
                LpBackend.Instance.Frontend.ShowPopup(hasPickup ? I18N.ORDERING_PLACE_NOT_AVAILABLE_SELECT_PICKUP : I18N.ORDERING_PLACE_NOT_AVAILABLE_NO_PICKUP);
                return;
            }

            var lastPlaces = LpBackend.Instance.DOEngine.LastDeliveryPlaces;
            // Compares by address text only. A new address goes to the front, while an address
            // already in the list keeps its position and is not duplicated.
            if (lastPlaces.All(lastPlace => lastPlace.Address != place.Address))
            {
                lastPlaces.Insert(0, place);
            }
            // A delivery order carries the address and the district id instead of an outlet.
            StartOrder(new DOOrder(_selectedProcess.Id, place.Address, district.Id));
        }

        private static DODistrict FindDistrict(DOProcess process, Place place)
        {
            var districts = process.Districts ?? new List<DODistrict>();
            int zip;
            // A null or non-numeric zip fails TryParse and goes straight to the polygon test.
            // "01234" parses to 1234.
            if (int.TryParse(place.Zip, out zip))
            {
                // When several districts list the zip, the first in list order wins, even if
                // another's polygon holds the point.
                var byZip = districts.FirstOrDefault(district => district.ZipCodes != null && district.ZipCodes.Contains(zip));
                if (byZip != null)
                {
                    return byZip;
                }
            }
            // Districts with null Points are skipped; when no polygon matches, the result is null.
            return districts.FirstOrDefault(district => district.Points != null && district.IsPointInPolygon(district.Points, place));
        }

        /// <summary>
        /// The menu belongs to the zone, so the menu kept for another zone is dropped first.
        /// </summary>
        private async void StartOrder(DOOrder order)
        {
            // As an async void method it returns to the click handler at the await, and nothing
            // waits for the menu.
            var engine = LpBackend.Instance.DOEngine;
            engine.CurrentOrder = order;
            engine.ResetVersion();
            DOCache.SaveMenu();
            await engine.UpdateAndShowMenu();
        }
    }
}
