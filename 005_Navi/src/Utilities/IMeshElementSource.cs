using LmCore.MarkingData;

namespace Navi.Utilities
{
    /// <summary>
    /// メッシュ要素ツリーのデータソースを表します。
    /// </summary>
    public interface IMeshElementSource
    {
        /// <summary>
        /// このデータソースが保持するマーキングファイルを取得します。
        /// </summary>
        /// <returns></returns>
        MarkingFile GetMarkFile();
    }
}
