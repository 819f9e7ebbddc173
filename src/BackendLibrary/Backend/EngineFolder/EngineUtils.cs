using System.Linq;
using BackendLibrary.Backend.ModelFolder.Questions;

namespace BackendLibrary.Backend.EngineFolder
{
    public static class EngineUtils
    {
        /// <summary>
        /// Takes the server clock from a reply, so LpDateTime.ServerUtcNow follows the server.
        /// </summary>
        public static void CorrectTime(long serverTimestamp)
        {
            if (serverTimestamp <= 0)
            {
                return;
            }
            Engine.Instance.Model.TimeDiffClientServer = serverTimestamp - LpDateTime.DateTimeTotalMillis(LpDateTime.Now);
        }

        /// <summary>
        /// Leaves the loading screen for the first screen: the external registration while the user
        /// is not authorized with the partner's system, the personal-info form when the partner asks
        /// for it at first launch and it was not filled yet (the sign-in screen first while the partner's
        /// social authorization is on and no e-mail is known), otherwise the main screen (asking to confirm the phone
        /// while the server requires it).
        /// </summary>
        public static void NavigateFromLoadingScreen()
        {
            var backend = LpBackend.Instance;
            var model = Engine.Instance.Model;
            var partnerInfo = model.PartnerInfo;

            if (partnerInfo != null && partnerInfo.ExternalIntegration != null
                && !string.IsNullOrWhiteSpace(partnerInfo.ExternalIntegration.ServerUrl)
                && !model.IsUserAuthorized)
            {
                backend.Frontend.ShowExternalRegistrationStartScreen();
                return;
            }

            if (backend.IsFeatureActive("enter-personal-info-at-first-launch") && !model.IsUserAuthorized
                && backend.GetPersonalInfoQuestions(WhenShow.FirstLaunch).Any())
            {
                if (!LpBackendUtils.IsUserRegistered())
                {
                    backend.Frontend.ShowSocialLoginScreen(false);
                    return;
                }
                backend.Frontend.ShowPersonalInfoScreen(false, WhenShow.FirstLaunch);
                return;
            }

            Engine.NeedToAskPhoneConfirmation = model.PhoneConfirmation != null && model.PhoneConfirmation.IsRequired && !model.PhoneConfirmation.IsConfirmed;
            backend.Frontend.ShowMainScreen();
        }
    }
}
