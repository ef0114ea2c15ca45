namespace LmCore.MarkingEdit {
    /// <summary>
    /// Do applies the change, Undo restores the original and Redo applies it again. IsValid reports
    /// whether the change may run.
    /// </summary>
    public interface IUndoableCommand {

        /// <summary>
        /// 指定された情報に置き換えます。
        /// </summary>
        void Do();

        /// <summary>
        /// 元の情報に戻します。
        /// </summary>
        void Undo();

        /// <summary>
        /// 指定された情報に置き換えます。
        /// </summary>
        void Redo();

        /// <summary>
        /// この変更情報が実行有効かどうか検証します。
        /// </summary>
        /// <param name="validator">検証器</param>
        /// <returns>検証結果。有効なら真。</returns>
        bool IsValid(IUndoableCommandValidator validator);
    }
}
