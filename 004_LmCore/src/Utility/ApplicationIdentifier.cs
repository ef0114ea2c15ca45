/*
 * Decides once, from the entry assembly's name compared with a fixed name ignoring case, whether
 * the app runs as NAVI, and stores the answer in IsExecutingNavi. Later calls to Initialize return
 * at once.
 */
namespace LmCore.Utility
{
    /// <summary>
    /// アプリケーション識別
    /// </summary>
    public static class ApplicationIdentifier
    {
        /// <summary>
        /// NAVIのアセンブリ名
        /// </summary>
        private const string NAVI_ASSEMBLY_NAME = "LaserMarkerNAVIsmart";

        private static bool _initialized = false;

        public static void Initialize()
        {
            if (_initialized)
            {
                return;
            }

            var name = (AssemblyHelper.GetAppAssembly()?.GetName()?.Name ?? string.Empty);
            if (string.IsNullOrEmpty(name))
            {
                // Thrown when no entry assembly is found or it has no name, and _initialized stays
                // false.
                throw new System.Exception("ApplicationIdentifierを初期化できませんでした。");
            }


            // Until Initialize succeeds, IsExecutingNavi reads false.
            IsExecutingNavi = StringHelper.CompareOrdinalIgnoreCase(NAVI_ASSEMBLY_NAME, name);

            _initialized = true;
        }

        /// <summary>
        /// NAVIで実行中かどうか
        /// </summary>
        public static bool IsExecutingNavi
        {
            get;
            private set;
        }
    }
}
