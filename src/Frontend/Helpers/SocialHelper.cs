/*
 * Works for one social network chosen at construction, which it maps to that network's Android app
 * package. With that package it checks for an installed app that handles plain-text sharing,
 * builds a callback that opens the app's store page, and posts a message through the app. It also
 * reads account data from the device AccountManager into the backend. Facebook posts go through
 * the Facebook SDK ShareDialog. Other networks get an ACTION_SEND intent aimed at the app's
 * package, and the post is then recorded in the backend under a short network code.
 */
using System;
using System.Linq;
using Android.Accounts;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.LogFolder;
using BackendLibrary.SocialNetworks;

using Xamarin.Facebook.Share.Model;
using Xamarin.Facebook.Share.Widget;
using Uri = Android.Net.Uri;

namespace Frontend.Helpers
{
    public class SocialHelper
    {
        /// <summary>
        /// Public and mutable. Every method reads it at call time, so changing it redirects later
        /// calls.
        /// </summary>
        public SocialAccount.SocialNetworkType SocialType;

        public enum Type
        {
            VkontaktePost,
            FacebookPost,
            TwitterPost,
            VkontakteLike,
            FacebookLike,
            OdnoklassnikiPost
        }

        private readonly String VkontakteAppLink = "com.vkontakte.android";
        private readonly String FacebookAppLink = "com.facebook.katana";
        private readonly string TwitterAppLink = "com.twitter.android";
        private readonly string OdnoklassnikiAppLink = "ru.ok.android";


        public SocialHelper(SocialAccount.SocialNetworkType type)
        {
            SocialType = type;
        }


        /// <summary>
        /// Networks without a case give null, which IsNativeApplicationExist and
        /// PostMessageWithNativeApp treat as having no app.
        /// </summary>
        private string GetPackageName()
        {
            switch (SocialType)
            {
                case SocialAccount.SocialNetworkType.Vkontakte:
                    return VkontakteAppLink;
                case SocialAccount.SocialNetworkType.Facebook:
                    return FacebookAppLink;
                case SocialAccount.SocialNetworkType.Twitter:
                    return TwitterAppLink;
                case SocialAccount.SocialNetworkType.Odnoklassniki:
                    return OdnoklassnikiAppLink;
                default:
                    return null;
            }
        }


        /// <summary>
        /// Only activities that handle a plain-text ACTION_SEND in the default category are
        /// examined. An installed app without such an activity is therefore reported missing.
        /// Matching is a substring test on the lowercased package name, so "com.twitter.android"
        /// also matches a package such as "com.twitter.android.lite".
        /// </summary>
        public bool IsNativeApplicationExist()
        {
            LpLogger.LOG_I("Trying to detect native social app: " + GetPackageName());

            var sendIntent = new Intent(Intent.ActionSend);
            sendIntent.SetType("text/plain");
            // Needs LpFrontend.Context to be set, because its PackageManager does the query.
            var resolveInfoList = LpFrontend.Context.PackageManager.QueryIntentActivities(sendIntent, PackageInfoFlags.MatchDefaultOnly);
            // there is no native application at all
            if (resolveInfoList == null ||
                resolveInfoList.Count == 0) return false;
            var type = GetPackageName();
            if (String.IsNullOrEmpty(type)) return false;
            var result = resolveInfoList.Any(info => info.ActivityInfo.PackageName.ToLower().Contains(type));

            if (result)
            {
                LpLogger.LOG_I("Detecting native social app: " + GetPackageName());
                return true;
            }
            else
            {
                LpLogger.LOG_I("No native social app found: " + GetPackageName());
                return false;
            }
        }

        /// <summary>
        /// The intent is built now but started only when the returned callback runs. For a network
        /// without a case, marketIntent stays null.
        /// </summary>
        public Message.PositiveButtonClick CallbackToOkButton()
        {
            Intent marketIntent = null;
            switch (SocialType)
            {
                case SocialAccount.SocialNetworkType.Vkontakte:
                    marketIntent = new Intent(Intent.ActionView, Uri.Parse("market://details?id=" + VkontakteAppLink));
                    break;
                case SocialAccount.SocialNetworkType.Facebook:
                    marketIntent = new Intent(Intent.ActionView, Uri.Parse("market://details?id=" + FacebookAppLink));
                    break;
                case SocialAccount.SocialNetworkType.Twitter:
                    marketIntent = new Intent(Intent.ActionView, Uri.Parse("market://details?id=" + TwitterAppLink));
                    break;
                case SocialAccount.SocialNetworkType.Odnoklassniki:
                    marketIntent = new Intent(Intent.ActionView, Uri.Parse("market://details?id=" + OdnoklassnikiAppLink));
                    break;
            }

            return () => LpFrontend.Context.StartActivity(marketIntent);
        }


        /// <summary>
        /// The Facebook branch needs LpFrontend.Context to be an Activity for ShareDialog. In both
        /// branches the post is recorded as soon as the dialog or intent is started, not when the
        /// user finishes sharing.
        /// </summary>
        public void PostMessageWithNativeApp(SocialMessage message)
        {
            LpLogger.LOG_I("Will perform post to social network with native social app: " + GetPackageName());
            if (SocialType == SocialAccount.SocialNetworkType.Facebook)
            {
                var dialog = new ShareDialog(LpFrontend.Context as Android.App.Activity);
                // The title is empty, the description carries the message, and the link becomes
                // the shared URL. JavaCast views the chained builder as ShareLinkContent.Builder
                // before Build is called.
                var content = new ShareLinkContent.Builder().SetContentTitle("")
                                                              .SetContentDescription(message.Message)
                                                              .SetContentUrl(Uri.Parse(message.Link))
                                                              .JavaCast<ShareLinkContent.Builder>()
                                                              .Build();
                dialog.Show(content);
                LpBackend.Instance.AddSocialPost(new SocialPost("fb", message.Message));
            }
            else
            {
                var sendIntent = new Intent(Intent.ActionSend);
                // if you want add photo - type must be "image/*"
                sendIntent.SetType("text/plain");
                var type = GetPackageName();
                if (!String.IsNullOrEmpty(type))
                {
                    sendIntent.SetPackage(type);
                    // The message and link are joined with one space, so "Hello" and a link L give
                    // "Hello L".
                    sendIntent.PutExtra(Intent.ExtraText, message.Message + " " + message.Link);
                    LpFrontend.Context.StartActivity(sendIntent);
                    // Records the post under a short network code. A network without a case here
                    // is shared but not recorded.
                    switch (SocialType)
                    {
                        case SocialAccount.SocialNetworkType.Vkontakte:
                            LpBackend.Instance.AddSocialPost(new SocialPost("vk", message.Message));
                            break;
                        case SocialAccount.SocialNetworkType.Facebook:
                            LpBackend.Instance.AddSocialPost(new SocialPost("fb", message.Message));
                            break;
                        case SocialAccount.SocialNetworkType.Twitter:
                            LpBackend.Instance.AddSocialPost(new SocialPost("tw", message.Message));
                            break;
                        case SocialAccount.SocialNetworkType.Odnoklassniki:
                            LpBackend.Instance.AddSocialPost(new SocialPost("odk", message.Message));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Uses only the first account of the Twitter login account type and passes its Name to
        /// ApplyTwitterId. With no such accounts, nothing changes.
        /// </summary>
        public void GetTwitterDataFromAccount()
        {
            var twitterAccounts = AccountManager.Get(LpFrontend.Context).GetAccountsByType("com.twitter.android.auth.login");
            if (twitterAccounts == null || twitterAccounts.Length == 0) return;
            LpBackend.Instance.ApplyTwitterId(twitterAccounts[0].Name);
        }

        /// <summary>
        /// First makes sure a Vkontakte account exists in the backend, then stops if that account
        /// already has an Id. Otherwise it reads the first device account of the Vkontakte package
        /// type and splits its name on spaces. Only a name with exactly two parts fills the first
        /// and last name, so "First Last" gives "First" and "Last", while one word or three words
        /// leave both unchanged.
        /// </summary>
        public void GetVkontakteDataFromAccount()
        {
            if (LpBackend.Instance.VkontakteAccount == null)
            {
                SocialMethods.AddAccount(new SocialAccount(SocialAccount.SocialNetworkType.Vkontakte));
            }
            if (LpBackend.Instance.VkontakteAccount != null && !String.IsNullOrEmpty(LpBackend.Instance.VkontakteAccount.Id))
                return;
            var accounts = AccountManager.Get(LpFrontend.Context).GetAccountsByType(VkontakteAppLink);
            if (accounts == null || accounts.Length == 0) return;
            var name = accounts[0].Name.Split(' ');
            if (name.Length == 2)
            {
                LpBackend.Instance.VkontakteAccount.FirstName = name[0];
                LpBackend.Instance.VkontakteAccount.LastName = name[1];
            }
        }
    }
}
