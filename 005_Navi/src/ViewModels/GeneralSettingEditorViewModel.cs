/*
 * Edits a marking file's common settings in a property grid, and handles the 2D/3D switch and the
 * dialog for the repeat-placement external device. UpdateSelectedObject turns the file's
 * GeneralSetting into the grid object. In 3D view mode that object is a NameFilteredObject showing
 * four offset properties; otherwise it is the setting itself. The Editing3dMode state comes from
 * that object and is null whenever the grid does not hold a bare GeneralSetting. User changes to
 * Editing3dMode go through SetEditing3dMode, which writes them to the marking only outside
 * marking-data editing, while reloads resync the state without writing it back.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using Livet.Messaging;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;
using LmData.Properties;
using Navi.Messaging;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// 「共通（一般）設定」の編集画面を制御する ViewModel です。
    /// </summary>
    public class GeneralSettingEditorViewModel : SettingPropertyGridViewModel
    {
        /// <summary>
        /// 3次元マーキング表示モードの編集コントロールでの表示プロパティー名。
        /// </summary>
        private static readonly string[] GeneralPropertyNames = new string[] { nameof(GeneralSetting.XOffset), nameof(GeneralSetting.YOffset), nameof(GeneralSetting.ZOffset), nameof(GeneralSetting.RotateOffset) };

        /// <summary>
        /// 3次元マーキング表示モードでの動作か否か。
        /// </summary>
        private readonly bool _is3dViewMode;

        /// <summary>
        /// プロパティー編集コントロールの編集対象。
        /// </summary>
        private object _selectedObject;

        /// <summary>
        /// 3D モードへの切り替え UI の状態を保持する値。
        /// </summary>
        /// <remarks>
        /// O NULL： 3 次元マーキングが利用不可です。
        /// O true： 3次元マーキングの動作状態。
        /// O false： 2次元マーキングの動作状態。
        /// </remarks>
        private bool? _editing3dMode;

        /// <summary>
        /// リピートプレースメント機能用の外部機器設定 UI を表示するコマンド。
        /// </summary>
        private ICommand _showExternalDeviceSettingEditorCommand;

        /// <summary>
        /// リピートプレースメント機能用の外部機器設定 UI を表示できる状態か否かを示す値。
        /// </summary>
        private bool _allowExternalDeviceSetting;

        /// <summary>
        /// <see cref="GeneralSettingEditorViewModel"/> の新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="is3dViewMode">
        /// 3次元マーキング表示モードでの動作中なら true。それ以外なら false。
        /// </param>
        public GeneralSettingEditorViewModel(bool is3dViewMode)
        {
            this._is3dViewMode = is3dViewMode;
        }

        /// <summary>
        /// リピートプレースメント機能用の外部機器設定 UI を表示するコマンドを取得します。
        /// </summary>
        public ICommand ShowExternalDeviceSettingEditorCommand
        {
            get
            {
                // The backing field is passed by reference to CreateRelayCommand, and no
                // can-execute check is supplied; whether the entry point is offered is exposed
                // separately through AllowExternalDeviceSetting.
                return this.CreateRelayCommand(
                    ref this._showExternalDeviceSettingEditorCommand,
                    p => { this.ShowExternalDeviceSettingEditor(); });
            }
        }

        /// <summary>
        /// リピートプレースメント機能用の外部機器設定 UI を表示できる状態か否かを示す値を取得します。
        /// </summary>
        public bool AllowExternalDeviceSetting
        {
            get
            {
                return this._allowExternalDeviceSetting;
            }

            private set
            {
                // Raised through SetPropertyValue so the view can show or hide the entry point;
                // UpdateSelectedObject recomputes it each time the edited file changes.
                this.SetPropertyValue(value, ref this._allowExternalDeviceSetting, nameof(this.AllowExternalDeviceSetting));
            }
        }

        /// <summary>
        /// リピートプレースメント機能用の外部機器設定の編集を開始します
        /// </summary>
        private void ShowExternalDeviceSettingEditor()
        {
            // The selected control host must be a LaserMarker; any other host is treated as an
            // invalid call rather than as a user error.
            if (!(SelectedHostHolder.SelectedControlHost is LaserMarker hd))
            {
                throw new InvalidOperationException();
            }

            // While the marker is in finder camera status the editor is not opened; the user only
            // gets a message, and no connection is attempted.
            if (MarkingStatus.FinderCamera == hd.Status.MarkingStatus)
            {
                var confirm = new ConfirmationMessage2(
                    LmData.Properties.Resources.RES_CanNotStartFinderCameraMessage,
                    LmData.Properties.Resources.RES_Error,
                    MessageBoxImage.None,
                    MessageBoxButton.OK,
                    MessageBoxResult.OK);
                MessengerHelper.Raise("MK_ShowMessage", confirm);
                return;
            }

            // An exception from Open is folded into the same failure path as a false return, so
            // both end in ShowLPABR30OpenError.
            var tunnelingCommunicator = hd.CreateLaserMarkerTunnelingCommunicator();
            var successful = false;
            try
            {
                successful = tunnelingCommunicator.Open();
            }
            catch
            {
                successful = false;
            }

            if (successful)
            {
                // The dialog view model is initialized with the opened communicator before it is
                // handed to the view, and it is disposed when the using block ends, after
                // RaiseMessage returns.
                using (var vm = new LPABR30SettingDialogViewModel())
                {
                    vm.Initialize(tunnelingCommunicator);
                    var gvm = new GenericInteractionMessage<object>(vm);
                    this.RaiseMessage("MK_ShowLPABR30SettingDialog", gvm);
                }
            }
            else
            {
                this.ShowLPABR30OpenError();
            }
        }

        /// <summary>
        /// 外部機器への接続に失敗した旨をユーザーに知らせます。
        /// </summary>
        private void ShowLPABR30OpenError()
        {
            // Uses the same layout as the finder camera notice; only the message text differs.
            var confirm = new ConfirmationMessage2(
                LmData.Properties.Resources.RES_ExternalDeviceConnectErrorMessage,
                LmData.Properties.Resources.RES_Error,
                MessageBoxImage.None,
                MessageBoxButton.OK,
                MessageBoxResult.OK);
            MessengerHelper.Raise("MK_ShowMessage", confirm);
        }

        #region 外部プロパティー

        /// <summary>
        /// プロパティー編集コントロールの編集対象を取得します。
        /// </summary>
        public override object SelectedObject
        {
            get
            {
                return this._selectedObject;
            }

            protected set
            {
                // The cleanup callback detaches whatever the field holds when SetPropertyValue
                // calls it. It disposes that value only if it is a NameFilteredObject, the wrapper
                // built in 3D view mode; a bare GeneralSetting belongs to the marking file and is
                // only detached.
                this.SetPropertyValue(value, ref this._selectedObject, () =>
                {
                    var disposable = this._selectedObject;
                    this._selectedObject = null;

                    if (disposable is NameFilteredObject nfo)
                    {
                        nfo.Dispose();
                    }
                }, true, nameof(this.SelectedObject));
            }
        }

        /// <summary>
        /// 3D モードへの切り替え UI の状態を取得または設定します。
        /// </summary>
        /// <remarks>
        /// <para>
        /// マーキングデータの編集中は値が変更されても実際の 3D モードに影響は出ません。それ以外では
        /// <see cref="CommonFeatures.Update3dMode"/> を呼ぶことで 3D モードが変更されます。
        /// </para>
        /// </remarks>
        public bool? Editing3dMode
        {
            get
            {
                return this._editing3dMode;
            }

            set
            {
                // User changes pass doUpdate true so the new mode may be written back to the
                // marking; SetEditing3dMode decides when that is refused.
                this.SetEditing3dMode(value, true);
            }
        }

        #endregion

        #region 内部プロパティー

        /// <summary>
        /// プロパティー編集コントロールの編集対象を更新する処理
        /// </summary>
        /// <param name="file">
        /// 編集対象が属するファイル
        /// </param>
        protected override void UpdateSelectedObject(MarkingFile file)
        {
            // A null file gives a null setting, which CreateDisplayObject passes through
            // unchanged, so the grid is cleared and Editing3dMode becomes null.
            var general = file?.General;
            var disp = this.CreateDisplayObject(general);

            var is3dMode = this.GetEditing3dModeFrom(disp);
            // The 3D state is stored straight into the field instead of going through
            // SetEditing3dMode, because it is read from the newly loaded setting and must not be
            // written back to the marking.
            this.SetPropertyValue(is3dMode, ref this._editing3dMode, nameof(this.Editing3dMode));

            this.SelectedObject = disp;

            // AllowExternalDeviceSetting ends true only when all of these hold: the control host
            // is a LaserMarker, its code reader exists, the reader is of type LPATT3_Tap, a host
            // is selected, and the function limits support repeat placement. Every other path sets
            // it false.
            if (!(SelectedHostHolder.SelectedControlHost is LaserMarker marker))
            {
                this.AllowExternalDeviceSetting = false;
                return;
            }

            var reader = marker.UserEnvironment?.ImageProcessorCombinationSetting?.CodeReader;
            if (reader is null)
            {
                this.AllowExternalDeviceSetting = false;
                return;
            }

            if (ImageProcessorType.LPATT3_Tap != reader.ImageProcessorType)
            {
                this.AllowExternalDeviceSetting = false;
                return;
            }

            if (SelectedHostHolder.SelectedHost != null)
            {
                var limitations = FunctionLimitChecker.Current;
                this.AllowExternalDeviceSetting = limitations.IsSupported(FunctionLimitKeys.RepeatPlacementSetting);
            }
            else
            {
                this.AllowExternalDeviceSetting = false;
            }
        }

        /// <summary>
        /// 貼付画像編集およびファイル操作が完了したタイミングで行われる処理
        /// </summary>
        /// <param name="sender">
        /// イベント発生源。
        /// </param>
        /// <param name="e">
        /// イベントの情報。
        /// </param>
        protected override void OnDataManagerEndProcessInternal(object sender, EndProcessEventArgs e)
        {
            base.OnDataManagerEndProcessInternal(sender, e);

            // There is nothing to resync when the grid is empty, for example when no file is
            // loaded.
            var displObj = this.SelectedObject;
            if (displObj is null)
            {
                return;
            }

            // After a load, the displayed setting may hold a different 3D mode; doUpdate false
            // copies that mode into the UI state without writing it back to the marking.
            if (ActionState.LOAD == e.Action)
            {
                var is3dMode = this.GetEditing3dModeFrom(displObj);
                this.SetEditing3dMode(is3dMode, false);
            }

            var targets = e.Targets;
            // Without targets there is no way to tell whether floating settings changed, so no
            // refresh message is sent.
            if (targets is null || targets.Count is 0)
            {
                return;
            }

            // フローティング設定編集コントロールの表示を更新する必要があるかをチェックします。
            var ret = targets.Any(t => typeof(FlyingSettingBase).IsAssignableFrom(t.GetType()));

            // 何れかの編集対象がフローティング設定の場合はオーバービューに表示される
            // フローティング方向の情報が変化するのでそれも更新するメッセージを投げます。
            if (ret)
            {
                var gvm = new GenericInteractionMessage<bool>(true);
                this.RaiseMessage("MK_RefreshSelectedObject", gvm);
            }
        }

        #endregion

        #region 内部メソッド

        /// <summary>
        /// 共通設定をプロパティー編集コントロールの編集対象に変換します。
        /// </summary>
        /// <remarks>
        /// 3次元マーキング表示モードでの動作中ならば、編集対象、表示対象となる
        /// プロパティーが3次元のものに限定した <see cref="NameFilteredObject"/> が
        /// 返ります。
        /// </remarks>
        /// <param name="general">
        /// 変換する共通設定。
        /// </param>
        /// <returns>
        /// 変換した結果。
        /// </returns>
        private object CreateDisplayObject(GeneralSetting general)
        {
            // A null setting is returned as is, so the grid shows nothing.
            if (general is null)
            {
                return general;
            }

            if (!this._is3dViewMode)
            {
                // 2D マーキングモード
                return general;
            }

            // 3D マーキングモードでは 4 プロパティー
            var ret = new NameFilteredObject(general, GeneralPropertyNames);
            // Only the four offset properties listed in GeneralPropertyNames stay visible.
            // Initialize must run before the wrapper reaches the grid, and the cleanup in the
            // SelectedObject setter is what disposes it.
            ret.Initialize();
            return ret;
        }

        /// <summary>
        /// 3D モードへの切り替え UI の状態を設定します。
        /// </summary>
        /// <param name="newValue">
        /// 設定するモード。
        /// </param>
        /// <param name="doUpdate">
        /// 3D モードの変更処理を行えるならば true。それ以外なら false。
        /// </param>
        private void SetEditing3dMode(bool? newValue, bool doUpdate)
        {
            var oldValue = this._editing3dMode;
            // Equal values, including null to null, end here with no notification and no change to
            // the marking.
            if (oldValue == newValue)
            {
                return;
            }

            // failure marks a change that was refused; in that case the field keeps its old value.
            var failure = false;
            if (doUpdate)
            {
                // 3D マーキングモードでは 3D モードの変更はできません。

                if (!this._is3dViewMode)
                {
                    // 編集コントロールで編集中の設定です。3D モードを変更する対象の設定です。
                    var general = this.SelectedObject as GeneralSetting;
                    // A write-back happens only outside 3D view mode, with a bare GeneralSetting
                    // in the grid and a non-null new value that differs from Is3DMode. Example:
                    // Is3DMode is false and the user picks true. If marking data is being edited,
                    // failure is set and the field stays false; otherwise Update3dMode applies
                    // true and the field becomes true.
                    if (general != null)
                    {
                        // 編集中の 3D モードを現状維持ならばマーキングに反映する処理は不要です。
                        if (newValue.HasValue && newValue.Value != general.Is3DMode)
                        {
                            // マーキングデータ編集中の場合はマーキングデータ編集管理機能の管理下でモード
                            // 変更操作(Undo/Redo 操作)の対象となるので、直ちにマーキングに反映しません。

                            if (MarkingDataCondition.GetInstance().IsEditing)
                            {
                                // プロパティーコントロールを更新する必要があります。
                                failure = true;
                            }
                            else
                            {
                                // 設定更新機能を利用して、3D モードをマーキングに反映します。
                                CommonFeatures.Update3dMode(general, newValue.Value);
                            }
                        }
                    }
                }
            }

            // Raising the change without touching the field makes bound controls read the old
            // value again, so the switch returns to the mode the marking still has.
            if (failure)
            {
                // マーキングとの整合性が失敗したのでプロパティーコントロールの更新を促す
                // 通知を送ります。
                this.RaisePropertyChanged(nameof(this.Editing3dMode));
            }
            else
            {
                // Also reached when doUpdate is false or no write-back was needed; the UI state
                // then changes without touching the marking.
                this.SetPropertyValue(newValue, ref this._editing3dMode, nameof(this.Editing3dMode));
            }
        }

        /// <summary>
        /// 指定されたプロパティー編集コントロールの編集対象から、3D モードへの切り替え UI の状態を
        /// 取得します。
        /// </summary>
        /// <param name="dispObject">
        /// 値を取り出す対象のプロパティー編集コントロールの編集対象。
        /// </param>
        /// <returns>
        /// 指定されたプロパティー編集コントロールの編集対象から、3D モードへの切り替え UI の状態。
        /// </returns>
        private bool? GetEditing3dModeFrom(object dispObject)
        {
            // A NameFilteredObject or null fails the type test, so in those cases the switch is
            // reported as unavailable (null). The same holds in 3D view mode even for a bare
            // GeneralSetting.
            if (this._is3dViewMode || !(dispObject is GeneralSetting general))
            {
                // 3D マーキングモードでは 3D モードの変更はできません。
                // 編集対象が共通設定でない場合は共通設定の編集中ではありません。
                return null;
            }

            return general.Is3DMode;
        }

        #endregion
    }
}
