/*
 * Dialog for confirming the bank card to pay with: a header showing the message text, then a card
 * tile with the card mask and a Visa, MasterCard or Maestro logo, sized from the screen width. The
 * message is looked up by the id in the arguments and must be an ApplicationMessage to fill in
 * texts and buttons. Both buttons dismiss first and then report the choice to the message.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Utils.i18n;

namespace Frontend.Fragments
{
	public class ChoosePayingCardFragment : BaseDialogFragment, IPlainMessage, IMessage
	{
        public static ChoosePayingCardFragment NewInstance(int dialogId, long messageId)
        {
            ChoosePayingCardFragment fragment = new ChoosePayingCardFragment();

            Bundle args = new Bundle();

            args.PutLong("MESSAGE_ID", messageId);

            fragment.Arguments = args;

            return fragment;
        }

        public override void OnCreateDialogView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            SetTitle(null);
            Cancelable = true;


            // The as cast yields null both when no message has the id and when it is another
            // message type; the views are then still added but left unfilled, and no buttons are
            // set.
            ApplicationMessage message = LpBackend.Instance.GetMessageById(Arguments.GetLong("MESSAGE_ID")) as ApplicationMessage;


		    // Inflating through a clone bound to AppTheme styles the header with that theme rather
		    // than the dialog's.
		    ContextThemeWrapper context = new ContextThemeWrapper(Activity, Resource.Style.AppTheme);

            var customInflater = inflater.CloneInContext(context);

            View choicePaymentSystemView = customInflater.Inflate(Resource.Layout.PayingCardSelect, null);

            if (message != null)
		    {
		        choicePaymentSystemView.FindViewById<TextView>(Resource.Id.payingCardTitleText).Text = message.Text;
		    }

		    container.AddView(choicePaymentSystemView);


		    //wrap old fragment body:
            var oldMessageFragment = LayoutInflater.From(container.Context).Inflate(Resource.Layout.MessageLayout, container, false);

            var screenWidthPx =  LpBackend.Instance.PlatformConfiguration.GetScreenWidthPx();

            var marginWidthPx = LpFrontend.Context.Resources.GetDimensionPixelSize(Resource.Dimension.activity_padding);

            // Two tiles and three paddings fit across the screen; e.g. 1080 px with 48 px padding
            // gives (1080 − 144) / 2 = 468 px wide, and 468 × 2 / 3 = 312 px high.
            var tileWidthPx = (screenWidthPx - 3*marginWidthPx)/2;

		    var arr = oldMessageFragment.FindViewById<View>(Resource.Id.bottom_button);

		    // The cast holds only while the tile's parent in MessageLayout is a LinearLayout.
		    LinearLayout.LayoutParams lParams = (LinearLayout.LayoutParams)arr.LayoutParameters;

		    lParams.Width = tileWidthPx;

            lParams.Height = tileWidthPx*2/3;
            lParams.Gravity = GravityFlags.CenterHorizontal;

            lParams.BottomMargin = Activity.Resources.GetDimensionPixelSize(Resource.Dimension.activity_padding);

		    if (message != null)
		    {
                var cardText = oldMessageFragment.FindViewById<TextView>(Resource.Id.BankCardText);
                var cardTextConflictMode = oldMessageFragment.FindViewById<TextView>(Resource.Id.BankCardTextConflictMode);
                var imgView = oldMessageFragment.FindViewById<ImageView>(Resource.Id.imageView3);

                cardText.Text = message.BankCard.CardMask;
                // Only the plain card text is shown here.
                cardTextConflictMode.Visibility = ViewStates.Gone;

                // A card type other than these three leaves the image as set in the layout.
                switch (LpBackendUtils.GetCardType(message.BankCard.CardMask))
                {
                    case ProductBankCard.Types.Visa:
                        imgView.SetImageResource(Resource.Drawable.Visa_v1);
                        break;

                    case ProductBankCard.Types.MasterCard:
                        imgView.SetImageResource(Resource.Drawable.MasterCard_v1);
                        break;
                    case ProductBankCard.Types.Maestro:
                        imgView.SetImageResource(Resource.Drawable.Maestro_v1);
                        break;
                }

                SetPositiveButton(message.PositiveButtonText, (sender, args) =>
                {
                    Dismiss();
                    message.OkButtonClicked();
                });

                SetNegativeButton(message.NegativeButtonText, (sender, args) =>
                {
                    Dismiss();
                    message.CancelButtonClicked();
                });
            }

            container.AddView(oldMessageFragment);
		}

		public void ShowMessage()
		{
            ShowFragment();
        }
    }
}
