/*
 * Exposes the Consts key names under the names FormActivity uses for its intent extras, so senders
 * and FormActivity read and write the same keys.
 */
using Frontend.Helpers;

namespace Frontend.Constants
{
    /// <summary>
    /// Intent extra names of FormActivity.
    /// </summary>
    public static class ConstantsFrontend
    {
        public const string ApplicationScreenTypeNameExtra = Consts.ApplicationScreenType;
        public const string ExitApplicationOnClosingActivityNameExtra = Consts.ExitAppOnClosingActivity;
        public const string PersonalInfoScreenWhenShowNameExtra = Consts.PERSONAL_INFO_SCREEN_WHEN_SHOW;
        public const string CardIdNameExtra = Consts.CardId;
    }
}
