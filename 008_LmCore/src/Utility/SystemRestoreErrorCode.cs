namespace LmCore.Utility
{
    /// <summary>
    /// Defined error codes occured on system restore process.
    /// </summary>
    public enum SystemRestoreErrorCode
    {
        /// <summary>
        /// Same numbering as the backup codes: failures are negative, and Unexecuted is 1.
        /// </summary>
        FileReadError = -3,
        DataWriteError = -2,
        FileOpenError = -1,

        /// <summary>
        /// The operation is secceeded.
        /// </summary>
        NoError = 0,
        Unexecuted = 1
    }
}
