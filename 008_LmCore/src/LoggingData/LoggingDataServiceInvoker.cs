/*
 * Gets the refined logging data provider from a host, returning null when the host does not
 * implement ILoggingDataService.
 */
namespace LmCore.LoggingData
{
    public static class LoggingDataServiceInvoker
    {
        public static IRefinedLoggingDataProvider GetProvider(IDestinationHost host)
        {
            var service = host as ILoggingDataService;
            return service?.GetRefinedLoggingDataProvider();
        }
    }
}
