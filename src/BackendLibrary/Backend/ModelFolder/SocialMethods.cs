/*
 * Static helpers that set or clear the Vkontakte, Facebook and Odnoklassniki account slots in the
 * engine model, logging each step. Adding an account stores it in its slot and schedules a task to
 * download its user info. Dropping puts a fresh empty account of the same type in the slot, and a
 * Twitter id is only logged.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.LogFolder;
using BackendLibrary.SocialNetworks;

namespace BackendLibrary.Backend.ModelFolder
{
    public class SocialMethods
    {
        /// <summary>
        /// Account types other than the three handled leave the model unchanged and schedule no
        /// task, but both log lines are still written.
        /// </summary>
        public static void AddAccount(SocialAccount socialAccount)
        {
            LpLogger.LOG_D("Trying to add social account of type: " + socialAccount.NetworkType);
            switch (socialAccount.NetworkType)
            {
                case SocialAccount.SocialNetworkType.Vkontakte:
                    Engine.Instance.Model.VkontakteAccount = socialAccount;
                    // The task gets the account just stored in the model slot, so it works on the
                    // same object the model holds.
                    Engine.ScheduleTask(new DownloadSocialAccountUserInfoTask(Engine.Instance.Model.VkontakteAccount));
                    break;
                case SocialAccount.SocialNetworkType.Facebook:
                    Engine.Instance.Model.FacebookAccount = socialAccount;
                    Engine.ScheduleTask(new DownloadSocialAccountUserInfoTask(Engine.Instance.Model.FacebookAccount));
                    break;
                case SocialAccount.SocialNetworkType.Odnoklassniki:
                    Engine.Instance.Model.OdnoklassnikiAccount = socialAccount;
                    Engine.ScheduleTask(new DownloadSocialAccountUserInfoTask(Engine.Instance.Model.OdnoklassnikiAccount));
                    break;
            }
            LpLogger.LOG_D("Social account of type: " + socialAccount.NetworkType + " was added");
        }

        /// <summary>
        /// Each slot gets a new SocialAccount of the same network type instead of null, and no
        /// download task is scheduled.
        /// </summary>
        public static void DropAccount(SocialAccount.SocialNetworkType socialNetworkType)
        {
            try
            {
                LpLogger.LOG_D("Trying to drop social account of type: " + socialNetworkType);
                switch (socialNetworkType)
                {
                    case SocialAccount.SocialNetworkType.Facebook:
                        Engine.Instance.Model.FacebookAccount = new SocialAccount(SocialAccount.SocialNetworkType.Facebook);
                        break;
                    case SocialAccount.SocialNetworkType.Vkontakte:
                        Engine.Instance.Model.VkontakteAccount = new SocialAccount(SocialAccount.SocialNetworkType.Vkontakte);
                        break;
                    case SocialAccount.SocialNetworkType.Odnoklassniki:
                        Engine.Instance.Model.OdnoklassnikiAccount = new SocialAccount(SocialAccount.SocialNetworkType.Odnoklassniki);
                        break;
                }
                LpLogger.LOG_D("Social account of type: " + socialNetworkType + " was dropped");
            }
            catch (System.Exception e)
            {
                // Any exception while dropping is logged as a warning and not rethrown, so callers
                // cannot tell a failed drop from a successful one.
                LpLogger.LOG_W("Cant drop social account", e);
            }
        }
        
        /// <summary>
        /// Returns without logging on null or empty input; otherwise it only writes a debug log
        /// line and changes no model state.
        /// </summary>
        public static void ApplyTwitterId(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            LpLogger.LOG_D("Trying to apply twitterId (iPhone): " + id);
        }
    }
}
