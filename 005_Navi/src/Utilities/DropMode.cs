/*
 * Whether a drop moves or copies; None, with value zero, is the default.
 */
namespace Navi.Utilities
{
    public enum DropMode
    {
        None = 0,
        Move = 1,
        Copy = 2,
    }
}
