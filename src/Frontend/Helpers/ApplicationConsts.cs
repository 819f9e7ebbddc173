namespace Frontend.Helpers
{
    /// <summary>
    /// Intent and bundle keys shared by the screens; the strings are the ones the backend update
    /// bundles and MainScreenActivity use.
    /// </summary>
    public static class ApplicationConsts
    {
        public const string SECTION_ID = Consts.SectionId;
        public const string UPDATE_TYPE = Consts.UpdateType;
        public const string CARD_ID = Consts.CardId;
    }
}
