namespace TorriDor.Configuration
{
    /// <summary>
    /// The partner this build is made for.
    /// </summary>
    public static class Configuration
    {
        public const int PartnerId = 1;
#if DEBUG
        public const BuildMode BuildMode = TorriDor.Configuration.BuildMode.Test;
#else
        public const BuildMode BuildMode = TorriDor.Configuration.BuildMode.Release;
#endif
        public const int DefaultLanguageId = 1;
        public const string ApplicationName = "Fenlenex";
    }
}
