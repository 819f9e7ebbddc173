// Stand-in of Android.Gms.Wallet (Google Pay): the payment sheet is the stand-in PaymentSheetActivity, which answers Canceled (nothing paid) unless a test set WalletClass.ApprovedPaymentToken.
using System.Text.Json;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Gms.Wallet
{
    public static class WalletConstants
    {
        public const int EnvironmentProduction = 1;
        public const int EnvironmentTest = 3;
    }

    public static class WalletClass
    {
        // Set by a test to approve the next payment sheets with this gateway token; null means the user dismisses the sheet.
        public static string ApprovedPaymentToken { get; set; }

        public static PaymentsClient GetPaymentsClient(Activity activity, WalletOptions options)
        {
            return new PaymentsClient(activity);
        }

        public sealed class WalletOptions : Java.Lang.Object
        {
            internal WalletOptions(int environment)
            {
                Environment = environment;
            }

            internal int Environment { get; }

            public sealed class Builder : Java.Lang.Object
            {
                private int _environment = WalletConstants.EnvironmentProduction;

                public Builder SetEnvironment(int environment)
                {
                    _environment = environment;
                    return this;
                }

                public WalletOptions Build()
                {
                    return new WalletOptions(_environment);
                }
            }
        }
    }

    public sealed class PaymentDataRequest : Java.Lang.Object
    {
        private PaymentDataRequest(string json)
        {
            Json = json;
        }

        internal string Json { get; }

        public static PaymentDataRequest FromJson(string json)
        {
            using (JsonDocument.Parse(json))
            {
            }
            return new PaymentDataRequest(json);
        }
    }

    public sealed class PaymentData : Java.Lang.Object
    {
        internal const string ExtraPaymentData = "com.google.android.gms.wallet.PaymentData";

        private readonly string _json;

        private PaymentData(string json)
        {
            _json = json;
        }

        public static PaymentData GetFromIntent(Intent data)
        {
            var json = data?.GetStringExtra(ExtraPaymentData);
            return json == null ? null : new PaymentData(json);
        }

        public string ToJson()
        {
            return _json;
        }
    }

    public class PaymentsClient : Java.Lang.Object
    {
        internal PaymentsClient(Activity activity)
        {
        }

        public Android.Gms.Tasks.Task LoadPaymentData(PaymentDataRequest request)
        {
            return new PaymentDataTask(request);
        }
    }

    internal sealed class PaymentDataTask : Android.Gms.Tasks.Task
    {
        internal PaymentDataTask(PaymentDataRequest request)
        {
            Request = request;
        }

        internal PaymentDataRequest Request { get; }
    }

    public static class AutoResolveHelper
    {
        // The sheet is an activity started for a result, so the answer reaches the caller's OnActivityResult.
        public static void ResolveTask(Android.Gms.Tasks.Task task, Activity activity, int requestCode)
        {
            var intent = new Intent(activity, typeof(PaymentSheetActivity));
            intent.PutExtra(PaymentSheetActivity.ExtraRequest, ((PaymentDataTask)task).Request.Json);
            activity.StartActivityForResult(intent, requestCode);
        }
    }

    public sealed class PaymentSheetActivity : Activity
    {
        internal const string ExtraRequest = "com.google.android.gms.wallet.stand_in.REQUEST";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var token = WalletClass.ApprovedPaymentToken;
            if (token == null)
            {
                SetResult(Result.Canceled);
            }
            else
            {
                var json = JsonSerializer.Serialize(new
                {
                    apiVersion = 2,
                    apiVersionMinor = 0,
                    paymentMethodData = new
                    {
                        type = "CARD",
                        tokenizationData = new { type = "PAYMENT_GATEWAY", token },
                    },
                });
                var data = new Intent();
                data.PutExtra(PaymentData.ExtraPaymentData, json);
                SetResult(Result.Ok, data);
            }
            Finish();
        }
    }
}
