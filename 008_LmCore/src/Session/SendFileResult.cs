namespace LmCore.Session
{
    /// <summary>
    /// A enumime to specify the send file command result.
    /// </summary>
    public enum SendFileResult
    {
        /// <summary>
        /// Normal
        /// </summary>
        OK,

        /// <summary>
        /// Error
        /// </summary>
        NG,

        /// <summary>
        /// Insufficient memory
        /// </summary>
        NOMEM,
    }
}
