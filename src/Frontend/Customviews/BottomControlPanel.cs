/*
 * Builds a bottom action bar by inflating the bottom_action_panel layout into this RelativeLayout
 * and caching its child views. Every constructor runs Initialize, which looks up the count
 * selector, the action button and the text views, applies the icon and coin typefaces, and sets
 * their glyph text. Callers reach the children through read-only properties and set the price with
 * SetPriceText. They then call ActionButtonInvalidate so the action label's alignment and width
 * follow whichever siblings are visible.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Frontend.Helpers;

namespace Frontend.Customviews
{
	public class BottomControlPanel : RelativeLayout
	{
		View _countSelector;
		View _actionButton;
		TextView _decreaseButton;
		TextView _increaseButton;
		TextView _cardOrder;
		TextView _actionText;
		TextView _priceText;
		TextView _priceCoin;

		public BottomControlPanel(Context context)
			: base(context)
		{
			Initialize(context);
		}

		public BottomControlPanel(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Initialize(context);
		}

		public BottomControlPanel(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
			Initialize(context);
		}

		void Initialize(Context context)
		{
			// Passing this as the root attaches the inflated views to the panel, so the
			// FindViewById lookups below can only succeed after this call.
			Inflate(context,Resource.Layout.bottom_action_panel, this);

			_countSelector = FindViewById(Resource.Id.countSelector);
			_actionButton = FindViewById(Resource.Id.actionButton);
			// Makes the action button span the full width of the panel.
			_actionButton.LayoutParameters.Width = LayoutParams.MatchParent;

			_cardOrder = FindViewById<TextView>(Resource.Id.card_order);
			_decreaseButton = FindViewById<TextView>(Resource.Id.tvDecreaseCount);
			_increaseButton = FindViewById<TextView>(Resource.Id.tvIncreaseCount);
			_actionText = FindViewById<TextView>(Resource.Id.text);
			_priceText = FindViewById<TextView>(Resource.Id.priceText);
			_priceCoin = FindViewById<TextView>(Resource.Id.coin);

			var iconFonts = FontsLoader.LoadTypeface(context, "icon_fonts.ttf");
			var coinFont = FontsLoader.LoadTypeface(context, "coin_font.ttf");
			// The minus and plus labels are drawn in the icon font, so what appears on screen is
			// that typeface's glyph for each character, not a plain sign; the coin label works the
			// same way with the coin font.
			_decreaseButton.SetTypeface(iconFonts, TypefaceStyle.Normal);
			_increaseButton.SetTypeface(iconFonts, TypefaceStyle.Normal);
			_priceCoin.SetTypeface(coinFont, TypefaceStyle.Normal);

			_decreaseButton.Text = "-";
			_increaseButton.Text = "+";
			_priceCoin.Text = "A";
		}

		public void SetPriceText(string price)
		{
            // A null price hides the text (Gone, so it takes no space) and clears it. Any non-null
            // string, including an empty one, leaves it visible.
            _priceText.Visibility = price == null ? ViewStates.Gone : ViewStates.Visible;
            _priceText.Text = price ?? "";
		}

		public void ActionButtonInvalidate()
		{
			// Reads the current visibility of the count selector and price, so call this after
			// changing either one. With both gone, the label is centred across the full width.
			// Otherwise its width is set to 0 with left gravity, leaving its size to the
			// surrounding layout.
			if (CountSelector.Visibility == ViewStates.Gone && PriceText.Visibility == ViewStates.Gone)
			{
				_actionText.Gravity = GravityFlags.Center;
				_actionText.LayoutParameters.Width = LayoutParams.MatchParent;
			}
			else
			{
				_actionText.Gravity = GravityFlags.Left;
				_actionText.LayoutParameters.Width = 0;
			}
		}

		public TextView PriceCoin
		{
			get { return _priceCoin; }
		}

		public TextView PriceText
		{
			get { return _priceText; }
		}

		public TextView ActionText
		{
			get { return _actionText; }
		}

		public TextView CardOrder
		{
			get { return _cardOrder; }
		}

		public TextView IncreaseButton
		{
			get { return _increaseButton; }
		}

		public TextView DecreaseButton
		{
			get { return _decreaseButton; }
		}

		public View ActionButton
		{
			get { return _actionButton; }
		}

		public View CountSelector
		{
			get { return _countSelector; }
		}
	}
}
