namespace LmCore
{
    /// <summary>
    /// ライト番号を表します。
    /// </summary>
    public enum LightId
    {
        /// <summary>ライト1。</summary>
        Light1 = 0,
        /// <summary>ライト2。</summary>
        Light2 = 1,
    }
}
