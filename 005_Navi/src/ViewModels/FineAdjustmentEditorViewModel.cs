/*
 * Edits a fine adjustment (a StepAdjustSetting) on a clone, so the original object stays unchanged
 * until the user applies. Initialize keeps the source, publishes a clone as TargetSetting for the
 * view to bind to, and remembers the source ID. Apply checks the same conditions as its command
 * and rejects an ID already used by another fine adjustment in the current file. Otherwise it
 * hands the source-to-clone pair to CommonFeatures.UpdateMarkingData and asks the window to close.
 * Cancel only asks for a close, so the clone's edits are dropped. Apply stays disabled until
 * Initialize has received a non-null source.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

using Conet;

using Livet.Messaging;

using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;

using LmData;
using LmData.Properties;

using LmVect;

using Navi.Messaging;
using Navi.Utilities;

namespace Navi.ViewModels
{
	/// <summary>
	/// 微調整データを編集するためのViewModel
	/// 変更プロパティ：TargetSetting
	/// </summary>
	public class FineAdjustmentEditorViewModel : ViewModelBase, IWindowCloseRequester
	{
		//====================================================================
		// フィールド
		//====================================================================

		private ICommand _applyCommand;
		private ICommand _cancelCommand;

		private StepAdjustSetting _targetSetting;
		private StepAdjustSetting _sourceSetting;
		private int _beforeId;

		//====================================================================
		// 構築・消滅
		//====================================================================

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FineAdjustmentEditorViewModel()
		{
		}

		//====================================================================
		// IWindowCloseRequester members
		//====================================================================

		/// <summary>
		/// ウィンドウのクローズを要求します
		/// </summary>
		public event CancelEventHandler WindowCloseRequest;

		/// <summary>
		/// クローズが外的要因の場合はtrue、ユーザの操作によるクローズの場合はfalseを返す
		/// </summary>
		public bool IsClosedByPageNavigated
		{
			// The getter returns true unconditionally.
			get
			{
				// クローズする場合は、ページ遷移の時しかない。
				return true;
			}
		}

		//====================================================================
		// プロパティ
		//--------------------------------------------------------------------
		// VisualTree

		/// <summary>
		/// 設定されているターゲットを取得する
		/// </summary>
		public StepAdjustSetting TargetSetting
		{
			get { return _targetSetting; }
			private set { SetPropertyValue(value, ref _targetSetting, nameof(TargetSetting)); }
		}

		//====================================================================
		// プロパティ
		//--------------------------------------------------------------------
		// Command

		/// <summary>
		/// 適用ボタン
		/// </summary>
		public ICommand ApplyCommand
		{
			get
			{
				// The Apply button is enabled only while CanApply holds; the same check is
				// repeated inside Apply.
				return CreateRelayCommand(
					ref _applyCommand,
					p => Apply(),
					p => CanApply());
			}
		}

		/// <summary>
		/// キャンセルボタン
		/// </summary>
		public ICommand CancelCommand
		{
			get
			{
				return CreateRelayCommand(
					ref _cancelCommand,
					p => Cancel());
			}
		}

		//====================================================================
		// パブリック・メソッド
		//====================================================================

		internal void Initialize(StepAdjustSetting source)
		{
			// With a null source every field stays unset, so CanApply keeps returning false and
			// Apply never runs.
			if (source == null)
				return;

			_sourceSetting = source;
			// The user edits only this clone; the source object keeps its values until
			// UpdateMarkingData replaces it on Apply.
			TargetSetting = source.CreateClone<StepAdjustSetting>();
			// The ID before editing is kept so IsExistId does not report the setting's own
			// unchanged ID as a duplicate.
			_beforeId = source.ID;
		}

		//====================================================================
		// プライベート・メソッド
		//====================================================================

		/// <summary>
		/// 適用操作が可能か判定する
		/// </summary>
		/// <returns>trueを返した場合、操作が可能である</returns>
		private bool CanApply()
		{
			MarkingFile file = CommonFeatures.MarkingDataManager.GetCurrentFile();
			return file != null
				&& CommonFeatures.CanEditByAdmin
				&& _sourceSetting != null
				&& TargetSetting != null
				&& !MarkingDataCondition.GetInstance().IsEditing;
		}

		/// <summary>
		/// 適用する
		/// </summary>
		private void Apply()
		{
			// Repeats the enabling check, because a file may be closed or editing may have started
			// since the button was enabled.
			if (!CanApply())
				return;

			// On a duplicate ID the error E2003 is shown and the method returns without closing,
			// so the user can change the ID and try again.
			if (IsExistId(TargetSetting.ID))
			{
				// Edit Msg:　設定制御値は既に存在しています。 Message:E2003
				string msg = StringHelper.GetErrorMessage("E2003", (Resources.AdjustIDName));
				string caption = Resources.RES_Error;
				MessageBoxImage img = MessageIconHelper.GetMessgeIcon("SettingFineTunerValid");
				MessageBoxButton btn = MessageBoxButton.OK;
				MessageBoxResult defaultResult = MessageBoxResult.OK;

				ConfirmationMessage2 confirm2 = new ConfirmationMessage2(msg, caption, img, btn, defaultResult);

				MessengerHelper.Raise("MK_ShowMessage", confirm2);

				return;
			}

			// The key is the object now in the file and the value is its replacement, the edited
			// clone.
			var dic = new System.Collections.Generic.Dictionary<MarkingDataBase, MarkingDataBase>
				{
					{ _sourceSetting, TargetSetting },
				};

			CommonFeatures.UpdateMarkingData(dic, false, true, false);

			// The false Cancel flag marks a close after applying; Cancel passes true.
			RaiseWindowCloseRequest(this, new CancelEventArgs(false));
		}

		/// <summary>
		/// キャンセルする
		/// </summary>
		private void Cancel()
		{
			RaiseWindowCloseRequest(this, new CancelEventArgs(true));
		}

		//====================================================================
		// イベント発生メソッド
		//====================================================================

		/// <summary>
		/// クローズ要求イベントを発生させる
		/// </summary>
		private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
		{
			if (WindowCloseRequest != null)
				WindowCloseRequest(sender, e);
		}

		//====================================================================
		// ヘルパ・メソッド
		//====================================================================

		/// <summary>
		/// 指定されたIDが既に存在するかを取得する
		/// </summary>
		private bool IsExistId(int destId)
		{
			// For example, with a source ID of 5, keeping 5 returns false without searching,
			// because the only match would be the setting itself. Changing it to 7 searches the
			// current file for any fine adjustment whose ID is 7.
			if (destId == _beforeId)
				return false;

			var file = CommonFeatures.MarkingDataManager.GetCurrentFile();
			// Returns true on the first match. The file is not null here because Apply has just
			// checked CanApply.
			foreach (var item in file.FindFineAdjustments(p => p.ID == destId))
			{
				return true;
			}

			return false;
		}
	}
}
