namespace LmCore.Session
{
    /// <summary>
    /// A enumeration to specify the valid or invalid.
    /// </summary>
    internal enum ValidType
    {
        /// <summary>
        /// Invalid.
        /// </summary>
        DISABLE = 0,

        /// <summary>
        /// Valid.
        /// </summary>
        ENABLE,
    }
}
