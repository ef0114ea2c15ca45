using System;
using System.Windows.Input;

namespace Navi.Commands
{
	/// <summary>
	/// リレーコマンドクラス
	/// </summary>
	public abstract class RelayCommandBase : ICommand
	{
		#region Construction

		/// <summary>
		/// リレーコマンドを初期化します。
		/// </summary>
		protected RelayCommandBase()
		{
		}

		#endregion

		#region Event

		/// <summary>
		/// 実行必要性判定イベント
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			// Forwarded to CommandManager.RequerySuggested, so WPF re-queries CanExecute whenever
			// it suggests a requery.
			add { CommandManager.RequerySuggested += value.Invoke; }
			remove { CommandManager.RequerySuggested -= value.Invoke; }
		}

		#endregion

		#region Method

		/// <summary>
		/// 実行可否判定
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		/// <returns>実行可能な場合はtrue。それ以外の場合はfalse。</returns>
		bool ICommand.CanExecute(object parameter)
		{
			// Explicit implementations route ICommand callers to the protected members that
			// subclasses override.
			return this.CanExecute(parameter);
		}

		/// <summary>
		/// 実行処理
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		void ICommand.Execute(object parameter)
		{
			this.Execute(parameter);
		}

		/// <summary>
		/// 実行可否判定
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		/// <returns>実行可能な場合はtrue。それ以外の場合はfalse。</returns>
		protected abstract bool CanExecute(object parameter);

		/// <summary>
		/// 実行処理
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		protected abstract void Execute(object parameter);

		#endregion
	}
}
