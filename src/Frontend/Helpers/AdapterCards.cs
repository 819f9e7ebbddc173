namespace Frontend.Helpers
{
    /// <summary>
    /// View types of the card lists, as ApplicationCardsAdapter produces them: the section header
    /// and the ordinary card.
    /// </summary>
    public static class AdapterCards
    {
        public const int HEADER_VIEW_ID = Resource.Id.sectionHeaderElement;
        public const int NORMAL_VIEW_ID = Resource.Id.simpleCardElement;
    }
}
