/*
 * Answers whether one more resource file still fits the marker's storage, and supplies the message
 * shown when it does not. The public overload takes the marker's file manager; the internal one
 * feeds the new file and the root file size change into a capacity checker and then asks it.
 */
using LmCore.MarkingData;
using LmCore.Session;

namespace LmCore.Utility
{
  /// <summary>
  /// 容量管理に関するインターフェースを表現します。
  /// </summary>
  public class ClusterCapacityCheckerFacade
  {
    /// <summary>
    /// 容量オーバー時に表示するエラーメッセージを取得します。
    /// </summary>
    /// <returns>エラーメッセージ</returns>
    public static string BuildCapacityErrorMessage()
    {
      return StringHelper.GetErrorMessage("E2122");
    }
    /// <summary>
    /// 容量をチェックします。
    /// </summary>
    /// <param name="marker">マーカー</param>
    /// <param name="addingFile">追加リソースファイル</param>
    /// <returns>True, 追加しても容量オーバーしない.</returns>
    public static bool HasCapacity(LaserMarker marker, ResourceFile addingFile)
    {
      ThrowIf.Null(marker, "marker");

      return HasCapacity(marker.FileManager, addingFile);
    }
    internal static bool HasCapacity(FileManager fileManager, ResourceFile addingFile)
    {
      ThrowIf.Null(fileManager, "fileManager");
      ThrowIf.Null(addingFile, "addingFile");

      using (var checker = new ClusterCapacityChecker(fileManager))
      {
        // Both size changes must be applied before HasCapacity is called, or the answer would
        // ignore part of the growth; the checker is disposed when the using block ends.
        checker.ReflectResourceFileSizeChanges(new ResourceFile[] { addingFile });
        checker.ReflectRootFileSizeChange();
        return checker.HasCapacity();
      }
    }
  }
}
