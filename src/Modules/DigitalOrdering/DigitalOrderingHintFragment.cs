/*
 * OnCreate picks a translucent, untitled dialog style. OnCreateView then places the highlight and
 * the description from the rect and height in Arguments and wires both tap handlers. Every way of
 * leaving the hint reports to LpBackend analytics. A tap on the card logs a card click and opens
 * the menu card. Back or a tap elsewhere logs a dismissal.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Utils.i18n;
using Frontend.Helpers;
using Utils;

namespace Modules.DigitalOrdering
{
    /// <summary>
    /// Full-screen hint over the main screen that frames the ordering menu card (the rectangle in
    /// the arguments) with a description below it. Tapping the framed card opens the menu; any
    /// other tap or Back only closes the hint.
    /// </summary>
    public class DigitalOrderingHintFragment : SafeDialogFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // This must run in OnCreate because the dialog is built later. The translucent theme
            // lets the main screen show around the highlight.
            SetStyle(StyleNoTitle, Android.Resource.Style.ThemeTranslucentNoTitleBar);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_do_hint, container, false);

            // Arguments must be set. The rect's edges are used unchanged as margins and sizes,
            // with no coordinate conversion.
            var highlightRect = Arguments.GetParcelable(Consts.DoHintRect) as Rect;
            var descriptionHeight = Arguments.GetInt(Consts.DoHintDescriptionHeight);

            var highlight = view.FindViewById(Resource.Id.do_hint_highlight);
            var description = view.FindViewById(Resource.Id.hint_container);

            // Without a rect the layout's own positions stay and the description height is
            // ignored. As an example, a rect of left 16, top 200, right 704, bottom 440 gives a
            // highlight at margin 16/200 sized 688×240, and the description's top margin becomes
            // 440.
            if (highlightRect != null)
            {
                // The casts need the parents of both views to use margin layout params, or they
                // throw InvalidCastException.
                var highlightParams = (ViewGroup.MarginLayoutParams)highlight.LayoutParameters;
                highlightParams.LeftMargin = highlightRect.Left;
                highlightParams.TopMargin = highlightRect.Top;
                highlightParams.Width = highlightRect.Width();
                highlightParams.Height = highlightRect.Height();

                var descriptionParams = (ViewGroup.MarginLayoutParams)description.LayoutParameters;
                descriptionParams.TopMargin = highlightRect.Bottom;
                descriptionParams.Height = descriptionHeight;
            }

            view.FindViewById<TextView>(Resource.Id.hint_text).Text = I18N.DO_HINT_HEADER;
            view.FindViewById<TextView>(Resource.Id.hint_description_text).Text = I18N.DO_HINT_DESCRIPTION;

            // This handler calls Dismiss, not Close, so a card tap logs only the card event and
            // not a dismissal. The menu card is looked up after the hint is dismissed, and if
            // there is none, nothing opens.
            highlight.Click += (sender, args) =>
            {
                LpBackend.Instance.AnalyticsClickedOnDOCardOnHint();
                Dismiss();
                var menuCard = LpBackend.Instance.GetShowMenuCard();
                if (menuCard != null)
                {
                    LpBackend.Instance.OnClickedCardOnMainScreen(menuCard.Id);
                }
            };
            // Handles taps on the root view, meaning anywhere outside the clickable highlight.
            view.Click += (sender, args) => Close();

            return view;
        }

        public override void OnCancel(Android.Content.IDialogInterface dialog)
        {
            base.OnCancel(dialog);
            // Back cancels the dialog and logs the same event as Close. Dismiss() does not go
            // through OnCancel, so the two paths never both log.
            LpBackend.Instance.AnalyticsDissmissDOHint();
        }

        private void Close()
        {
            LpBackend.Instance.AnalyticsDissmissDOHint();
            Dismiss();
        }
    }
}
