/*
 * Shows the presents gathered for one multicode validation as rows with minus and plus buttons,
 * plus a header and the total in points. UpdateMulticodeCount rebuilds everything from the
 * backend's current presents. It is public, and the row buttons only notify the backend; they do
 * not refresh the list themselves.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Utils.i18n;

namespace Frontend.Activities
{
	/// <summary>
	/// The presents chosen for one multicode validation, each with its count, and the points they
	/// will take; Redeem validates them together with the bonus card.
	/// </summary>
	[Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class MulticodeCartActivity : BaseActivity
	{
		private LinearLayout _listContainer;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			_showPointsAction = true;
			SetContentView(Resource.Layout.activity_multicode_cart);
			SupportActionBar.Title = I18N.MULTICODE_PRESENT_CART_HEADER;
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			_listContainer = FindViewById<LinearLayout>(Resource.Id.list_container);
			NavigationButtons.SetOneLongAccentButton(I18N.REDEEM, (sender, args) => LpBackend.Instance.OnClickedRedeemMulticodeButton());
			UpdateMulticodeCount();
		}

		/// <summary>
		/// Rebuilds the list from the presents whose count is above zero.
		/// </summary>
		public void UpdateMulticodeCount()
		{
			// Old rows are removed first so repeated calls don't duplicate them.
			_listContainer.RemoveAllViews();
			var presents = LpBackend.Instance.GetMulticodePresents();
			foreach (var present in presents)
			{
				var row = LayoutInflater.Inflate(Resource.Layout.multicode_cart_item, _listContainer, false);
				bool inPoints;
				row.FindViewById<TextView>(Resource.Id.item_name).Text = present.PreviewText;
				row.FindViewById<TextView>(Resource.Id.item_price).Text = present.GetPriceTextToShow(out inPoints);
				row.FindViewById<TextView>(Resource.Id.item_count).Text = present.MulticodeCount.ToString();
				// Each row's buttons are bound to that row's present.
				row.FindViewById(Resource.Id.minus_button).Click += (sender, args) => LpBackend.Instance.OnClickedRemovePresentInMulticode(present);
				row.FindViewById(Resource.Id.plus_button).Click += (sender, args) => LpBackend.Instance.OnClickedAddPresentInMulticode(present);
				_listContainer.AddView(row);
			}

			// The header uses the backend's total count of presents, not the number of rows; an
			// empty list shows the empty-cart text instead.
			FindViewById<TextView>(Resource.Id.header_text).Text = presents.Count == 0
				? I18N.MULTICODE_EMPTY_CART
				: I18N.PRESENTS_COUNT_IN_MULTICODE_ORDER(LpBackend.Instance.GetMulticodePresentsCount());
			// The total is set even when the cart is empty.
			FindViewById<TextView>(Resource.Id.total_price_text).Text = I18N.MULTICODE_POINTS_WIIL_BE_SPENT(LpBackend.Instance.GetMulticodePresentsPrice());
		}

		public override ApplicationScreenType GetCurrentScreenType()
		{
			return ApplicationScreenType.MulticodeCartScreen;
		}
	}
}
