namespace LmCore.Utility
{
    /// <summary>
    /// the interface to specify the support update.
    /// </summary>
    public interface ISupportUpdate
    {
        /// <summary>
        /// Pair each BeginUpdate with an EndUpdate, preferably in try/finally.
        /// </summary>
        void BeginUpdate();
        void EndUpdate();
    }
}
