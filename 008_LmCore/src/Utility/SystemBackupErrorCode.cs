namespace LmCore.Utility
{
    /// <summary>
    /// Defined error codes occured on system backup process.
    /// </summary>
    public enum SystemBackupErrorCode
    {
        /// <summary>
        /// Failures are negative. Unexecuted is positive, so a result above zero does not mean
        /// success.
        /// </summary>
        FileWriteError = -3,
        DataReadError = -2,
        FileOpenError = -1,

        /// <summary>
        /// The operation is secceeded.
        /// </summary>
        NoError = 0,
        Unexecuted = 1
    }
}
