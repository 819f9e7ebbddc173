// Stand-in of Lotz.Xam.Messaging: e-mail, SMS and phone-call tasks open the device's mail/SMS/dialer intents and keep what was asked in MessagingPlugin.Requests.
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Lotz.Xam.Messaging
{
    public interface IEmailTask
    {
        bool CanSendEmail { get; }

        void SendEmail(string to, string subject, string message);
    }

    public interface ISmsTask
    {
        bool CanSendSms { get; }

        void SendSms(string recipient, string message);
    }

    public interface IPhoneCallTask
    {
        bool CanMakePhoneCall { get; }

        void MakePhoneCall(string number, string name);
    }

    public static class MessagingPlugin
    {
        private static readonly object Lock = new object();
        private static readonly List<string> Asked = new List<string>();

        public static IEmailTask EmailMessenger { get; } = new EmailTask();

        public static ISmsTask SmsMessenger { get; } = new SmsTask();

        public static IPhoneCallTask PhoneDialer { get; } = new PhoneCallTask();

        // Every request made, oldest first, e.g. "email to=a@b subject=S body=B".
        public static IList<string> Requests
        {
            get
            {
                lock (Lock)
                {
                    return Asked.ToArray();
                }
            }
        }

        internal static void Start(string record, Intent intent)
        {
            lock (Lock)
            {
                Asked.Add(record);
            }
            intent.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
        }
    }

    internal sealed class EmailTask : IEmailTask
    {
        public bool CanSendEmail => true;

        public void SendEmail(string to, string subject, string message)
        {
            var intent = new Intent(Intent.ActionSendto, Android.Net.Uri.Parse("mailto:" + to));
            intent.PutExtra(Intent.ExtraSubject, subject ?? "");
            intent.PutExtra(Intent.ExtraText, message ?? "");
            MessagingPlugin.Start("email to=" + to + " subject=" + subject + " body=" + message, intent);
        }
    }

    internal sealed class SmsTask : ISmsTask
    {
        public bool CanSendSms => true;

        public void SendSms(string recipient, string message)
        {
            var intent = new Intent(Intent.ActionSendto, Android.Net.Uri.Parse("smsto:" + recipient));
            intent.PutExtra("sms_body", message ?? "");
            MessagingPlugin.Start("sms to=" + recipient + " body=" + message, intent);
        }
    }

    internal sealed class PhoneCallTask : IPhoneCallTask
    {
        public bool CanMakePhoneCall => true;

        public void MakePhoneCall(string number, string name)
        {
            var intent = new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + number));
            MessagingPlugin.Start("call " + number + (string.IsNullOrEmpty(name) ? "" : " (" + name + ")"), intent);
        }
    }
}
