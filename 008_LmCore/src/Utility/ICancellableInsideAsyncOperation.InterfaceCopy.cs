/*
 * Exposes a settable Func<bool> as the operation's current cancel check.
 */
using System;

namespace LmCore.Utility
{
    internal interface ICancellableInsideAsyncOperation
    {
        Func<bool> CurrentCancelFunc { get; set; }
    }
}
