/*
 * Raises a cancelable request to close a window, and reports whether page navigation closed it.
 */
using System.ComponentModel;

namespace Navi.ViewModels
{
    internal interface IWindowCloseRequester
    {
        event CancelEventHandler WindowCloseRequest;
        bool IsClosedByPageNavigated { get; }
    }
}
