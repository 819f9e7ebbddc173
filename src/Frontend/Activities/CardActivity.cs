/*
 * Shows one card picked by the id in the intent, and builds the screen according to the card's
 * runtime type. Present, Offer, PayWithPointsCard and PayBySmsCard each get their own description
 * and bottom button. Every button hands the click to LpBackend, which carries out the action. The
 * same type checks, in the same order, drive GetCurrentScreenType, so the two must be kept in
 * step. The card image first shows the preview and switches to the big picture once a content
 * update reports it for this card.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Utils.i18n;
using Frontend.Helpers;

namespace Frontend.Activities
{
	/// <summary>
	/// Screen of one card: its big picture, title and description, and the card's action — take
	/// a present (with the multicode count when multicode is on), call or open the link of an
	/// offer, pay with points, donate by SMS.
	/// </summary>
	[Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class CardActivity : BaseActivity
	{
		/// <summary>
		/// Set once in OnCreate and never replaced. It stays null only when the id was unknown, and
		/// the activity then finishes at once.
		/// </summary>
		private Card _card;
		private ImageView _cardImage;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			_showPointsAction = true;
			SetContentView(Resource.Layout.activity_card);

			// A missing extra becomes -1, and the backend gives no card for it. The early Finish
			// and return below means every later member may rely on _card, except
			// OnContentUpdated, which still guards it.
			_card = LpBackend.Instance.GetCard(Intent.GetIntExtra(Consts.CardId, -1));
			if (_card == null)
			{
				Finish();
				return;
			}
			SupportActionBar.Title = _card.PreviewText;
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			_cardImage = FindViewById<ImageView>(Resource.Id.card_image);
			LoadCardImage();
			FindViewById<TextView>(Resource.Id.card_title).Text = _card.PreviewText;
			// Price and multicode panel start hidden for every card type, and only ShowPresent
			// turns them back on.
			FindViewById(Resource.Id.card_price).Visibility = ViewStates.Gone;
			FindViewById(Resource.Id.multicode_panel).Visibility = ViewStates.Gone;

			// The order of these checks decides the screen when a type matches several branches. A
			// card of none of these types gets the picture and title but no description and no
			// button.
			if (_card is Present)
			{
				ShowPresent((Present)_card);
			}
			else if (_card is Offer)
			{
				ShowOffer((Offer)_card);
			}
			else if (_card is PayWithPointsCard)
			{
				SetDescription(((PayWithPointsCard)_card).Description);
				NavigationButtons.SetOneLongAccentButton(I18N.PAY, (sender, args) => LpBackend.Instance.OnClickedToPayWithPoints());
			}
			else if (_card is PayBySmsCard)
			{
				var payBySmsCard = (PayBySmsCard)_card;
				SetDescription(payBySmsCard.Description);
				// A blank button text from the card falls back to the generic pay label.
				NavigationButtons.SetOneLongAccentButton(string.IsNullOrEmpty(payBySmsCard.PaymentButtonText) ? I18N.PAY : payBySmsCard.PaymentButtonText,
					(sender, args) => LpBackend.Instance.OnClickedToPayBySms(payBySmsCard));
			}
		}

		private void ShowPresent(Present present)
		{
			SetCouponDescription(present);
			// The inPoints flag is required by the call but is not used here.
			if (present.PriceVisible)
			{
				bool inPoints;
				var priceView = FindViewById<TextView>(Resource.Id.card_price);
				priceView.Text = present.GetPriceTextToShow(out inPoints);
				priceView.Visibility = ViewStates.Visible;
			}

			// Minus and plus only ask the backend to change the count. The shown number is
			// refreshed through the public UpdateMulticodeCount, and is filled here once for the
			// starting value.
			if (Engine.Instance.Model.IsMulticodeActive())
			{
				FindViewById(Resource.Id.multicode_panel).Visibility = ViewStates.Visible;
				FindViewById(Resource.Id.multicode_minus_button).Click += (sender, args) => LpBackend.Instance.OnClickedRemovePresentInMulticode(present);
				FindViewById(Resource.Id.multicode_plus_button).Click += (sender, args) => LpBackend.Instance.OnClickedAddPresentInMulticode(present);
				UpdateMulticodeCount();
			}

			NavigationButtons.SetOneLongAccentButton(I18N.REDEEM, (sender, args) => LpBackend.Instance.OnClickedGetPresentOnPresentScreen(present.Id));
			// Reported only after the screen is fully set up.
			LpBackend.Instance.OnPresentScreenOpened(present.Id);
		}

		private void ShowOffer(Offer offer)
		{
			SetCouponDescription(offer);

			var call = offer.CallButton;
			var openUrl = offer.OpenUrlButton;
			// Both handlers capture the buttons. A handler is attached below only when its button
			// is non-null, so neither can run on a null button.
			System.EventHandler callAction = (sender, args) => LpBackend.Instance.Frontend.MakeCall(call.Phone);
			System.EventHandler openUrlAction = (sender, args) =>
			{
				// Without a token type the link opens directly. With one, a loading indicator is
				// shown and OpenUrlWithTokenTask is scheduled to open the link.
				if (string.IsNullOrEmpty(openUrl.TokenType))
				{
					LpBackend.Instance.OpenUrl(openUrl.Url, openUrl.OpenInFullBrowser);
				}
				else
				{
					LpBackend.Instance.Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
					Engine.ScheduleTaskImmediately(new OpenUrlWithTokenTask(openUrl.TokenType, openUrl.Url, openUrl.OpenInFullBrowser));
				}
			};

			// Both buttons share the bottom bar, and a single button takes the long accent style.
			// An offer with neither button gets no action.
			if (call != null && openUrl != null)
			{
				NavigationButtons.SetButtons(call.Title, callAction, openUrl.Title, openUrlAction);
			}
			else if (call != null)
			{
				NavigationButtons.SetOneLongAccentButton(call.Title, callAction);
			}
			else if (openUrl != null)
			{
				NavigationButtons.SetOneLongAccentButton(openUrl.Title, openUrlAction);
			}
		}

		private void SetCouponDescription(Coupon coupon)
		{
			// With both texts present, the short one becomes a leading paragraph, so "A" and "B"
			// give "<p>A</p>B". Otherwise the short text wins when present; with both empty the
			// details are passed on, possibly null.
			if (!string.IsNullOrEmpty(coupon.ShortDescription) && !string.IsNullOrEmpty(coupon.OfferDetails))
			{
				SetDescription("<p>" + coupon.ShortDescription + "</p>" + coupon.OfferDetails);
			}
			else
			{
				SetDescription(string.IsNullOrEmpty(coupon.ShortDescription) ? coupon.OfferDetails : coupon.ShortDescription);
			}
		}

		/// <summary>
		/// The descriptions are HTML.
		/// </summary>
		private void SetDescription(string html)
		{
			// A null html becomes an empty description instead of reaching Html.FromHtml.
			FindViewById<TextView>(Resource.Id.description).TextFormatted = Html.FromHtml(html ?? "");
		}

		private void LoadCardImage()
		{
			// The big image is used only once it has loaded; until then the preview fills the
			// view. OnContentUpdated calls this again when a newer image arrives.
			LoadLPImage(_cardImage, _card.BigImage != null && _card.BigImage.IsLoaded() ? _card.BigImage : _card.PreviewImage,
				Consts.ImageTypesToLoad.ImageView);
		}

		/// <summary>
		/// Shows the present's count in the multicode order.
		/// </summary>
		public void UpdateMulticodeCount()
		{
			var present = _card as Present;
			if (present != null)
			{
				// Only presents have a multicode count. For other cards the call does nothing.
				FindViewById<TextView>(Resource.Id.multicode_count).Text = present.MulticodeCount.ToString();
			}
		}

		protected override void OnContentUpdated(Bundle bundle = null)
		{
			base.OnContentUpdated(bundle);
			// _card is null when OnCreate finished early on an unknown id.
			if (bundle == null || _card == null)
			{
				return;
			}
			var updateType = bundle.GetInt(Consts.UpdateType, -1);
			// Updates for other cards are ignored, and the image is reloaded only for this card's
			// id.
			if ((updateType == Consts.UpdateCouponScreen || updateType == Consts.UpdatePreviewImage) && bundle.GetInt(Consts.CardId, -1) == _card.Id)
			{
				LoadCardImage();
			}
		}

		public override ApplicationScreenType GetCurrentScreenType()
		{
			if (_card is Present)
			{
				return ApplicationScreenType.PresentScreen;
			}
			if (_card is Offer)
			{
				return ApplicationScreenType.OfferScreen;
			}
			if (_card is PayWithPointsCard)
			{
				return ApplicationScreenType.PayWithPointsCardScreen;
			}
			if (_card is PayBySmsCard)
			{
				return ApplicationScreenType.PayBySmsCardScreen;
			}
			return ApplicationScreenType.Default;
		}
	}
}
