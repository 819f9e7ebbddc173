namespace Frontend
{
    /// <summary>
    /// Analytics keys of this build. An empty AppsFlyer key turns AppsFlyer tracking off.
    /// </summary>
    public static class GoogleAnalyticas
    {
        public const string AppsFlyerDeveloperKey = "";
    }
}
