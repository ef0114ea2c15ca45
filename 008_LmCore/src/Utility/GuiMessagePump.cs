using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;

namespace LmCore.Utility
{
    /// <summary>
    /// Pumps the GUI thread's messages while it waits for a background worker whose completion is
    /// posted to that thread. A thread without a GUI synchronization context (the console program,
    /// tests, Mono without a display) gets those completions on the thread pool and has nothing to
    /// pump.
    /// </summary>
    internal static class GuiMessagePump
    {
        internal static void DoEvents()
        {
            var context = SynchronizationContext.Current;
            if (context is WindowsFormsSynchronizationContext || context is DispatcherSynchronizationContext)
            {
                Application.DoEvents();
            }
        }
    }
}
