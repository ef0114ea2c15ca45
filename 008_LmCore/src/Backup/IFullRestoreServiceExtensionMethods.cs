/*
 * Overloads of ReadFullData and Execute that leave out the progress reporter.
 */
using LmCore.Utility;

namespace LmCore.Backup
{
    internal static class IFullRestoreServiceExtensionMethods
    {
        /// <summary>
        /// Returns null for a null service; otherwise it forwards to the three-argument method with
        /// null as the reporter.
        /// </summary>
        internal static PrepareRestorationResult ReadFullData(this IFullRestoreService service, PrepareRestorationParameter parameter, CancellationTokenProxy cancelToken)
        {
            if (service == null)
            {
                return null;
            }
            return service.ReadFullData(parameter, cancelToken, null);
        }

        /// <summary>
        /// Same forwarding as ReadFullData, for the restore phase.
        /// </summary>
        internal static FullRestoreResult Execute(this IFullRestoreService service, FullRestoreParameter parameter, CancellationTokenProxy cancelToken)
        {
            if (service == null)
            {
                return null;
            }
            return service.Execute(parameter, cancelToken, null);
        }
    }
}
