using System;
using System.Diagnostics.CodeAnalysis;

namespace DeleteUserData.ViewModels.Commands
{
    /// <summary>
	/// 中継コマンド
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public class RelayCommand<TParameter> : RelayCommandBase
    {
        #region Private field(s)
        private readonly Action<TParameter> execute;
        private readonly Predicate<TParameter> canExecute;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="execute">実行メソッド</param>
        public RelayCommand(Action<TParameter> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="execute">実行メソッド</param>
        /// <param name="canExecute">実行可能かのメソッド</param>
        public RelayCommand(Action<TParameter> execute, Predicate<TParameter> canExecute)
            : base(true)
        {
            // Either delegate may be null; both are checked when called rather than here.
            this.execute = execute;
            this.canExecute = canExecute;
        }
        #endregion

        #region Override method(s)
        /// <summary>
        /// Override method of base class.
        /// </summary>
        /// <param name="parameter">
        /// Object to be used by the command.
        /// If the command does not require data to be passed, this object can be set to null.
        /// </param>
        /// <returns>
        /// true if command can be executed otherwise false.
        /// </returns>
        protected override bool CanExecute(object parameter)
        {
            // Null becomes default(TParameter), e.g. 0 for int. A non-null value of another type
            // throws InvalidCastException here.
            TParameter param = default(TParameter);
            if (parameter != null)
            {
                param = (TParameter)parameter;
            }
            return this.CanExecute(param);
        }
        /// <summary>
        /// Override method of base class.
        /// </summary>
        /// <param name="parameter">
        /// Object to be used by the command.
        /// If the command does not require data to be passed, this object can be set to null.
        /// </param>
        protected override void Execute(object parameter)
        {
            TParameter param = default(TParameter);
            if (parameter != null)
            {
                param = (TParameter)parameter;
            }
            this.Execute(param);
        }
        #endregion

        #region Private method(s)
        private bool CanExecute(TParameter parameter)
        {
            // Without a predicate the command is always executable.
            return this.canExecute == null || this.canExecute(parameter);
        }

        private void Execute(TParameter parameter)
        {
            // A null execute delegate makes Execute do nothing.
            this.execute?.Invoke(parameter);
        }
        #endregion
    }
}
