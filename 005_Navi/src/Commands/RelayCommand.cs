using System;

namespace Navi.Commands
{
	/// <summary>
	/// リレーコマンドクラス
	/// </summary>
	/// <typeparam name="TParameter">パラメータ型</typeparam>
	public class RelayCommand<TParameter> : RelayCommandBase
	{
		#region Declarations

		private readonly Action<TParameter> execute;
		private readonly Predicate<TParameter> canExecute;

		#endregion

		#region Construction

		/// <summary>
		/// リレーコマンドを初期化します。
		/// </summary>
		/// <param name="execute">実行処理</param>
		public RelayCommand(Action<TParameter> execute)
			: this(execute, null)
		{
		}

		/// <summary>
		/// リレーコマンドを初期化します。
		/// </summary>
		/// <param name="execute">実行処理</param>
		/// <param name="canExecute">実行可否判定処理</param>
		public RelayCommand(Action<TParameter> execute, Predicate<TParameter> canExecute)
		{
			this.execute = execute;
			this.canExecute = canExecute;
		}

		#endregion

		#region Method

		/// <summary>
		/// 実行可否判定
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		/// <returns>実行可能な場合はtrue。それ以外の場合はfalse。</returns>
		protected override bool CanExecute(object parameter)
		{
			// A null parameter becomes default(TParameter), e.g. 0 for int. A non-null value of
			// another type makes the cast throw InvalidCastException.
			TParameter parsedParameter = default(TParameter);
			if (null != parameter)
			{
				parsedParameter = (TParameter)parameter;
			}

			// Resolves to the private typed overload below.
			return this.CanExecute(parsedParameter);
		}

		/// <summary>
		/// 実行処理
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		protected override void Execute(object parameter)
		{
			// Same null handling and cast rule as in CanExecute.
			TParameter parsedParameter = default(TParameter);
			if (null != parameter)
			{
				parsedParameter = (TParameter)parameter;
			}

			this.Execute(parsedParameter);
		}

		/// <summary>
		/// 実行可否判定
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		/// <returns>実行可能な場合はtrue。それ以外の場合はfalse。</returns>
		private bool CanExecute(TParameter parameter)
		{
			// A missing predicate means the command is always executable.
			return this.canExecute?.Invoke(parameter) ?? true;
		}

		/// <summary>
		/// 実行処理
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		private void Execute(TParameter parameter)
		{
			// A null execute delegate makes the command do nothing.
			this.execute?.Invoke(parameter);
		}

		#endregion
	}
}
