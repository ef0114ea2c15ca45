/*
 * Exposes a settable Action taking ProgressChangedEventArgs as the operation's current progress
 * reporter.
 */
using System;
using System.ComponentModel;

namespace LmCore.Utility
{
    internal interface IReportableInsideAsyncOperation
    {
        Action<ProgressChangedEventArgs> CurrentReportProgressAction
        {
            get; set;
        }
    }
}
