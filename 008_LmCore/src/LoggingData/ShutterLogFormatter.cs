namespace LmCore.LoggingData
{
    /// <summary>
    /// Turns shutter log fields into text for file output.
    /// </summary>
    internal static class ShutterLogFormatter
    {
        /// <summary>
        /// 1 is an opening and 0 a closing of the shutter; any other value gives an empty string.
        /// </summary>
        internal static string ActionToFixedName(byte action)
        {
            switch (action)
            {
                case 1:
                    return "Open";
                case 0:
                    return "Close";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The time in milliseconds, as a plain number.
        /// </summary>
        internal static string FormatTime(ushort milliseconds) => milliseconds.ToString();
    }
}
