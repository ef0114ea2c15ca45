/*
 * Exception for failed saves that carries a failure reason, an optional retry file path and a
 * message; the inner-exception constructor leaves both strings empty.
 */
using System;

namespace LmCore.Utility
{
    public class SaveException : Exception
    {
        public SaveException(SaveFailureReason reason, string retryFilePath = "", string errorMessage = "")
        {
            Reason = reason;
            // NotEnoughFreeSpace failures put the kept temporary file here so the copy can be
            // retried.
            RetryFilePath = retryFilePath;
            ErrorMessage = errorMessage;
        }

        public SaveException(SaveFailureReason reason, Exception innerException)
            : base(string.Empty, innerException)
        {
            Reason = reason;
            RetryFilePath = string.Empty;
            ErrorMessage = string.Empty;
        }

        public SaveFailureReason Reason { get; private set; }
        public string RetryFilePath { get; private set; }
        public string ErrorMessage { get; private set; }
    }
}
