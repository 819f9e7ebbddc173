namespace BackendLibrary.Backend.EngineFolder.Persistence
{
    /// <summary>
    /// Settings that survive clearing the cache: which server and partner the app works with, the
    /// chosen language and city, and whether the first launch was ever completed.
    /// </summary>
    public class PersistenceFields
    {
        public string ServerUrl { get; set; }

        public int PartnerId { get; set; }

        /// <summary>
        /// Zero means no language was chosen yet.
        /// </summary>
        public int SelectedLanguageId { get; set; }

        /// <summary>
        /// Zero means no city was chosen yet.
        /// </summary>
        public int SelectedCityId { get; set; }

        public bool WPCanUseGeolocation { get; set; }

        /// <summary>
        /// Set once the first-launch chain reached its end with this server and partner.
        /// </summary>
        public bool FirstLaunchCompleted { get; set; }
    }
}
