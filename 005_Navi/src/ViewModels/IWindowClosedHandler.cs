/*
 * Receives a call after a window has closed, passing the CloseReason for the close.
 */
namespace Navi.ViewModels
{
    internal interface IWindowClosedHandler
    {
        void WindowClosed(CloseReason closeReason);
    }
}
