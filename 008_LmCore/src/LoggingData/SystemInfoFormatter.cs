using LmCore.MarkingData;

namespace LmCore.LoggingData
{
    /// <summary>
    /// Turns system information fields into text for file output.
    /// </summary>
    internal static class SystemInfoFormatter
    {
        /// <summary>
        /// Fixed names of the installed network option; states without a network give an empty
        /// string.
        /// </summary>
        internal static string NetworkOptionToFixedName(NetworkOptionState state)
        {
            switch (state)
            {
                case NetworkOptionState.Profinet:
                    return "PROFINET";
                case NetworkOptionState.EtherNetIP:
                    return "EtherNet/IP";
                default:
                    return string.Empty;
            }
        }
    }
}
