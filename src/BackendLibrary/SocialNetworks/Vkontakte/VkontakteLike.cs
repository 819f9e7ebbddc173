/*
 * Checks through the VK API whether the client is a member of a card's group, taking the group's
 * name from the card's link. A confirmed membership is handled by FacebookLike.OnJoined, so both
 * networks record the like, hide the card and sync the same way.
 */
using System;
using BackendLibrary.LogFolder;
using BackendLibrary.SocialNetworks.Facebook;

namespace BackendLibrary.SocialNetworks.Vkontakte
{
    /// <summary>
    /// Checks through the VK API whether the client joined the group of a VK card.
    /// </summary>
    public static class VkontakteLike
    {
        /// <summary>
        /// The group is named by the last path segment of its link ("https://vk.com/club1" ->
        /// "club1").
        /// </summary>
        public static string GetGroupName(string link)
        {
            if (string.IsNullOrEmpty(link))
            {
                return "";
            }
            // Trailing slashes are removed first, then the query, and the last path segment is
            // kept: "a/club1?x=1" gives "club1", and a link with no '/' is returned whole.
            var trimmed = link.TrimEnd('/');
            var query = trimmed.IndexOf('?');
            if (query >= 0)
            {
                trimmed = trimmed.Substring(0, query);
            }
            return trimmed.Substring(trimmed.LastIndexOf('/') + 1);
        }

        public static void CheckUserJoinedVkontakte(string link, string successMessage, int cardId, SocialAccount account, bool showSuccessMessage)
        {
            if (account == null || string.IsNullOrEmpty(account.AccessToken))
            {
                return;
            }
            // The name is worked out on the calling thread before the background task starts.
            var group = GetGroupName(link);
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    var reply = SocialAccount.GetJson("https://api.vk.com/method/groups.isMember?v=5.131&group_id=" + Uri.EscapeDataString(group) +
                                                      "&access_token=" + Uri.EscapeDataString(account.AccessToken));
                    var member = reply["response"];
                    // Only a response whose text is "1" counts as joined; a missing response or
                    // any other value leaves the card as it was.
                    if (member != null && member.ToString() == "1")
                    {
                        FacebookLike.OnJoined(cardId, account, successMessage, showSuccessMessage);
                    }
                }
                catch (Exception e)
                {
                    LpLogger.LOG_W("Cant check like Vkontakte for card " + cardId, e);
                }
            });
        }
    }
}
