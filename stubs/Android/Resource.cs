// Stand-in of Android.Resource: the framework resource ids the app and the stand-in widgets name.
namespace Android
{
    public sealed class Resource
    {
        public sealed class Id
        {
            public const int Button1 = 16908313;
            public const int Button2 = 16908314;
            public const int Button3 = 16908315;
            public const int Content = 16908290;
            public const int Home = 16908332;
            public const int List = 16908298;
            public const int Message = 16908299;
            public const int Text1 = 16908308;
            public const int Title = 16908310;
        }

        public sealed class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }

        public sealed class Style
        {
            public const int ThemeBlackNoTitleBar = 16973830;
            public const int ThemeTranslucentNoTitleBar = 16973841;
            public const int ThemeHoloLightDialog = 16973939;
        }

        public sealed class Color
        {
            public const int Transparent = 17170445;
        }
    }
}
