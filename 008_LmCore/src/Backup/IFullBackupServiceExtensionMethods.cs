/*
 * Lets a full backup run without a progress reporter: the extension forwards null as the reporter,
 * and it returns null when the service is null.
 */
using LmCore.Utility;

namespace LmCore.Backup
{
    internal static class IFullBackupServiceExtensionMethods
    {
        internal static FullBackupResult Execute(this IFullBackupService service, FullBackupParameter parameter, CancellationTokenProxy cancelToken)
        {
            if (service == null)
            {
                return null;
            }
            return service.Execute(parameter, cancelToken, null);
        }
    }
}
