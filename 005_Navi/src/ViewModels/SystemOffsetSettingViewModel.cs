/*
 * Shows the system offset, power correction, axis transform and laser fine adjustment settings of
 * an environment setting. UpdateLimitations sets the three Allow flags from the current function
 * limit checker. The refresh methods read those flags, so a disallowed feature's setting is
 * exposed as null, and the flags must be updated before a refresh for them to apply. The show
 * commands open editors through interaction messages. An axis transform change is committed by
 * message and, when online, applied to the marker by a shared command whose completion shows an
 * information message.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Navi.Commands;
using Navi.Messaging;
using Navi.Utilities;
using Resources = LmData.Properties.Resources;

namespace Navi.ViewModels
{
	/// <summary>
	/// システムオフセット設定ビューのためのデータ コンテキストを表します。
	/// </summary>
	public class SystemOffsetSettingViewModel : EnvironmentSettingViewModelBase
	{
		private EnvironmentSysOffsetSetting systemOffset;
		private PowerCorrectionSetting powerCorrection;
		private AxisTransformSetting axisTransform;
		private bool allowPowerCorrection;
		private bool allowAxisTransform;
		private bool allowLaserFineAdjustment;
		private ICommand showAxisTransformTypeSelectorCommand;
		private ICommand showPowerCorrectionEditorCommand;
		/// <summary>
		/// Filled on first use by CreateApplyAxisTransformCommand, so its Operated subscription is
		/// made only once.
		/// </summary>
		private ICommand applyAxisTransformCommand;

		/// <summary>
		/// <see cref="SystemOffsetSettingViewModel"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public SystemOffsetSettingViewModel()
		{
		}

		/// <summary>
		/// 設定値を取得します。
		/// </summary>
		public EnvironmentSysOffsetSetting SystemOffset
		{
			get { return this.systemOffset; }
			private set { this.SetPropertyValue(value, ref this.systemOffset, "SystemOffset"); }
		}

		/// <summary>
		/// 設定値を取得します。
		/// </summary>
		public PowerCorrectionSetting PowerCorrection
		{
			get { return this.powerCorrection; }
			private set { this.SetPropertyValue(value, ref this.powerCorrection, "PowerCorrection"); }
		}

		/// <summary>
		/// 設定値を取得します。
		/// </summary>
		public AxisTransformSetting AxisTransform
		{
			get { return this.axisTransform; }
			private set { this.SetPropertyValue(value, ref this.axisTransform, "AxisTransform"); }
		}

		/// <summary>
		/// レーザー微調に関する設定値を取得します。
		/// </summary>
		public LaserFineAdjustment LaserFineAdjustment
		{
			get { return GetChildren<LaserFineAdjustment>(); }
			private set { SetChildren(value); }
		}

		/// <summary>
		/// パワー補正が許可されているかどうかを表す値を取得します。
		/// </summary>
		public bool AllowPowerCorrection
		{
			get { return this.allowPowerCorrection; }
			private set { this.SetPropertyValue(value, ref this.allowPowerCorrection, "AllowPowerCorrection"); }
		}

		/// <summary>
		/// 軸変換が許可されているかどうかを表す値を取得します。
		/// </summary>
		public bool AllowAxisTransform
		{
			get { return this.allowAxisTransform; }
			private set { this.SetPropertyValue(value, ref this.allowAxisTransform, "AllowAxisTransform"); }
		}

		/// <summary>
		/// レーザー微調が許可されているかどうかを表す値を取得します。
		/// </summary>
		public bool AllowLaserFineAdjustment
		{
			get { return this.allowLaserFineAdjustment; }
			private set { this.SetPropertyValue(value, ref this.allowLaserFineAdjustment, "AllowLaserFineAdjustment"); }
		}

		/// <summary>
		/// 軸変換種類設定を表示するコマンドを取得します。
		/// </summary>
		public ICommand ShowAxisTransformTypeSelectorCommand
		{
			get
			{
				// Created lazily into the backing field. The can-execute predicate requires a
				// writable property on the exposed AxisTransform instance.
				return this.CreateRelayCommand<EditingPropertyCommandParameter>(ref this.showAxisTransformTypeSelectorCommand,
					p => this.ShowAxisTransformTypeSelector(p),
					p => this.CanShowAxisTransformTypeSelector(p));
			}
		}

		/// <summary>
		/// パワー補正エディタを表示するコマンドを取得します。
		/// </summary>
		public ICommand ShowPowerCorrectionEditorCommand
		{
			get
			{
				return this.CreateRelayCommand<EditingPropertyCommandParameter>(ref this.showPowerCorrectionEditorCommand,
					p => this.ShowPowerCorrectionEditor(p),
					p => this.CanShowPowerCorrectionEditor(p));
			}
		}

		/// <summary>
		/// アプリケーションの制限条件を更新します。
		/// </summary>
		internal override void UpdateLimitations()
		{
			this.AllowPowerCorrection = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_POWERCORRECTION);
			this.AllowAxisTransform = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.FLK_AXISTRANSFORM);
			this.AllowLaserFineAdjustment = FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.LaserFineAdjustment);
		}

		/// <summary>
		/// 環境設定の値を表示用に更新します。
		/// </summary>
		/// <param name="env"> マーカーホストで組み立てた環境設定の一時的な扱いのデータ。</param>
		protected override void InternalRefreshContents(EnvironmentSetting env)
		{
			this.RefreshSystemOffset(env);
			this.RefreshPowerCorrection(env);
			this.RefreshAxisTransform(env);
			// Laser fine adjustment is built from the system reserve part, so a null env and a
			// null reserve setting both give null.
			this.RefreshLaserFineAdjustment(env != null ? env.SystemReserveSetting : null);
		}

		/// <summary>
		/// システムオフセット設定を更新します。
		/// </summary>
		/// <param name="env"> 読み取り元の環境設定データ。</param>
		private void RefreshSystemOffset(EnvironmentSetting env)
		{
			this.SystemOffset = env != null ? env.EnvironmentSysOffsetSetting : null;
		}

		/// <summary>
		/// パワー補正を更新します。
		/// </summary>
		/// <param name="env"> 読み取り元の環境設定データ。</param>
		private void RefreshPowerCorrection(EnvironmentSetting env)
		{
			// Null when power correction is not allowed, even if env holds a value.
			this.PowerCorrection = this.AllowPowerCorrection && env != null ? env.PowerCorrection : null;
		}

		/// <summary>
		/// 軸変換を更新します。
		/// </summary>
		/// <param name="env"> 読み取り元の環境設定データ。</param>
		private void RefreshAxisTransform(EnvironmentSetting env)
		{
			this.AxisTransform = this.AllowAxisTransform && env != null ? env.AxisTransformSetting : null;
		}

		/// <summary>
		/// レーザー微調を更新します。
		/// </summary>
		/// <param name="setting"> 読み取り元の設定。</param>
		private void RefreshLaserFineAdjustment(SystemReserveSetting setting)
		{
			LaserFineAdjustment laserFineAdjustment = null;
			if (this.AllowLaserFineAdjustment && setting != null)
			{
				// A new wrapper is created on every refresh and replaces the previous child.
				laserFineAdjustment = new LaserFineAdjustment(setting);
			}

			this.LaserFineAdjustment = laserFineAdjustment;
		}

		/// <summary>
		/// 軸変換種類設定を表示できるかどうかを表す値を取得します。
		/// </summary>
		/// <param name="parameter">コマンドパラメータ。</param>
		private bool CanShowAxisTransformTypeSelector(EditingPropertyCommandParameter parameter)
		{
			// The reference comparison with AxisTransform rejects parameters left over from an
			// earlier refresh, for example after contents were reloaded with a new
			// AxisTransformSetting.
			return parameter != null
				&& parameter.PropertyDescriptor != null && !parameter.PropertyDescriptor.IsReadOnly
				&& (parameter.Instance is AxisTransformSetting) && (parameter.Instance == this.AxisTransform);
		}

		/// <summary>
		/// 軸変換種類設定を表示します。
		/// </summary>
		/// <param name="parameter">コマンドパラメータ。</param>
		private void ShowAxisTransformTypeSelector(EditingPropertyCommandParameter parameter)
		{
			var descriptor = parameter.PropertyDescriptor;
			AxisTransformSetting instance;
			// Rechecks the type and the descriptor, so a direct call with an unsuitable parameter
			// returns without effect.
			if ((instance = parameter.Instance as AxisTransformSetting) == null
				|| descriptor == null)
			{
				return;
			}

			AxisTransformType preType = instance.AxisTransformType;
			using (var vm = new AxisTransformationEditorViewModel(preType))
			{
				// 編集中の場合は設定を無効とするためのチェック処理
				vm.CheckPrecondition = () => !MarkingDataCondition.GetInstance().IsEditing;

				vm.EditAction = (newType) =>
				{
					// Choosing the type already set commits nothing and only closes the selector.
					if (instance.AxisTransformType != newType)
					{
						// 変更を確定する
						RaiseMessage("MK_CommitAxisTransform", CreateCommitPropertyValueMessage(instance, descriptor, newType, true));

						// オンライン状態ならマーカーに反映
						if (SelectedHostHolder.IsOnline)
						{
							ICommand applyCommand = CreateApplyAxisTransformCommand();
							if (applyCommand.CanExecute(instance))
							{
								applyCommand.Execute(instance);
							}
						}
					}

					// The selector is closed on both paths, whether or not the type changed.
					vm.CloseView(false);
				};

				var message = new GenericInteractionMessage<object>(vm);
				// The selector view model is disposed as soon as RaiseMessage returns at the end
				// of the using block.
				RaiseMessage("MK_ShowAxisTransformTypeSelector", message);
			}
		}

		/// <summary>
		/// 軸変換を適用するコマンドを表すオブジェクトを作成する。
		/// </summary>
		private ICommand CreateApplyAxisTransformCommand()
		{
			if (this.applyAxisTransformCommand == null)
			{
				var command = MarkerOperationCommands.GetInstance().GetCommand<ApplyAxisTransformCommand>();
				const string operatedCommandTag = "ApplyAxisTransformCommand_Operated";
				// Removing any handler under this tag before adding a new one keeps a single
				// Operated subscription even if the cache is rebuilt.
				this.RemoveTaggedDisposable(operatedCommandTag);
				this.AddTaggedDisposable(operatedCommandTag,
					command.SubscribeOperated(this.OnApplyAxisTransformCommandOperated));
				this.applyAxisTransformCommand = command;
			}

			return this.applyAxisTransformCommand;
		}
		
		/// <summary>
		/// パワー補正エディタを表示できるかどうかを表す値を取得します。
		/// </summary>
		/// <param name="parameter">コマンドパラメータ。</param>
		private bool CanShowPowerCorrectionEditor(EditingPropertyCommandParameter parameter)
		{
			// Also requires an editing target with a system reserve setting, because the editor is
			// constructed from it.
			return this.EditingTarget != null && this.EditingTarget.SystemReserveSetting != null
				&& parameter != null
				&& parameter.PropertyDescriptor != null && !parameter.PropertyDescriptor.IsReadOnly
				&& (parameter.Instance is PowerCorrectionSetting) && (parameter.Instance == this.PowerCorrection);
		}

		/// <summary>
		/// パワー補正エディタを表示します。
		/// </summary>
		/// <param name="parameter">コマンドパラメータ。</param>
		private void ShowPowerCorrectionEditor(EditingPropertyCommandParameter parameter)
		{
			PowerCorrectionSetting instance;
			if ((instance = parameter.Instance as PowerCorrectionSetting) == null)
			{
				return;
			}

			// The editor receives a clone, so its edits do not act on instance.ParameterSetting
			// directly.
			PowerCorrectionParameterSetting preValue
				= instance.ParameterSetting.CreateClone<PowerCorrectionParameterSetting>();

			// 値を反映する前に軸変換状態のチェックを行い、ダメなら処理を行わない
			if (!this.ConfirmAxisTransformType(Resources.PowerCorrectionName))
			{
				return;
			}

			using (var vm = new PowerCorrectionViewModel(this.EditingTarget.SystemReserveSetting))
			{
				vm.PowerCorrectionParameter = preValue;
				vm.Owner = instance;

				var message = new GenericInteractionMessage<object>(vm);
				this.RaiseMessage("MK_ShowPowerCorrectionEditor", message);
			}
		}

		/// <summary>
		/// 指定された子機能の設定を行うときに、軸変換状態が許可されていない場合はその旨を警告するダイアログを表示する。
		/// </summary>
		/// <param name="settingName"> 子機能名。</param>
		/// <returns>
		/// 設定可能なら <see langword="true"/>。それ以外の場合は <see langword="false"/>。
		/// </returns>
		internal bool ConfirmAxisTransformType(string settingName)
		{
			// Without axis transform support there is nothing to warn about, so the caller may go
			// ahead.
			if (!this.AllowAxisTransform)
			{
				return true;
			}

			bool confirmed = false;
			string message = StringHelper.GetErrorMessage("AxisTransformWarningMessage", settingName);
			string title = Resources.Information;
			MessageBoxImage icon = MessageBoxImage.None;
			MessageBoxButton buttons = MessageBoxButton.OK;
			MessageBoxResult defaultResultValue = MessageBoxResult.OK;
			var message2 = new ConfirmationMessage2(message, title, icon, buttons, defaultResultValue);

			// A null result, or a null Response, counts as not confirmed.
			if (MessengerHelper.GetResponse("MK_ShowMessage", message2)?.Response ?? false)
			{
				confirmed = true;
			}

			return confirmed;
		}

		/// <summary>
		/// 軸変換を適用するコマンドが実行された時に処理を行う。
		/// </summary>
		/// <param name="sender"> 呼び出し元。</param>
		/// <param name="e"> コマンドの実行結果を表す情報。</param>
		private void OnApplyAxisTransformCommandOperated(object sender, MarkerOperationCommandOperatedEventArgs e)
		{
			// Only operations reported by ApplyAxisTransformCommand show the information message.
			if (sender is ApplyAxisTransformCommand)
			{
				// コマンド実行後の確認
				string message = Resources.AxisTransformConfirmMessage;
				string title = Resources.Information;
				MessageBoxImage icon = MessageBoxImage.None;
				MessageBoxButton buttons = MessageBoxButton.OK;
				MessageBoxResult defaultResultValue = MessageBoxResult.OK;
				var message2 = new ConfirmationMessage2(message, title, icon, buttons, defaultResultValue);
				MessengerHelper.Raise("MK_ShowMessage", message2);
			}
		}
	}
}
