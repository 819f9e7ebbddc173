/*
 * Lets the user pick an outlet for feedback by searching names and addresses. OnCreate lists all
 * backend outlets. Every change of the search text builds a new adapter over the ranked list from
 * SetCorrectSearchList. Tapping a row looks the outlet up by name, hands it to the static
 * FeedbackMainFragment field and finishes the activity. That static field is read whenever an
 * adapter is built, so callers set it before starting the activity.
 */
using Android.App;
using Android.Content.PM;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;
using com.syvetor.partner.fenlenex;
using Frontend;
using Frontend.Activities.Common;
using Frontend.Helpers;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Widget;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary;
using TorriDor;
using System;
using System.Linq;
using Android.Graphics;
using BackendLibrary.Utils;
using BackendLibrary.Utils.i18n;

namespace Modules.Feedback
{
    [Activity(Theme = "@style/SyveTorSecondaryTheme",
        ScreenOrientation = ScreenOrientation.Portrait,
        LaunchMode = LaunchMode.SingleTop,
        WindowSoftInputMode = SoftInput.AdjustResize)]
    public class FeedbackSearchActivity : BaseActivity
    {
        private SearchAdapter _outletsAdapter;
        /// <summary>
        /// This static field is set from outside, and each SearchAdapter captures its value when
        /// constructed. A row click calls SetSelectedOutlet on it.
        /// </summary>
        public static FeedbackMainFragment FeedbackMainFragment;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.FragmentContainerLayout);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            List<Outlet> outlets = LpBackend.Instance.Outlets;
			

            var recyclerView = FindViewById<RecyclerView>(Resource.Id.list);
            // The first adapter shows the full, unfiltered backend list.
            _outletsAdapter = new SearchAdapter(outlets, this, FeedbackMainFragment);
            _outletsAdapter.HasStableIds = true;
            recyclerView.HasFixedSize = true;
            var layoutManager = new LinearLayoutManager(this);
            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.AddItemDecoration(new ApplicationCardsItemDecorator(this));
            recyclerView.SetAdapter(_outletsAdapter);
            _outletsAdapter.Update();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.action_search_menu, menu);

            var searchView = MenuItemCompat.GetActionView(menu.FindItem(Resource.Id.search_menu_edittext)) as Android.Support.V7.Widget.SearchView;
            // An unlimited MaxWidth lets the expanded search field span the whole action bar.
            searchView.MaxWidth = Int32.MaxValue;

            if (searchView != null)
            {
                searchView.Focusable = true;
                // Opening the view expanded and focused lets typing start without tapping the
                // search icon first.
                searchView.Iconified = false;
                searchView.RequestFocusFromTouch();
                searchView.QueryHint = I18N.FEEDBACK_SEARCH_PLACEHOLDER;
                // Each text change creates and installs a fresh adapter over the new list instead
                // of updating the existing one. The whole list is therefore rebuilt on every
                // keystroke.
                searchView.QueryTextChange += (sender, args) =>
                {
                    List<Outlet> newOutlets = SetCorrectSearchList(args.NewText);
                    _outletsAdapter = new SearchAdapter(newOutlets, this, FeedbackMainFragment);
                    var recyclerView = FindViewById<RecyclerView>(Resource.Id.list);
                    recyclerView.SetAdapter(_outletsAdapter);
                    _outletsAdapter.Update();
                };
            }
            return true;
        }

        /// <summary>
        /// Null, empty or whitespace text returns every outlet unfiltered. Otherwise the result has
        /// three tiers, each sorted by name. First come names starting with the text in any case.
        /// Next come the remaining names containing the text with its first letter capitalised or
        /// fully upper-cased. Last come remaining outlets whose address contains the capitalised
        /// text. Outlets in no tier are dropped.
        /// </summary>
        private List<Outlet> SetCorrectSearchList(string text)
        {
            // ToList copies the backend list, so the Remove calls below don't alter LpBackend's
            // outlets.
            List<Outlet> outlets = LpBackend.Instance.Outlets.ToList();

            if (!String.IsNullOrWhiteSpace(text))
            {
                // Only spaces are trimmed, so other leading or trailing whitespace stays part of
                // the query.
                text = text.Trim(' ');
                var outletWithOrigin = new List<Outlet>();
                outletWithOrigin.AddRange(outlets.Where(outlet => outlet.Name.ToLower().StartsWith(text.ToLower())));
                foreach (var outlet in outletWithOrigin)
                {
                    outlets.Remove(outlet);
                }

                var outletWithFirstLetterBig = new List<Outlet>();
                // For "pizza" this gives "Pizza", and the check also tries "PIZZA". A name "Pizza
                // Corner" lands in tier one, "Best Pizza" in tier two, and an outlet with "Pizza"
                // only in its address in tier three.
                string big = char.ToUpper(text[0]) + text.Substring(1);
                outletWithFirstLetterBig.AddRange(outlets.Where(outlet => outlet.Name.Contains(big) || outlet.Name.Contains(big.ToUpper())));
                foreach (var outlet in outletWithFirstLetterBig)
                {
                    outlets.Remove(outlet);
                }

                var outletContains = new List<Outlet>();
                // The address tier checks only the capitalised form, case-sensitively, and not the
                // upper-case form.
                outletContains.AddRange(outlets.Where(outlet => outlet.Address.Contains(big)));

                List<Outlet> orderdList = new List<Outlet>();
                orderdList.AddRange(outletWithOrigin.OrderBy(outlet => outlet.Name));
                orderdList.AddRange(outletWithFirstLetterBig.OrderBy(outlet => outlet.Name));
                orderdList.AddRange(outletContains.OrderBy(outlet => outlet.Name));
                return orderdList;
            }
            return outlets;
        }

        private class SearchAdapter : UniversalRecyclerAdapter2<Outlet>
        {
            private List<Outlet> _outlets;
            private readonly FeedbackSearchActivity _parent;
            private readonly FeedbackMainFragment _feedbackMainFragment;

            public SearchAdapter(List<Outlet> outlets, FeedbackSearchActivity parent, FeedbackMainFragment feedbackMainFragment)
            {
                _outlets = outlets;
                _parent = parent;
                _feedbackMainFragment = feedbackMainFragment;
            }

            protected override IList<AdapterItem> GetAdapterItemList()
            {
                // A null list falls back to all backend outlets.
                if (_outlets == null)
                {
                    _outlets = LpBackend.Instance.Outlets;
                }

                return _outlets.Select(dataItem => new AdapterItem(dataItem, Resource.Layout.FeedbackSearchListItem)).ToList();
            }

            protected override void ProceedWithItem(AdapterViewHolder viewHolder, int itemType, Outlet dataItem)
            {
                Typeface typeface = FontsLoader.LoadTypeface(viewHolder.FindViewById<TextView>(Resource.Id.found_outlet_icon).Context, "icon_fonts.ttf");
                viewHolder.FindViewById<TextView>(Resource.Id.found_outlet_icon).SetTypeface(typeface, TypefaceStyle.Normal);
                // The row icon is this single character drawn in the icon font loaded above.
                viewHolder.FindViewById<TextView>(Resource.Id.found_outlet_icon).Text = "K";
                viewHolder.FindViewById<TextView>(Resource.Id.found_outlet_name).Text = dataItem.Name;
                // The name is stored as the tag, and the click handler finds the outlet by it.
                // With duplicate names, the first matching backend outlet is chosen.
                viewHolder.ItemView.SetTag(Resource.Id.found_outlet_id, dataItem.Name);
                // Detaching before attaching keeps a recycled view holder from collecting several
                // click handlers, which would otherwise fire repeatedly.
                viewHolder.ItemView.Click -= ItemViewOnClick;
                viewHolder.ItemView.Click += ItemViewOnClick;
            }

            private void ItemViewOnClick(object sender, EventArgs eventArgs)
            {
                var view = sender as View;
                var id = view.GetTag(Resource.Id.found_outlet_id);
                // FirstOrDefault passes null to the fragment if no outlet with that name exists
                // any more.
                _feedbackMainFragment.SetSelectedOutlet(LpBackend.Instance.Outlets.FirstOrDefault(outlet => outlet.Name == id.ToString()));
                _parent.Finish();
            }
        }
    }
}
