/*
 * Declares a single method that returns a SharedEditingContext to callers.
 */
namespace LmCore.Utility
{
    public interface ISharedEditingContextProvider
    {
        SharedEditingContext GetContext();
    }
}
