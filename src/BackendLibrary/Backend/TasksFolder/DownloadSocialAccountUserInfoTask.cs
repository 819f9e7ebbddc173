/*
 * Downloads profile information for one social account and schedules a model save. It skips
 * quietly when the user is not logged in to that network or when the engine reports no internet
 * connection. The task is always created as not necessary.
 */
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.SocialNetworks;

namespace BackendLibrary.Backend.TasksFolder
{
    public class DownloadSocialAccountUserInfoTask:Task
    {
        private readonly SocialAccount _socialAccount;

        public DownloadSocialAccountUserInfoTask(SocialAccount socialAccount) : base("DownloadSocialAccountUserInfoTask: " + socialAccount.NetworkType, false)
        {
            _socialAccount = socialAccount;
        }

        public override void ExecuteTask()
        {
            // Neither early return throws, so the task simply ends with no save.
            if (LpBackend.Instance.IsLoggedIn(_socialAccount.NetworkType) == false)
            {
                return;
            }
            if (Engine.NetworkState == EngineFolder.Network.NetworkState.NoInternetConnection)
            {
                return;
            }
            // The save is scheduled only after the download call returns.
            SocialAccount.DownloadUserInfo(_socialAccount);
            Engine.ScheduleSaveModelImmediately();
        }
    }
}
