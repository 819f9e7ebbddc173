namespace Frontend.Utils
{
    /// <summary>
    /// Inside the Frontend namespaces the name Utils means Frontend.Utils, so dialog fragments
    /// there that derive from Utils.SafeDialogFragment get the global class through this one.
    /// </summary>
    public class SafeDialogFragment : global::Utils.SafeDialogFragment
    {
    }
}
