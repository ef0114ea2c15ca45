/*
 * Represents one row of the executable-operation list: an operation id, its display name and
 * whether the operation can currently run.
 */
using LmCore.MarkingData;
using LmCore.Utility;

namespace Navi.ViewModels
{
    /// <summary>
    /// 実行可能状態のリストの各行のViewModel
    /// </summary>
    public class OperationPrivilegeViewModel : ViewModelBase
    {
        /// <summary>
        /// Exposed internally through Key.
        /// </summary>
        private readonly ExecutableOperationId _key;
        private bool canExecute;
        /// <summary>
        /// 内容
        /// </summary>
        private readonly string _name = string.Empty;
        /// <summary>
        /// 目的のExecutableOperationに基づいて初期化する。
        /// </summary>
        /// <param name="id">対象のExecutableOperationのKey</param>
        /// <param name="operation">対象のExecutableOperation</param>
        public OperationPrivilegeViewModel(ExecutableOperationId id, ExecutableOperation operation)
        {
            _key = id;
            // The display name is computed once here, and Name returns this stored string from
            // then on.
            _name = _key.GetDisplayName();
            // A null operation gives false, so the row shows as not executable until CanExecute is
            // set.
            CanExecute = operation?.CanExecute ?? false;
        }
        /// <summary>
        /// 設定名
        /// </summary>
        [LocalizedDisplayName("Name")]
        public string Name { get { return _name; } }
        /// <summary>
        /// 実行可能か否か
        /// </summary>
        public bool CanExecute { get => canExecute; set => SetPropertyValue(value, ref canExecute); }
        /// <summary>
        /// 実行可能項目のID
        /// </summary>
        internal ExecutableOperationId Key
        {
            get { return _key; }
        }
    }
}
