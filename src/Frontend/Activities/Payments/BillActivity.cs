/*
 * Shows one bill, looked up by the id in the BillId intent extra: name, number, description, an
 * optional tariff line, the breakdown parts and the total, with every sum formatted by the
 * backend. The pay button appears only when the bill allows payment. It takes its label from the
 * billing settings when one is set, and it passes the bill to the backend.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Utils.i18n;

namespace Frontend.Activities.Payments
{
    /// <summary>
    /// One bill: account, description, tariff, its parts and the sum to pay, and the pay button
    /// when the bill can be paid.
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class BillActivity : BaseActivity
    {
        /// <summary>
        /// Intent extra: the bill's id.
        /// </summary>
        public const string BillId = "BILL_ID";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_bill);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // A missing extra gives -1; when no bill is found the screen closes at once and
            // nothing is filled in.
            var bill = LpBackend.Instance.GetBillById(Intent.GetIntExtra(BillId, -1));
            if (bill == null)
            {
                Finish();
                return;
            }
            SupportActionBar.Title = bill.Name;

            FindViewById<TextView>(Resource.Id.bill_name).Text = bill.Name;
            FindViewById<TextView>(Resource.Id.bill_number).Text = bill.BillNumber;
            FindViewById<TextView>(Resource.Id.description).Text = bill.Description;

            var tariffView = FindViewById<TextView>(Resource.Id.tariff_name);
            // Without a tariff the line is removed from the layout, not just left empty.
            tariffView.Visibility = bill.Tariff == null ? ViewStates.Gone : ViewStates.Visible;
            if (bill.Tariff != null)
            {
                tariffView.Text = bill.Tariff.CurrentTariffHeader + ": " + bill.Tariff.CurrentTariffName;
            }

            var details = FindViewById<ViewGroup>(Resource.Id.bill_details);
            if (bill.Detalization != null)
            {
                // Higher priority comes first: parts with priorities 3, 1 and 2 are shown in the
                // order 3, 2, 1.
                foreach (var part in bill.Detalization.OrderByDescending(part => part.Priority))
                {
                    details.AddView(new TextView(this) { Text = part.Title + ": " + LpBackend.Instance.FormatInputSumForPayment(part.Value) });
                }
            }

            FindViewById<TextView>(Resource.Id.need_to_pay_value).Text = I18N.NEED_TO_PAY_HEADER + ": " + LpBackend.Instance.FormatInputSumForPayment(bill.TotalPaymentPrice);

            var payButton = FindViewById<Button>(Resource.Id.pay_button);
            var billing = LpBackend.Instance.Billing;
            // Falls back to the localized PAY text when there is no billing object or its button
            // name is null or empty.
            payButton.Text = billing == null || string.IsNullOrEmpty(billing.PaymentButtonName) ? I18N.PAY : billing.PaymentButtonName;
            payButton.Visibility = bill.PaymentEnabled ? ViewStates.Visible : ViewStates.Gone;
            payButton.Click += (sender, args) =>
            {
                PreventViewDoubleClick(payButton);
                LpBackend.Instance.OnClickedPayButtonOnBillScreen(bill);
            };
        }

        public override ApplicationScreenType GetCurrentScreenType()
        {
            return ApplicationScreenType.BillScreen;
        }
    }
}
