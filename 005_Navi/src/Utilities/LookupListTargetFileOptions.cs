namespace Navi.Utilities
{
    /// <summary>
    /// None is zero, so an unset option targets neither the editing file nor the file to mark.
    /// </summary>
    public enum LookupListTargetFileOptions
    {
        None = 0,

        /// <summary>
        /// 編集中のファイル
        /// </summary>
        EditingFile = 1,

        /// <summary>
        /// 次回出力に使われるファイル
        /// </summary>
        FileToMark = 2,
    }
}
