namespace Frontend.Helpers
{
    /// <summary>
    /// Feature keys the server turns on for a partner (checked with LpBackend.IsFeatureActive).
    /// </summary>
    public static class ConstantsWeb
    {
        public const string FEATURE_SHOW_SECTIONNAMES_ON_NAVIGATIONBAR = "show-section-names-on-navigation-bar";
    }
}
