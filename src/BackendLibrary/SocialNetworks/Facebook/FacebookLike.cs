/*
 * Confirms that the client joined a card's social group and then rewards it. The like is recorded
 * on the account, the card moves from shown to hidden, and the model is saved and synced. The
 * Graph API check runs on a background task. OnJoined holds the shared steps and is also called by
 * the VK check.
 */
using System;
using System.Linq;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.LogFolder;
using Newtonsoft.Json.Linq;

namespace BackendLibrary.SocialNetworks.Facebook
{
    /// <summary>
    /// Checks through the Graph API whether the client joined the group of a Facebook card.
    /// </summary>
    public static class FacebookLike
    {
        /// <summary>
        /// Runs in the background. A join found marks the like as checked, hides the card and
        /// syncs; showSuccessMessage also tells the client.
        /// </summary>
        public static void CheckUserJoinedFacebook(string groupId, string successMessage, int cardId, SocialAccount account, bool showSuccessMessage)
        {
            // Without a token or a group id no request is made and nothing changes.
            if (account == null || string.IsNullOrEmpty(account.AccessToken) || string.IsNullOrEmpty(groupId))
            {
                return;
            }
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    var reply = SocialAccount.GetJson("https://graph.facebook.com/me/groups?fields=id&limit=1000&access_token=" + Uri.EscapeDataString(account.AccessToken));
                    var groups = reply["data"] as JArray;
                    // Group ids are compared as text, so an entry with no id never matches. A
                    // client who isn't in the group gets no log entry and no change.
                    var joined = groups != null && groups.Any(group => (string) group["id"] == groupId);
                    if (joined)
                    {
                        OnJoined(cardId, account, successMessage, showSuccessMessage);
                    }
                }
                catch (Exception e)
                {
                    LpLogger.LOG_W("Cant check like Facebook for card " + cardId, e);
                }
            });
        }

        internal static void OnJoined(int cardId, SocialAccount account, string successMessage, bool showSuccessMessage)
        {
            lock (Model.Lock)
            {
                var like = account.FindLikeByCardId(cardId);
                if (like == null)
                {
                    // A like the account doesn't hold yet is created and added, so the join is
                    // recorded even when no like was started for this card.
                    like = new Like(cardId, "", true, false);
                    account.Likes.Add(like);
                }
                like.IsLiked = true;
                like.NeedToCheckLike = false;
                // Only a card still among the shown ones is moved, and the sections are resorted
                // after the move.
                var card = Engine.Instance.Model.GetCardFromShown(cardId);
                if (card != null)
                {
                    Engine.Instance.Model.MoveCardFromShownToHidden(card);
                    Engine.Instance.Model.SortSections();
                }
            }
            // Save, sync and the screen update run after the model lock is released.
            Engine.ScheduleSaveModelImmediately();
            Engine.ScheduleSyncImmediately();
            LpBackend.Instance.Frontend.UpdateMainScreen(false);
            if (showSuccessMessage && !string.IsNullOrEmpty(successMessage))
            {
                LpBackend.Instance.Frontend.ShowPopup(successMessage);
            }
        }
    }
}
