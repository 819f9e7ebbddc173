/*
 * Runs the main screen: a two-column card list fed by MainScreenAdapter, with a navigation drawer
 * opened from the action bar. OnCreate first sets a per-type limit on the list's recycled-view
 * pool, then attaches the adapter, layout manager and drawer, and finally pre-inflates view
 * holders for the leading cards into that pool. OnStart reads the entry-type extra, removes it and
 * refreshes the whole list. OnResume restarts the engine and finishes the activity if the engine
 * is not running. Otherwise it registers for push messages when no device token is stored, tells
 * the backend the main screen is open and calls OnContentUpdated, which refreshes either the whole
 * list or one card's index, depending on the update bundle.
 */
namespace Frontend.Activities
{
	using System;
	using System.Linq;
	using Android.App;
	using Android.OS;
	using Android.Support.V4.Content;
	using Android.Support.V7.Widget;
	using Android.Views;
	using BackendLibrary;
	using BackendLibrary.Backend.EngineFolder;
	using BackendLibrary.Backend.ModelFolder;
	using BackendLibrary.Backend.ModelFolder.Cards;
	using BackendLibrary.LogFolder;
	using Modules.DigitalOrdering;
	using BackendLibrary.UserInterface;
	using Frontend.Helpers;
	using Java.Lang;
	using TorriDor.Utils;
	using LpAndroid;
	using LpAndroid.Frontend.Helpers;
	using Android.Gms.Common;
	using Android.Content;
	using Android.Content.PM;

	/// <summary>
	/// main screen activity with menu.
	/// </summary>
	[Activity(Theme = "@style/SyveTorTheme",
		LaunchMode = LaunchMode.SingleTop,
		ScreenOrientation = ScreenOrientation.Portrait,
		Exported = true)]
	public class MainScreenActivity : BaseActivity
    {
        /// <summary>
        /// These values travel as the int extra "SCREEN_ENTRING_TYPE" and are cast back in OnStart.
        /// Only FromSpecialCardValidationScreen triggers an action there; FromCardValidationScreen
        /// and Default pass through the switch untouched.
        /// </summary>
        public enum EntringType{
            Default = 0,
            FromSpecialCardValidationScreen = 1,
            FromCardValidationScreen = 2,
        }
		#region Fields
		
		private Android.Support.V4.Widget.DrawerLayout _mDrawerLayout;
		private Android.Support.V7.App.ActionBarDrawerToggle _mDrawerToggle;
		private MainScreenAdapter _mainScreenListAdapter;
		private Android.Support.V7.Widget.RecyclerView _mainScreenList; // ListView called carousel on a screen
        private MainScreenGridLayoutManager _layoutManager;
        /// <summary>
        /// Created in OnCreate against the card list. OnPause resets its auto-scrolling and
        /// ShowDoHintOnMainScreen shows its fragment.
        /// </summary>
        private DoMainScreenHintShower _doHintShower = null;
        /// <summary>
        /// Holds a meaningful value only during OnStart, which resets it to Default before
        /// returning.
        /// </summary>
        private EntringType _entringType;
		#endregion


		#region Methods
		/// <summary>
		/// call from android system on creation.
		/// </summary>
		protected override void OnCreate(Bundle bundle)
		{
		    base.OnCreate(bundle);           
		    Android.Util.Log.Error("[IPL]", "Continue executing OnCreate()");
            SetContentView(Resource.Layout.MainScreenActivity);
			
			this._showPointsAction = true; // this is should be default:)

			
			_mainScreenList = FindViewById<Android.Support.V7.Widget.RecyclerView>(Resource.Id.carousel);
			_mainScreenListAdapter = new MainScreenAdapter();
			// Must be set before SetAdapter below, because RecyclerView refuses to change
			// stable-id mode once the adapter has registered observers.
			_mainScreenListAdapter.HasStableIds = true;
			_mainScreenList.HasFixedSize = true;
            // Pool limits are applied before any holder is pooled, so PutViewHoldersInRecycler can
            // keep up to these counts instead of the pool's default per type.
            SetupRecyclerViewPool(_mainScreenList.GetRecycledViewPool());
            _mainScreenList.SetAdapter(_mainScreenListAdapter);

			// Two columns; the span-size lookup decides, per adapter position, how many of the two
			// columns each card occupies.
			_layoutManager = new MainScreenGridLayoutManager(this, 2);
		    _layoutManager.ScrollTopOffSet = Resources.GetDimensionPixelSize(Resource.Dimension.MainScreenListTopOffset);
            _layoutManager.SetSpanSizeLookup(new ApplicationCardsSpanSizeLookup(_mainScreenListAdapter));
            _mainScreenList.SetLayoutManager(_layoutManager);
            _mainScreenList.AddItemDecoration(new ApplicationCardsItemDecorator(this));

            _doHintShower = new DoMainScreenHintShower(this, _mainScreenList);
            
            _mDrawerLayout = FindViewById<Android.Support.V4.Widget.DrawerLayout>(Resource.Id.drawer_layout);
			_mDrawerToggle = new Android.Support.V7.App.ActionBarDrawerToggle(this, _mDrawerLayout, Resource.String.open, Resource.String.open);
			_mDrawerLayout.SetDrawerListener(_mDrawerToggle);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetHomeButtonEnabled(true);
			
			SupportActionBar.Title = LpBackend.Instance.ApplicationName;
            
            // Uses the image background only when the drawable resolves to a BitmapDrawable more
            // than 2 px tall. A non-bitmap drawable (the cast gives null) or a bitmap 1 or 2 px
            // high falls back to the plain CreamWhite color.
            var budleBackground = ContextCompat.GetDrawable (this, Resource.Drawable.bg_content_bottom) as Android.Graphics.Drawables.BitmapDrawable;
            if (budleBackground != null && budleBackground.Bitmap.Height > 2)
            {
                _mainScreenList.SetBackgroundResource(Resource.Drawable.bg_content);
            }
            else
            {
                _mainScreenList.SetBackgroundResource(Resource.Color.CreamWhite);
            }

            // Runs last, because CreateViewHolder needs the list as parent and the pool limits
            // must already be set.
            PutViewHoldersInRecycler();
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            Android.Util.Log.Error("[IPL]", "Continue executing OnPostCreate()");
            // Called after OnCreate and state restoration so the drawer icon matches whether the
            // drawer is open.
            _mDrawerToggle.SyncState();
        }

        /// <summary>
        /// Keys are the view-type ids the adapter uses; values are how many spare holders of that
        /// type the pool keeps. For example, if two no-image cards are pre-inflated, only one
        /// CardWithNoImageLayout holder stays and the second is dropped.
        /// </summary>
        private void SetupRecyclerViewPool(RecyclerView.RecycledViewPool recycler)
        {
            recycler.SetMaxRecycledViews(Resource.Id.RibbonSpecialCard, 1);
            recycler.SetMaxRecycledViews(Resource.Id.RibbonSocialCard, 1);
            recycler.SetMaxRecycledViews(Resource.Id.ReferralProgram, 10);
            recycler.SetMaxRecycledViews(Resource.Id.PeopleCounterLayout, 4);
            recycler.SetMaxRecycledViews(Resource.Id.MainScreenShowHelpCard, 10);

            recycler.SetMaxRecycledViews(Resource.Id.CardWithTinyIllustrationImageLayout, 16);
            recycler.SetMaxRecycledViews(Resource.Id.CardWithBigIllustrationImageLayout, 30);
            recycler.SetMaxRecycledViews(Resource.Id.PosOnMapCardLayout, 30);
            recycler.SetMaxRecycledViews(Resource.Id.CardWithTextImageLayout, 30);
            recycler.SetMaxRecycledViews(Resource.Id.CardWithNoImageLayout, 1);

        }

        /// <summary>
        /// For each of the leading cards, maps its main-screen type to a view id, inflates one
        /// holder and puts it in the pool, so the first layout can reuse holders instead of
        /// inflating while scrolling. The heap growth in KB is then logged.
        /// </summary>
        private void PutViewHoldersInRecycler()
        {
            // Only the first 30 cards are pre-inflated.
            var firstCards = LpBackend.Instance.GetMainScreenCards().Take(30);
		    #region Pre-inflated view holders
            // Used heap in KB is (total − free) / 1024 with integer division. For example,
            // 20,971,520 total and 10,485,760 free bytes give 10,240 KB.
            var usedRam = (Java.Lang.Runtime.GetRuntime().TotalMemory() - Java.Lang.Runtime.GetRuntime().FreeMemory()) / 1024;

            foreach (var mainScreenCard in firstCards)
            {
                RecyclerView.ViewHolder viewHolder = null; 
                var viewId = this._mainScreenListAdapter.GetViewIdByMainScreenElementType(
                    mainScreenCard.GetScreenCardType(ApplicationScreenType.MainScreen));
                // -1 means the adapter has no layout for this card type, so nothing is inflated
                // for it.
                if (viewId != -1)
                {
                   viewHolder = this._mainScreenListAdapter.CreateViewHolder(this._mainScreenList, viewId);
                   this._mainScreenList.GetRecycledViewPool().PutRecycledView(viewHolder);
                }
          }

            var usedRam2 = (Java.Lang.Runtime.GetRuntime().TotalMemory() - Java.Lang.Runtime.GetRuntime().FreeMemory()) / 1024;
            Android.Util.Log.Debug("[XX]", (usedRam2-usedRam) + " kb of ram used, and for all " + usedRam2);
		#endregion

        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			_mDrawerToggle.OnConfigurationChanged(newConfig);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// Pass the event to ActionBarDrawerToggle, if it returns
			// true, then it has handled the app icon touch event
			if (_mDrawerToggle.OnOptionsItemSelected(item))
			{
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}
				
		/// <summary>
		/// call from android system after start.
		/// </summary>
		protected override void OnStart()
		{
            base.OnStart();
            Android.Util.Log.Error("[IPL]", "Continue executing OnPostCreate()");
            // Remove the extra straight after use so a later OnStart with the same intent does not
            // run the exit handler twice.
            _entringType = (EntringType)Intent.GetIntExtra("SCREEN_ENTRING_TYPE", 0);
            Intent.RemoveExtra("SCREEN_ENTRING_TYPE");
            switch (_entringType)
            {
                case EntringType.FromSpecialCardValidationScreen:
                    LpBackend.Instance.OnExitFromBonusCardValidationScreen();
                    break;
            }
            _entringType = EntringType.Default;


            // An index of -1 asks the adapter for a whole-list refresh, the same as UpdateScreen
            // in OnContentUpdated.
            _mainScreenListAdapter.Update(-1);
        }

        /// <summary>
        /// used to update data on screen.
        /// </summary>
        protected override void OnContentUpdated(Bundle bundle)
        {
	        base.OnContentUpdated(null);
            int updateType = -1;
            if (bundle != null && bundle.ContainsKey("UPDATE_TYPE"))
                updateType = bundle.GetInt("UPDATE_TYPE");
            // Only UpdateScreen and UpdatePreviewImage cause a refresh; a null bundle leaves updateType at
            // -1, so OnResume's call returns here.
            if (updateType != Consts.UpdateScreen && updateType != Consts.UpdatePreviewImage)
                return;
            int cardId = bundle.GetInt("CARD_ID");
            // An update for a card the adapter has not loaded is ignored. For example, a preview
            // update for card 12 returns here if 12 is not in LoadedCardIds.
            if (bundle != null && bundle.ContainsKey("CARD_ID") && !_mainScreenListAdapter.LoadedCardIds.Contains(cardId))
                return;

	        var itemToBeUpdated = -1;
	        // Only UpdatePreviewImage targets a single card; UpdateScreen leaves the index at -1 and refreshes
	        // everything. If the card is not found, FindIndex also gives -1.
	        if (updateType == Consts.UpdatePreviewImage)
	        {
		        // Only AbstractCard elements can match; if no Id equals cardId, the result is -1
		        // and the whole list is refreshed.
		        itemToBeUpdated = LpBackend.Instance.GetMainScreenCards().FindIndex(element =>
			        element is AbstractCard && (element as AbstractCard).Id == cardId);
	        }

            _mainScreenListAdapter.Update(itemToBeUpdated);
		}

	    /// <summary>
	    /// call from android system after resuming.
	    /// </summary>
	    protected override void OnResume()
		{
            base.OnResume();
            
	        // Without a running engine, the activity closes and the engine restarts. The return
	        // skips push registration and the backend notification.
	        if (!Engine.IsRunning())
	        {
                Finish();
	            Engine.Instance.Restart();
                return;
            }
            GCMRegisterIfNeeded();


            GetKeyHash();
			// The current screen type is set before OnMainScreenOpened is called.
			LpFrontend.CurrentScreenType = BackendLibrary.ApplicationScreenType.MainScreen;
	        LpBackend.Instance.OnMainScreenOpened();

			SupportActionBar.Title = LpBackend.Instance.ApplicationName;
			OnContentUpdated(null);
            LpFrontend.DumpMemory();
        }

	    protected override void OnPause()
	    {
	        base.OnPause();
	        _doHintShower.ResetAutoScrolling();
	    }
		/// <summary>
		/// shows "Do" Hint in case
		/// if it is needed. (see code)
		/// </summary>
		public void ShowDoHintOnMainScreen()
        {	        
            _doHintShower.ShowDoHintFragment();            
        }

        public void ScrollToTop()
        {
	        // Jumps to adapter position 0 without a smooth-scroll animation.
	        _mainScreenList.ScrollToPosition(0);
        }

        /// <summary>
        /// Starts GcmRegistrationIntentService only when no device token is stored, the services
        /// package is installed and Play services report Success. A Java exception raised during
        /// the check is logged and also ends the method.
        /// </summary>
        public void GCMRegisterIfNeeded()
	    {
	        if (!string.IsNullOrEmpty(LpBackend.Instance.DeviceToken))
	        {
	            LpLogger.LOG_D("have device Token");
	            return;
	        }

	        try
	        {
		        // Short-circuits: the availability query is skipped when the package is missing.
		        if (!this.IsPackageInstalled("com.google.android.gsf") ||
		        GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this) != ConnectionResult.Success)
		        {
			        LpLogger.LOG_W("Google Play Services are not installed on device. Push service will not work.");
			        return;
		        }
	        }
	        catch (Java.Lang.Exception e)
	        {
		        LpLogger.LOG_W("Got an error trying to check weither is device compatible with GCM Service. " + e);
		        return;
	        }

            var intent = new Intent(this, typeof(GcmRegistrationIntentService));
            this.StartService(intent);
        }
		#endregion

    }
}
