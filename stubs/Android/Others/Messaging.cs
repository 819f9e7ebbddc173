// Stand-in of Lotz.Xam.Messaging: the e-mail task opens the device's mail app with a mailto: intent and keeps what was asked in MessagingPlugin.Requests.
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

    public static class MessagingPlugin
    {
        private static readonly object Lock = new object();
        private static readonly List<string> Asked = new List<string>();

        public static IEmailTask EmailMessenger { get; } = new EmailTask();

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
}
