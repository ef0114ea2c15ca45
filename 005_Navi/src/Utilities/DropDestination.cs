/*
 * Where a drop lands relative to its target: before it, after it, or onto it; each value is a
 * separate bit.
 */
namespace Navi.Utilities
{
    public enum DropDestination
    {
        None = 0,
        DropBefore = 1,
        DropAfter = 2,
        DropOnto = 4,
    }
}
