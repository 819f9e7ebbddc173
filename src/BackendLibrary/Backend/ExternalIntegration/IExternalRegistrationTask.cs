namespace BackendLibrary.Backend.ExternalIntegration
{
    /// <summary>
    /// Marks the tasks of the registration in the partner's external system.
    /// </summary>
    public interface IExternalRegistrationTask
    {
    }
}
