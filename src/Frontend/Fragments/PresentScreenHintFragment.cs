/*
 * Shows a full-screen hint over the present screen with the user's points, one present's price and
 * the hint texts; tapping one of three areas reports to the backend and closes the hint.
 * NewInstance nests the caller's bundle under "FIRST_VIEW_HINT_Y" beside a type value, and
 * OnCreate reads both before OnCreateView runs. OnCreateView gets the present through the
 * "HINT_PRESENT_ID" in the nested bundle and keeps it in a field so the click handler can report
 * its id.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Utils.i18n;
using Frontend.Fragments;

namespace Frontend.Fragments
{
	public class PresentScreenHintFragment : Utils.SafeDialogFragment {
		Bundle _hintViewBundle;
		int _type;
		private Present _present;

		/// <summary>
		/// The bundle defaults to null, but OnCreateView reads the present id from it, so callers
		/// must pass a bundle holding "HINT_PRESENT_ID".
		/// </summary>
		public static PresentScreenHintFragment NewInstance(int type, Bundle bundle = null)
		{
			var frag = new PresentScreenHintFragment();
			var args = new Bundle();
			args.PutBundle("FIRST_VIEW_HINT_Y", bundle);
			args.PutInt("HINT_TYPE", type);
			frag.Arguments = args;
			return frag;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			
			base.OnCreate(savedInstanceState);

			_hintViewBundle = this.Arguments.GetBundle("FIRST_VIEW_HINT_Y");
			_type = this.Arguments.GetInt("HINT_TYPE");
			// Sets no title and a translucent theme without a title bar, so the hint covers the
			// screen.
			SetStyle(DialogFragmentStyle.NoTitle, Android.Resource.Style.ThemeTranslucentNoTitleBar);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
			Bundle savedInstanceState)
		{
			View view = (ViewGroup)inflater.Inflate(Resource.Layout.PresentPointsHintView, null);

			// The texts come from the PresentScreenPoints hint, whatever type was passed in.
			Hint hint = Hint.GetHintByType (HintType.PresentScreenPoints);

			TextView text1 = view.FindViewById<TextView> (Resource.Id.presents_view_text1);
			TextView text2 = view.FindViewById<TextView> (Resource.Id.presents_view_text2);

			// The card must be a Present, because the as-cast yields null otherwise and the price
			// lookup two lines below would then throw.
			_present = LpBackend.Instance.GetCard(_hintViewBundle.GetInt("HINT_PRESENT_ID")) as Present;

			view.FindViewById<TextView>(Resource.Id.presents_points_count).Text = LpBackend.Instance.Points.ToString();
			bool inPoints;
			var priceText = _present.GetPriceTextToShow(out inPoints);
			view.FindViewById<TextView>(Resource.Id.present_price_tag).Text = priceText;

			// A missing text is made Invisible rather than Gone, so it still takes up its space in
			// the layout.
			if (hint.Text1 != null) {
				text1.Visibility = ViewStates.Visible;
				text1.Text = hint.Text1.Value;
			} else {
				text1.Visibility = ViewStates.Invisible;
			}

			if (hint.Text2 != null) {
				text2.Visibility = ViewStates.Visible;
				text2.Text = hint.Text2.Value;
			} else {
				text2.Visibility = ViewStates.Invisible;
			}

			TextView pressToContinueTextView	= view.FindViewById<TextView> (Resource.Id.press_to_continue);
			pressToContinueTextView.Text 	 	= I18N.PRESS_TO_CONTINUE;

			// Clearing first makes the vibration animation restart from the beginning.
			var scale = Android.Views.Animations.AnimationUtils.LoadAnimation(LpFrontend.Context, Resource.Animation.vibrationAnimation);
			pressToContinueTextView.ClearAnimation();
			pressToContinueTextView.StartAnimation(scale);

			// All three areas share one handler, so a tap on any of them ends the hint.
			view.FindViewById(Resource.Id.presents_texts).Click 	 += OnClickOnFreeSpace;
			view.FindViewById(Resource.Id.presents_free_space).Click += OnClickOnFreeSpace;
			view.FindViewById(Resource.Id.present_points_count_container).Click += OnClickOnFreeSpace;

			return view;
		}

		private void OnClickOnFreeSpace (object sender, EventArgs eventArgs)
		{
			// The backend is told about the present before the dialog is dismissed.
			LpBackend.Instance.OnClickNextButtonOnPointsHintOnPresentScreen(_present.Id);
			this.Dismiss ();
		}
	}

}
