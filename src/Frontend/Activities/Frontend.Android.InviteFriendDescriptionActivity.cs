/*
 * Shows the invite-a-friend screen for the card whose id comes in the launching intent: a title, a
 * header image, a list of bonus rows and an invite button that pulses in an endless loop. Taps on
 * the button go to the backend together with the current card. The header image may not be loaded
 * at start. In that case OnContentUpdated fetches the card again on an UpdateCouponScreen update
 * for it and shows the image once it is loaded. The backend is told that the screen opened at the
 * end of OnCreate.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Utils.i18n;
using Frontend.Helpers;
using Java.Lang;
using String = System.String;
using Android.Content.PM;
using Java.Interop;

namespace Frontend.Activities
{
    [Activity( Theme = "@style/SyveTorTheme",
        LaunchMode = LaunchMode.SingleTask,
        ScreenOrientation = ScreenOrientation.Portrait )]
    public class InviteFriendDescriptionActivity : BaseActivity
    {
        /// <summary>
        /// The card on display. It is replaced by a fresh copy from the backend on coupon-screen
        /// updates, and the button handler reads it at click time.
        /// </summary>
        private InviteFriendCard _card;

        protected override void OnCreate( Bundle bundle )
        {
            base.OnCreate( bundle );

            SetContentView( Resource.Layout.InviteFriendActivity );

            SupportActionBar.SetDisplayHomeAsUpEnabled( true );
            SupportActionBar.Title = I18N.NAVIGATION_SHARE_WITH_FRIEND;

            int cardId = Intent.GetIntExtra( ApplicationConsts.CARD_ID, -1 );
            // The id must name an InviteFriendCard; a missing card or a card of another type
            // leaves _card null, and its next use throws.
            _card = LpBackend.Instance.GetCard( cardId ) as InviteFriendCard;

            // Set up "invite now" button

            var inviteFriendsButton = FindViewById<Button>( Resource.Id.inviteFriendFirstScreenButton );
            inviteFriendsButton.Text = I18N.SHARE_TO_FRIENDS_BUTTON.ToUpper();
            inviteFriendsButton.Clickable = true;
            inviteFriendsButton.Click += ( sender, args ) =>
            {
                // Reads the field when tapped, so a card fetched again in OnContentUpdated is the
                // one passed.
                LpBackend.Instance.OnClickedInviteButtonOnInviteFriendFirstcreen( _card );
            };

            ButtonPulseAnimation( inviteFriendsButton );

            FindViewById<TextView>( Resource.Id.inviteFriendFirstScreenTitle ).Text = _card.Header;
            // The bonus list is hidden when the card has no bonuses, and the loop below then adds
            // nothing.
            FindViewById<View>( Resource.Id.inviteFriendBonusesList ).Visibility = _card.InviteFriendBonuses.Count > 0
                                                                                         ? ViewStates.Visible
                                                                                         : ViewStates.Gone;

            var bonusesLayout = FindViewById<ViewGroup>( Resource.Id.inviteFriendBonusesList );
            var inflate = LayoutInflater.From( this );
            foreach( var bonus in _card.InviteFriendBonuses )
            {
                var bonusView = inflate.Inflate( Resource.Layout.InviteFriendBonusRow, bonusesLayout, false ) as ViewGroup;
                bonusView.FindViewById<TextView>( Resource.Id.inviteFriendBonusDescription ).Text = bonus.Description;

                var bonusPointsContainer = bonusView.FindViewById<ViewGroup>( Resource.Id.inviteFriendBonusPointsContainer );
                // Rows with zero or negative points use Invisible, not Gone, so the points area
                // keeps its space; a bonus worth 50 points shows "+50".
                if( bonus.Points <= 0 )
                {
                    bonusPointsContainer.Visibility = ViewStates.Invisible;
                }
                else
                {
                    bonusPointsContainer.Visibility = ViewStates.Visible;
                    bonusView.FindViewById<TextView>( Resource.Id.inviteFriendBonusPoints ).Text = "+" + bonus.Points;
                    bonusView.FindViewById<TextView>( Resource.Id.inviteFriendBonusPointsText ).SetTextColor( Resources.GetColor( Resource.Color.reward_text ) );
                }

                bonusesLayout.AddView( bonusView );
            }

            // The image is as wide as the screen in pixels and half as tall, so a 1080 px screen
            // gives 540 px.
            int width = this.Resources.DisplayMetrics.WidthPixels;

            var imageView = FindViewById<ImageView>( Resource.Id.inviteFriendHeaderImage );
            imageView.LayoutParameters.Width = width;
            // Set immage height to half of the width of the screen
            imageView.LayoutParameters.Height = width / 2;


            // If the image is not loaded yet, it is loaded later through OnContentUpdated when
            // UpdateCouponScreen arrives.
            if( _card.BigImage.IsLoaded() )
            {
                LoadLPImage( FindViewById<ImageView>( Resource.Id.inviteFriendHeaderImage ), _card.BigImage, Consts.ImageTypesToLoad.ImageView );
            }

            // Called only after all views are filled in.
            LpBackend.Instance.OnInviteFriendScreenOpened();
        }

        protected override void OnContentUpdated( Bundle bundle = null )
        {
            if( bundle != null )
            {
                // GetInt returns 0 for a missing key.
                int cardId = bundle.GetInt( ApplicationConsts.CARD_ID );
                int updateType = bundle.GetInt( ApplicationConsts.UPDATE_TYPE );

                // Reacts only to UpdateCouponScreen for this card; the card is refetched so the newly
                // loaded image object is the one displayed.
                if( cardId == _card.Id && updateType == Consts.UpdateCouponScreen )
                {
                    _card = LpBackend.Instance.GetCard( cardId ) as InviteFriendCard;
                    if( _card.BigImage.IsLoaded() )
                    {
                        LoadLPImage( FindViewById<ImageView>( Resource.Id.inviteFriendHeaderImage ), _card.BigImage, Consts.ImageTypesToLoad.ImageView );
                    }
                }
            }
        }

        /// <summary>
        /// Runs five scale steps around the view's centre and chains each one to the next through
        /// AnimationEnd, with the last step restarting the first, so the loop never stops by
        /// itself. The button grows from 0.96 to 0.98 and shrinks back in 100 ms each, grows to
        /// full size in 100 ms, shrinks to 0.96 in 200 ms, then holds at 0.96 for 2500 ms, which
        /// makes each cycle 3000 ms.
        /// </summary>
        private void ButtonPulseAnimation( View view )
        {
            // FillAfter keeps each step's final scale until the next step starts, so the button
            // does not snap back to full size between steps.
            var animation1 = new ScaleAnimation( 0.96f, 0.98f, 0.96f, 0.98f, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f )
            {
                Duration = 100,
                FillAfter = true
            };
            var animation2 = new ScaleAnimation( 0.98f, 0.96f, 0.98f, 0.96f, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f )
            {
                Duration = 100,
                FillAfter = true
            };
            var animation3 = new ScaleAnimation( 0.96f, 1.00f, 0.96f, 1.00f, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f )
            {
                Duration = 100,
                FillAfter = true
            };

            var animation4 = new ScaleAnimation( 1.00f, 0.96f, 1.00f, 0.96f, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f )
            {
                Duration = 200,
                FillAfter = true
            };

            // Starts and ends at 0.96, so this step only holds the shrunken size during the pause
            // between pulses.
            var animation5 = new ScaleAnimation( 0.96f, 0.96f, 0.96f, 0.96f, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f )
            {
                Duration = 2500,
                FillAfter = true
            };

            animation1.AnimationEnd += ( sender, args ) =>
            {
                view.StartAnimation( animation2 );
            };

            animation2.AnimationEnd += ( sender, args ) =>
            {
                view.StartAnimation( animation3 );
            };

            animation3.AnimationEnd += ( sender, args ) =>
            {
                view.StartAnimation( animation4 );
            };

            animation4.AnimationEnd += ( sender, args ) =>
            {
                view.StartAnimation( animation5 );
            };

            animation5.AnimationEnd += ( sender, args ) =>
            {
                view.StartAnimation( animation1 );
            };

            // Only the first step is started here; the AnimationEnd handlers run all the steps
            // after it.
            view.StartAnimation( animation1 );
        }
    }
}
