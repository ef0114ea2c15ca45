namespace LmCore.Utility
{
    /// <summary>
    /// Bit flag operations on integer setting values, in the static form the callers use; the
    /// work is done by the int extensions of <see cref="CommonExtensionMethods"/>.
    /// </summary>
    public static class FlagOperation
    {
        /// <summary>
        /// Sets the bits of <paramref name="flag"/> in <paramref name="value"/>, or clears them
        /// when <paramref name="isSet"/> is false.
        /// </summary>
        public static int SetFlag(int value, int flag, bool isSet = true)
        {
            return value.SetFlag(flag, isSet);
        }

        /// <summary>
        /// True when every bit of <paramref name="flag"/> is set in <paramref name="value"/>.
        /// </summary>
        public static bool HasFlag(int value, int flag)
        {
            return value.HasFlag(flag);
        }
    }
}
