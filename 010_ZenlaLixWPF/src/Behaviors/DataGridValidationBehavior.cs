/*
 * Validates the editing TextBox of a DataGrid cell when a commit is requested, and keeps the cell
 * in edit mode until the input passes. On a Commit, the DataGridCellValidationRule entries on the
 * Text binding are run without updating the source. A failure cancels the commit, restores the
 * bound value and refocuses the box, and once the UI is idle the rule's error text is raised under
 * "MK_ShowMessage". A pass commits the whole row at once, and a cancelled edit is restarted once
 * the dispatcher is idle. isForceCommitEditActive keeps the behavior's own commits and refocusing
 * from re-entering validation.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using LmCore.Utility;
using Livet;
using Livet.EventListeners.WeakEvents;
using Navi.Messaging;
using Navi.Utilities;
using ZenlaLix.WPF.Utilities;
using ResourceStrings = LmData.Properties.Resources;

namespace ZenlaLix.WPF.Behaviors
{
	/// <summary>
	/// <see cref="DataGrid"/>の入力検証を提供する<see cref="Behavior"/>です。
	/// </summary>
	public class DataGridValidationBehavior : BehaviorBase<DataGrid>
	{
		/// <summary>
		/// 明示的な編集の確定中や再編集のためのフォーカス移動中に、<see cref="DataGrid.CellEditEnding"/>での検証を行わないようにするかどうかを表します。
		/// </summary>
		private bool isForceCommitEditActive;

		#region 初期化と終了

		/// <summary>
		/// <see cref="DataGridValidationBehavior"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		public DataGridValidationBehavior()
			: base()
		{
		}

		#endregion 初期化と終了

		#region 実装

		protected override void OnSetup()
		{
			DataGrid grid = this.AssociatedObject;
			if (grid != null)
			{
				this.SubscribeCellEditEndingEvent(grid);
			}
		}

		protected override void OnCleanup()
		{
			this.RemoveAllTaggedDisposables();
		}

		#endregion 実装

		#region ヘルパメソッド

		private void SubscribeCellEditEndingEvent(DataGrid grid)
		{
			ThrowIf.Null(grid, nameof(grid));

			const string TAG = "AssociatedObject_CellEditEnding";
			this.RemoveTaggedDisposable(TAG);

			var listener = new LivetWeakEventListener<EventHandler<DataGridCellEditEndingEventArgs>, DataGridCellEditEndingEventArgs>(
				h => new EventHandler<DataGridCellEditEndingEventArgs>(h),
				h => grid.CellEditEnding += h,
				h => grid.CellEditEnding -= h,
				this.OnCellEditEnding);
			this.AddTaggedDisposable(TAG, listener);
		}

		#endregion ヘルパメソッド

		#region 動的にバインドしたイベント ハンドラ

		private void OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
		{
			if (DataGridEditAction.Commit == e.EditAction)
			{
				// The flag is set while this class commits the row or refocuses the text box, both
				// of which can raise CellEditEnding again; returning early prevents nested
				// validation.
				if (this.isForceCommitEditActive)
				{
					return;
				}

				DataGrid grid = sender as DataGrid;
				if (grid == null)
				{
					return;
				}

				// Only a TextBox inside the editing element is checked; cells without one yield
				// null and pass.
				TextBox tbx = e.EditingElement.GetDescendantFromType<TextBox>();
				bool isInvalidTextCell = ValidateTextCell(tbx);
				// Cancelling the event keeps the cell in edit mode with the rejected text still
				// shown until HandleInvalidTextCell runs.
				e.Cancel = isInvalidTextCell;
				if (isInvalidTextCell)
				{
					this.HandleInvalidTextCell(tbx);
				}

				if (isInvalidTextCell == false)
				{
					//検証に通ったので明示的に行の編集を確定する
					try
					{
						this.isForceCommitEditActive = true;
						// A passing cell commits its whole row immediately; the flag makes the
						// nested CellEditEnding this raises return at once, and finally clears it
						// even if the commit throws.
						grid.CommitEdit(DataGridEditingUnit.Row, exitEditingMode: true);
					}
					finally
					{
						this.isForceCommitEditActive = false;
					}
				}
			}
			else if (DataGridEditAction.Cancel == e.EditAction)
			{
				//取消し時は再度編集状態にする
				DispatcherHelper.UIDispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
				{
					// Runs at ContextIdle, after the grid has finished cancelling, so BeginEdit
					// starts a new edit on the current cell.
					DataGrid grid = sender as DataGrid;
					if (grid != null)
					{
						grid.BeginEdit();  //イベント引数の指定は必要ないので、引数なしで呼ぶ
					}
				}));
			}
		}

		#endregion 動的にバインドしたイベント ハンドラ

		#region ヘルパ関数

		/// <summary>
		/// Returns true only when a rule fails; a null box, an unbound Text or a binding without
		/// DataGridCellValidationRule counts as valid.
		/// </summary>
		private bool ValidateTextCell(TextBox tbx)
		{
			bool isInvalid = false;

			if (tbx != null)
			{
				if (BindingOperations.IsDataBound(tbx, TextBox.TextProperty))
				{
					var be = BindingOperations.GetBindingExpression(tbx, TextBox.TextProperty);

					if (be != null && be.ParentBinding != null && be.ParentBinding.ValidationRules != null)
					{
						var cellRules = be.ParentBinding.ValidationRules.OfType<DataGridCellValidationRule>();
						if (!cellRules.IsNullOrEmpty())
						{
							try
							{
								// The expression is handed to each rule only for the duration of
								// the check, and finally clears it so the rules hold no reference
								// once validation is done.
								foreach (var cellRule in cellRules)
								{
									//検証ルールから対象のBindingExpressionを参照できるよう一時的に設定する
									cellRule.BindingExpr = be;
								}

								// Runs the binding's validation rules without writing to the
								// source; false means a rule failed and the binding now carries
								// that error.
								bool result = be.ValidateWithoutUpdate();
								if (result == false)
								{
									isInvalid = true;
								}
							}
							finally
							{
								foreach (var cellRule in cellRules)
								{
									cellRule.BindingExpr = null;
								}
							}
						}
					}
				}
			}

			return isInvalid;
		}

		/// <summary>
		/// The work is posted at ContextIdle so it runs after the grid has settled from the
		/// cancelled commit.
		/// </summary>
		private void HandleInvalidTextCell(TextBox tbx)
		{
			//再編集に入る状態になるまで出来る限り待つ
			DispatcherHelper.UIDispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
			{
				if (tbx != null)
				{
					string errorMessage = string.Empty;
					if (BindingOperations.IsDataBound(tbx, TextBox.TextProperty))
					{
						var be = BindingOperations.GetBindingExpression(tbx, TextBox.TextProperty);
						if (be != null)
						{
							// The error is read before UpdateTarget below, and only an error
							// raised by a DataGridCellValidationRule yields a message; otherwise
							// the text stays empty and nothing is shown.
							if (be.HasError)
							{
								var error = be.ValidationError;
								if (error != null)
								{
									if (error.RuleInError is DataGridCellValidationRule)
									{
										errorMessage = (error.ErrorContent ?? string.Empty).ToString();
									}
								}
							}

							//バインディング元の値でテキストを更新する
							be.UpdateTarget();
						}
					}

					// Moving focus can raise CellEditEnding; the flag makes that call skip
					// validation.
					try
					{
						this.isForceCommitEditActive = true;
						tbx.Focus();
					}
					finally
					{
						this.isForceCommitEditActive = false;
					}

					DispatcherHelper.UIDispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
					{
						//再編集に入る状態になるまで出来る限り待ってから、エラー通知を行う
						this.ShowErrorMessage(errorMessage);
					}));
				}
			}));
		}

		/// <summary>
		/// An empty message shows nothing; otherwise an OK-only ConfirmationMessage2 is raised
		/// through MessengerHelper under the "MK_ShowMessage" key.
		/// </summary>
		private void ShowErrorMessage(string errorMessage)
		{
			if (!string.IsNullOrEmpty(errorMessage))
			{
				var message = new ConfirmationMessage2(errorMessage, ResourceStrings.RES_Error,
					MessageIconHelper.GetMessgeIcon("ValidationAttrFormatErrorMessage"), System.Windows.MessageBoxButton.OK, MessageBoxResult.OK);
				MessengerHelper.Raise("MK_ShowMessage", message);
			}
		}

		#endregion ヘルパ関数
	}
}
