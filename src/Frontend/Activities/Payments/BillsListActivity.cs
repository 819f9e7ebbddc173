/*
 * Builds the bills list from the backend's bill cards. A category becomes a header line, and each
 * bill becomes a button with its name and formatted total whose click passes the bill's id to the
 * backend. The list is rebuilt in OnStart, so it reflects the current cards every time the screen
 * comes back into view.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder.Billing;

namespace Frontend.Activities.Payments
{
    /// <summary>
    /// The bills of the bill-payment card under their categories; a bill opens its page.
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class BillsListActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_bills_list);

            // The title is empty when there is no billing object.
            SupportActionBar.Title = LpBackend.Instance.Billing == null ? "" : LpBackend.Instance.Billing.Header;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        protected override void OnStart()
        {
            base.OnStart();
            ShowBills();
        }

        public override ApplicationScreenType GetCurrentScreenType()
        {
            return ApplicationScreenType.BillingsListScreen;
        }

        private void ShowBills()
        {
            var billsList = FindViewById<ViewGroup>(Resource.Id.bills_list);
            // Cleared so that rebuilding on each start does not duplicate entries.
            billsList.RemoveAllViews();
            foreach (var element in LpBackend.Instance.GetAllBillCards())
            {
                var category = element as BillCategory;
                if (category != null)
                {
                    billsList.AddView(new TextView(this) { Id = Resource.Id.section_header_text, Text = category.Name });
                    continue;
                }
                var bill = element as Bill;
                // Elements that are neither a category nor a bill are skipped.
                if (bill == null)
                {
                    continue;
                }
                var billButton = new Button(this) { Id = Resource.Id.bill_card, Text = bill.Name + "\n" + LpBackend.Instance.FormatInputSumForPayment(bill.TotalPaymentPrice) };
                // The id is copied so the click handler passes this bill's id.
                var billId = bill.Id;
                billButton.Click += (sender, args) => LpBackend.Instance.OnClickedBillOnBillingsListScreen(billId);
                billsList.AddView(billButton);
            }
        }
    }
}
