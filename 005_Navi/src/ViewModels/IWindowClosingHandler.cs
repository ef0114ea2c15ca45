/*
 * Answers whether a window may close at the moment it is asked.
 */
namespace Navi.ViewModels
{
    internal interface IWindowClosingHandler
    {
        bool CanCloseWindow();
    }
}
