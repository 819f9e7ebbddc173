namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// Marks of a dish: spiciness levels and vegan.
    /// </summary>
    public enum BadgeType
    {
        Hot1,
        Hot2,
        Hot3,
        Vegan
    }
}
