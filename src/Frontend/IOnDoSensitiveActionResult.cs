/*
 * Receives the PermissionChecker when a sensitive action reports it has completed.
 */
using Frontend.Helpers;

namespace Frontend
{
    public interface IOnDoSensitiveActionResult
    {
        void OnSensitiveActionCompleted(PermissionChecker checker);
    }
}
