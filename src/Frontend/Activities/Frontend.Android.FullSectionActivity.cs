/*
 * Shows every card of one section in a two-column grid, with the section id taken from the
 * launching intent. OnCreate resolves the section, sets up the RecyclerView and its
 * FullSectionAdapter, and creates view holders for the first cards ahead of time so the first
 * layout can reuse them. The adapter fetches the section's cards from the backend each time it
 * builds its item list and records their ids. OnContentUpdated uses that id set to skip updates
 * about cards not shown here. OnStart asks the adapter to rebuild every time, so the list is
 * refreshed whenever the screen becomes visible again.
 */
using Android.App;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.UserInterface;
using Frontend.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content.PM;

namespace Frontend.Activities
{
    [Android.App.Activity(Theme = "@style/SyveTorTheme",
         LaunchMode = LaunchMode.SingleTask,
         ScreenOrientation = ScreenOrientation.Portrait,
         ParentActivity = typeof(MainScreenActivity))]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "frontend.activities.MainScreenActivity")]
    public class FullSectionActivity : BaseActivity
    {
        /// <summary>
        /// Section resolved from the intent in OnCreate; its Id also serves as the adapter's pack
        /// id.
        /// </summary>
        Section _section;

        RecyclerView _sectionContainer;

        FullSectionAdapter _fullSectionAdapter;

        protected override void OnCreate( Bundle bundle )
        {
            base.OnCreate( bundle );
            SetContentView( Resource.Layout.FullSectionActivity );

            SupportActionBar.SetDisplayHomeAsUpEnabled( true );

            // A missing extra yields -1, which is passed to GetSection unchanged.
            var sectionId = Intent.GetIntExtra( ApplicationConsts.SECTION_ID, -1 );

            _section = LpBackend.Instance.GetSection( sectionId );

            // The points action is turned off only when this section is the backend's offer
            // section; a null OfferSection always leaves it on.
            if( LpBackend.Instance.OfferSection != null && _section.Id == LpBackend.Instance.OfferSection.Id )
            {
                _showPointsAction = false;
            }
            else
            {
                _showPointsAction = true;
            }

            if( LpBackend.Instance.IsFeatureActive( ConstantsWeb.FEATURE_SHOW_SECTIONNAMES_ON_NAVIGATIONBAR ) )
            {
                SupportActionBar.Title = _section.HeaderText;
            }

            _sectionContainer = FindViewById<RecyclerView>( Resource.Id.sectionCardsContainerRoot );

            // The section id is handed over boxed as the pack id; GetAdapterItemList unboxes it
            // back to int.
            _fullSectionAdapter = new FullSectionAdapter( _section.Id );
            // Stable ids let RecyclerView match items across Update calls.
            _fullSectionAdapter.HasStableIds = true;

            _sectionContainer.HasFixedSize = true;

            // Set max recycled views
            _sectionContainer.GetRecycledViewPool().SetMaxRecycledViews( AdapterCards.HEADER_VIEW_ID, 1 );
            // Up to 20 normal card holders can be pooled, which is room for the at most eight
            // holders created ahead of time below.
            _sectionContainer.GetRecycledViewPool().SetMaxRecycledViews( AdapterCards.NORMAL_VIEW_ID, 20 );

            // Two spans per row; ApplicationCardsSpanSizeLookup decides for each item how many of
            // the two it takes.
            var layoutManager = new GridLayoutManager( this, 2 );
            layoutManager.SetSpanSizeLookup( new ApplicationCardsSpanSizeLookup( _fullSectionAdapter ) );

            _sectionContainer.SetLayoutManager( layoutManager );

            _sectionContainer.AddItemDecoration( new ApplicationCardsItemDecorator( this ) );
            _sectionContainer.SetAdapter( _fullSectionAdapter );

            // Only the first eight cards are used, so at most eight holders are created before the
            // first layout.
            IEnumerable<IMainScreenElement> firstCardElementsForFirstScreenCreation = LpBackend.Instance.GetFullSectionScreenCards( _section.Id ).Take( 8 );

            foreach( var element in firstCardElementsForFirstScreenCreation )
            {
                AdapterViewHolder viewHolderToPreLoad = null;

                // Each element's view type is resolved as it would be for the main screen; -1
                // means the adapter has no view type for it, and the element is skipped.
                int viewTypeToPreload = _fullSectionAdapter.GetViewIdByMainScreenElementType( element.GetScreenCardType( ApplicationScreenType.MainScreen ) );
                if( viewTypeToPreload != -1 )
                {
                    viewHolderToPreLoad = ( AdapterViewHolder )_fullSectionAdapter.CreateViewHolder( _sectionContainer,
                        viewTypeToPreload );

                    // Putting the new holder into the pool lets the first binding pass reuse it
                    // instead of inflating a view during layout.
                    _sectionContainer.GetRecycledViewPool().PutRecycledView( viewHolderToPreLoad );
                }
            }

            BitmapDrawable headerBitmapDrawable = Resources.GetDrawable( Resource.Drawable.nav_shadow_white ) as BitmapDrawable;
            // The background depends on whether the shadow drawable loads as a bitmap taller than
            // 2 pixels; otherwise, including when it is not a BitmapDrawable, the plain list
            // colour is used.
            if( headerBitmapDrawable != null && headerBitmapDrawable.Bitmap.Height > 2 )
            {
                _sectionContainer.SetBackgroundResource( Resource.Drawable.full_section_card_bg );
            }
            else
            {
                _sectionContainer.SetBackgroundResource( Resource.Color.coupon_list_bg_lp );
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            // The base update runs with no bundle, then the adapter rebuilds without any check, so
            // returning to the screen always fetches the section's cards again.
            base.OnContentUpdated();
            _fullSectionAdapter.Update( -1 );
        }

        protected override void OnContentUpdated( Bundle bundle = null )
        {
            base.OnContentUpdated();

            // Stays -1 when the bundle or its UPDATE_TYPE key is missing.
            int updateType = -1;

            if( bundle != null && bundle.ContainsKey( ApplicationConsts.UPDATE_TYPE ) )
            {
                updateType = bundle.GetInt( ApplicationConsts.UPDATE_TYPE );
            }

            // Update only full section if screen updated cards screen
            if( updateType != Consts.UpdateScreen
                && updateType != Consts.UpdatePreviewImage )
            {
                return;
            }

            // If updated card not on full section screen, return
            if( bundle != null && bundle.ContainsKey( ApplicationConsts.CARD_ID )
                && !_fullSectionAdapter.LoadedCardIds.Contains( bundle.GetInt( ApplicationConsts.CARD_ID ) ) )
            {
                return;
            }

            // Reached for a screen or preview-image update that names no card or names one in
            // LoadedCardIds; for example, an update for card 42 refreshes the list only if 42 is
            // one of this section's cards.
            _fullSectionAdapter.Update( -1 );
        }

        /// <summary>
        /// Adapter for the full-section screen; its items come from the backend's full-section
        /// cards for the section id passed in as pack id.
        /// </summary>
        public class FullSectionAdapter : ApplicationCardsAdapter
        {
            /// <summary>
            /// Ids of the cards in the latest item list; the set is replaced, not cleared, on each
            /// rebuild.
            /// </summary>
            HashSet<int> _loadedCardIds;

            public FullSectionAdapter( object elementsPackId = null ) : base( elementsPackId )
            {
                _loadedCardIds = new HashSet<int>();
            }

            public override ApplicationScreenType GetScreenType()
            {
                return ApplicationScreenType.FullSectionScreen;
            }

            public override void ProceedWithSimpleCardElement( AdapterViewHolder viewHolder, IMainScreenElement element )
            {
                var viewHolderContent = viewHolder.FindViewById<View>( Resource.Id.simpleCardContainer );

                // Elements that are not a Card leave the holder unpopulated and without a click
                // listener from this method.
                var card = element as BackendLibrary.Backend.ModelFolder.Cards.Card;

                if( card != null )
                {
                    PopulateCardContent( viewHolder, card, SectionRowWidth, CardImageHeight );
                    // The card id is stored as a tag on the container so that OnClick can read it
                    // back and report which card was tapped.
                    viewHolderContent.SetTag( Resource.Id.FullsectionRoot, card.Id );
                    viewHolderContent.SetOnClickListener( this );
                }
            }

            public override void ProceedWithSectionHeaderElement( AdapterViewHolder viewHolder, IMainScreenElement element )
            {
                AbstractSection section = ( element as AbstractSection );

                viewHolder.FindViewById<Android.Widget.TextView>( Resource.Id.sectionHeaderTitle ).Text = section.HeaderText;
                // The show-more button is hidden because this screen already lists the whole
                // section.
                viewHolder.FindViewById<Android.Widget.Button>( Resource.Id.sectionHeaderShowMoreButton ).Visibility = ViewStates.Gone;
            }

            protected override IList<AdapterItem> GetAdapterItemList()
            {
                // Unboxing ElementsPackId requires a boxed int; a null or any other type throws
                // here.
                List<BackendLibrary.UserInterface.IMainScreenElement> mainScreenElements = LpBackend.Instance.GetFullSectionScreenCards( ( int )ElementsPackId );

                _loadedCardIds = new HashSet<int>();
                // Only AbstractCard elements contribute ids; section headers and other elements
                // are left out of the set.
                foreach( var card in mainScreenElements.OfType<AbstractCard>() )
                {
                    _loadedCardIds.Add( card.Id );
                }

                return ConvertToAdapterItems( mainScreenElements );
            }


            public override void OnClick( View v )
            {
                switch( v.Id )
                {
                    case Resource.Id.simpleCardContainer:
                        // The tag stored in ProceedWithSimpleCardElement is converted back through
                        // its string form, for example a boxed 17 becomes "17" and then 17; clicks
                        // on any other view id are ignored.
                        LpBackend.Instance.OnClickedCardOnMainScreen( Convert.ToInt32( v.GetTag( Resource.Id.FullsectionRoot ).ToString() ) );
                        break;
                }
            }

            /// <summary>
            /// Read by FullSectionActivity.OnContentUpdated to decide whether a card update
            /// concerns this screen.
            /// </summary>
            public HashSet<int> LoadedCardIds { get { return _loadedCardIds; } }
        }
    }
}
