/*
 * Exposes an activation command, a settable activated flag and a read-only disposed flag.
 */
using System.Windows.Input;

namespace Navi.ViewModels
{
    public interface ISupportContentActivation
    {
        ICommand ActivateCommand { get; }
        bool IsActivated { get; set; }
        bool IsDisposed { get; }
    }
}
