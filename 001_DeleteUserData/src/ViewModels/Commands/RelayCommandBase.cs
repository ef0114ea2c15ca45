using System;
using System.Windows.Input;

namespace DeleteUserData.ViewModels.Commands
{
    /// <summary>
	/// コマンド基底クラス
	/// </summary>
	public abstract class RelayCommandBase : ICommand
    {
        #region ICommand member(s)

        /// <summary>
        /// The explicit interface members route to the protected overrides, so subclasses never
        /// expose Execute or CanExecute publicly.
        /// </summary>
        bool ICommand.CanExecute(object parameter)
        {
            return this.CanExecute(parameter);
        }
        void ICommand.Execute(object parameter)
        {
            this.Execute(parameter);
        }
        /// <summary>
        /// ICommand member.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Forwards to CommandManager.RequerySuggested, so WPF re-asks CanExecute after input
            // and focus changes. That event holds handlers weakly, so a subscriber must keep its
            // own reference to the handler.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        #endregion

        #region Constructor(s)
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="isAutoRequery">CanExcuteChnaged イベントを 自動で発火させるかどうか</param>
        protected RelayCommandBase(bool isAutoRequery = true)
        {
        }
        #endregion

        #region Abstract method(s)
        /// <summary>
        /// コマンドが実行可能かどうかを特定のロジックで判定します。
        /// </summary>
        /// <param name="parameter">
        /// コマンド用のオブジェクト。
        /// コマンドでデータを受け渡す必要がない場合は、このオブジェクトをnullに設定できます。
        /// </param>
        /// <returns>
        /// コマンドの実行が可能な場合は true。 それ以外の場合は false。
        /// </returns>
        protected abstract bool CanExecute(object parameter);

        /// <summary>
        /// コマンドの実行
        /// </summary>
        /// <param name="parameter">
        /// コマンド用のオブジェクト。
        /// コマンドでデータを受け渡す必要がない場合は、このオブジェクトをnullに設定できます。
        /// </param>
        protected abstract void Execute(object parameter);
        #endregion

    }
}
