namespace LmCore.Utility
{
    /// <summary>
    /// 端末情報ボードの種類(<c>VersionInfo.TerminfoBoardType</c> の値)です。
    /// </summary>
    public static class TerminfoBoardType
    {
        /// <summary>RL78 ボード。</summary>
        public const int RL78 = 1;
    }
}
