using LmCore.MarkingData;
namespace LmCore.MarkingEdit {
    /// <summary>
    /// Judges a change from the data before and after it. True means valid.
    /// </summary>
    public interface IUndoableCommandValidator {

        /// <summary>
        /// この変更情報が実行有効かどうか検証する。
        /// </summary>
        /// <param name="oldData">対象に移譲する以前の実体</param>
        /// <param name="newData">対象に移譲する以降の実体</param>
        /// <returns>検証結果。有効なら真。</returns>
        bool IsValid(MarkingDataBase oldData, MarkingDataBase newData);
    }
}
