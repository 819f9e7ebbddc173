namespace TorriDor.Configuration
{
    /// <summary>
    /// The partner this build is made for.
    /// </summary>
    public static class Configuration
    {
        public const int PartnerId = 1;
        public const BuildMode BuildMode = TorriDor.Configuration.BuildMode.Release;
        public const int DefaultLanguageId = 1;
        public const string ApplicationName = "Fenlenex";
    }
}
