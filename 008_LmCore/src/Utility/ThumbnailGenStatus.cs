/*
 * Four outcome states for thumbnail generation, with NoResult as the zero default.
 */
namespace LmCore.Utility
{
    public enum ThumbnailGenStatus
    {
        NoResult = 0,
        Succeeded,
        Warning,
        Failed
    }
}
