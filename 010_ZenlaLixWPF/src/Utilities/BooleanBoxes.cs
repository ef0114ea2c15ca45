/*
 * Holds one shared boxed object per bool value, so boxing true or false reuses the same two
 * instances.
 */
namespace ZenlaLix.WPF.Utilities
{
    internal static class BooleanBoxes
    {
        internal static readonly object TrueBox = true;
        internal static readonly object FalseBox = false;
        internal static object Box(bool value)
        {
            return value ? TrueBox : FalseBox;
        }
    }
}
