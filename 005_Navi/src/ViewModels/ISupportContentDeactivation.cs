/*
 * Exposes the command that content offers for deactivating itself.
 */
using System.Windows.Input;

namespace Navi.ViewModels
{
    public interface ISupportContentDeactivation
    {
        ICommand DeactivateCommand { get; }
    }
}
