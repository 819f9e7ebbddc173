/*
 * Hands the mail checks and sending straight to the messaging plugin's e-mail messenger.
 */
using Lotz.Xam.Messaging;

namespace Frontend.Helpers
{
    /// <summary>
    /// Sends e-mail through the device's mail application.
    /// </summary>
    public class EmailTaskAndroid : IEmailTask
    {
        public bool CanSendEmail
        {
            get { return MessagingPlugin.EmailMessenger.CanSendEmail; }
        }

        /// <summary>
        /// CanSendEmail is not checked here; the three strings go to the plugin as given.
        /// </summary>
        public void SendEmail(string to, string subject, string message)
        {
            MessagingPlugin.EmailMessenger.SendEmail(to, subject, message);
        }
    }
}
