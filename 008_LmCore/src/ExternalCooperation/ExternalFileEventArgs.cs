/*
 * Carries the two paths of an externally updated file to ResourceUpdated handlers; null arguments
 * become empty strings, so neither property is null.
 */
using System;

namespace LmCore.ExternalCooperation
{
    public class ExternalFileEventArgs : EventArgs
    {
        public ExternalFileEventArgs(string receivedFilePath, string sourceFilePath)
        {
            ReceivedFilePath = receivedFilePath ?? string.Empty;
            SourceFilePath = sourceFilePath ?? string.Empty;
        }

        public string ReceivedFilePath { get; private set; }

        public string SourceFilePath { get; private set; }
    }
}
