/*
 * Backs a window where a cloned VEC conversion parameter is edited, its original and converted
 * thumbnails are previewed, and the edit is then applied or cancelled. Initialize clones the
 * parameter, derives the tab-switch and VEC-save flags from it, subscribes to its PropertyChanged
 * and stores it as a tagged child. From then on each relevant change re-derives those flags and
 * regenerates the thumbnail for the selected tab. Thumbnail generation records the generated flag
 * and the error text that CanApply reads, then asks commands to re-query so the apply button
 * follows. Dialogs, property commits and close requests all leave through messenger messages or
 * the WindowCloseRequest event.
 */
namespace Navi.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows.Input;
    using System.Windows.Media;
    using Livet;
    using Livet.Messaging;
    using LmCore.MarkingData;
    using LmCore.MarkingEdit;
    using LmCore.Utility;
    using LmData.Properties;
    using Navi.Messaging;
    using Navi.Utilities;
    using ConfirmationMessage = Livet.Messaging.ConfirmationMessage;

    /// <summary>VECファイル変換画面のViewModelです</summary>
    /// <remarks>NAVIsmart.exe が起動していない状態でも動作するようにしています。このため、LmComm dll のクラスは使用しないでください。</remarks>
    public partial class VecExFileConverterViewModel :
        ViewModelBase,
        IWindowCloseRequester,
        ISupportContentActivation
    {
        /// <summary>原本（変換前）のサムネイル</summary>
        private ImageSource? unconvertedThumbnail;

        /// <summary>変換後のサムネイル</summary>
        private ImageSource? convertedThumbnail;

        /// <summary>原本か変換後かを選択可能か示す値</summary>
        private bool allowSwitchThumbnail;

        /// <summary>原本のサムネイルを表示中か示す値</summary>
        private bool isOriginalThumbnail;

        /// <summary>「VECファイル」の選択を許可するかを示す値</summary>
        private bool allowSaveAsVecFile;

        /// <summary>アクティブ化コマンド</summary>
        private ICommand? activateCommand;

        /// <summary>画面がアクティブになっているかを示す値</summary>
        private bool isActivated;

        /// <summary>適用コマンド</summary>
        private ICommand? applyCommand;

        /// <summary>キャンセルコマンド</summary>
        private ICommand? cancelCommand;

        /// <summary>DxfLayer 更新コマンド</summary>
        private ICommand? updateDxfLayerCommand;

        /// <summary>サムネイルの更新を保留中か示す値</summary>
        private bool isPenddingRefreshThumbnail;

        /// <summary>変換後のサムネイルが生成されたか示す値</summary>
        private bool isConvertedThumbnailGenerated;

        /// <summary>プロパティ値をロールバック中か示す値</summary>
        private bool isDoingRollbackPropertyValue;

        /// <summary>原本のサムネイル生成時のエラーメッセージ</summary>
        private string unconvertedThumbnailGenError = string.Empty;

        /// <summary>変換警告メッセージ</summary>
        private string convertWarningMessage = string.Empty;

        /// <summary>インスタンスを生成します。</summary>
        internal VecExFileConverterViewModel()
        {
        }

        /// <summary>画面を閉じる要求を通知します。</summary>
        public event CancelEventHandler? WindowCloseRequest;

        /// <summary>ページ遷移でクローズされたかを取得します。</summary>
        public bool IsClosedByPageNavigated => true;

        /// <summary>内容を変更中のパラメータを取得または設定します。</summary>
        public VecConvertParameter? EditingParameter
        {
            // The parameter is kept in the base class's tagged disposable collection under the
            // property name rather than in a field, so this getter is a lookup by that tag.
            get => this.GetChildren<VecConvertParameter>(nameof(this.EditingParameter));
            // SetChildren removes the instance previously stored under this tag (disposePrevious
            // keeps its default of true), adds the new one when it is non-null, and raises
            // PropertyChanged for EditingParameter.
            private set => SetChildren(value, nameof(this.EditingParameter));
        }

        /// <summary>現在選択されているタブで表示されているサムネイルを取得します。</summary>
        public ImageSource? ThumbnailImage => IsOriginalThumbnail ? UnconvertedThumbnail : ConvertedThumbnail;

        /// <summary>タブで原本か変換後かを選択可能か示す値を取得します。</summary>
        public bool AllowSwitchThumbnail
        {
            get => allowSwitchThumbnail;
            // Only RefreshParameterRelatedData writes this. It is false while the behavior is
            // CheckSymmetryKind, and SetIsOriginalThumbnail then forces the original tab.
            private set => SetPropertyValue(value, ref allowSwitchThumbnail, nameof(this.AllowSwitchThumbnail));
        }

        /// <summary>
        /// タブで現在どちらの画像タブを表示中であるかを示す値を取得します。
        /// <para>falseの場合、変換後を表示中</para>
        /// </summary>
        public bool IsOriginalThumbnail
        {
            get => isOriginalThumbnail;
            // Writes from the view go through SetIsOriginalThumbnail. That method may replace the
            // requested value with true, and it regenerates the thumbnail when the stored value
            // really changes.
            set => SetIsOriginalThumbnail(value);
        }

        /// <summary>変換ファイルで「VECファイル」の選択を許可するかを示す値を取得します。</summary>
        public bool AllowSaveAsVecFile
        {
            get => allowSaveAsVecFile;
            private set => SetPropertyValue(value, ref allowSaveAsVecFile, nameof(this.AllowSaveAsVecFile));
        }

        /// <summary>変換ファイルで「VECファイル」を選択しているかを示す値を取得します。</summary>
        public bool IsSaveAsVecFile
        {
            // There is no backing field: the value is read from and written to the editing
            // parameter, so it reads false while no parameter is set.
            get => GetIsSaveAsVecFile();
            set => SetIsSaveAsVecFile(value);
        }

        #region ActivateCommand

        /// <summary>画面をアクティブにした際の処理を行うコマンドを取得します。</summary>
        public ICommand ActivateCommand =>
            this.CreateRelayCommand(ref activateCommand, p => Activate());

        #endregion

        /// <summary>画面がアクティブになっているかを取得します。</summary>
        public bool IsActivated
        {
            get => isActivated;
            // Plain field write with no change notification.
            set => isActivated = value;
        }

        #region ApplyCommand

        /// <summary>適用ボタンを押したときの処理を取得します。</summary>
        public ICommand ApplyCommand =>
            this.CreateRelayCommand(ref applyCommand, p => Apply(), p => CanApply());

        #endregion

        #region CancelCommand

        /// <summary>キャンセルボタンを押したときの処理を取得します。</summary>
        public ICommand CancelCommand =>
            this.CreateRelayCommand(ref cancelCommand, p => Cancel());

        #endregion

        #region UpdateDxfLayerCommand

        /// <summary>表面・裏面パターンの DxfLayer の更新を行うコマンドを取得します。</summary>
        public ICommand UpdateDxfLayerCommand =>
            this.CreateRelayCommand<UpdateDxfLayerCommandParameter>(ref updateDxfLayerCommand, p => UpdateDxfLayer(p), p => CanUpdateDxfLayer(p));

        #endregion

        /// <summary>内容を更新完了時の処理を取得または設定します。</summary>
        [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly")]
        internal Func<bool?>? ApplyAction { private get; set; }

        /// <summary>原本（変換前）のサムネイルを取得または設定します。</summary>
        private ImageSource? UnconvertedThumbnail
        {
            get => unconvertedThumbnail;
            set
            {
                // isRaiseEvent is false, so no PropertyChanged is raised for this private
                // property; RefreshThumbnail raises ThumbnailImage instead. The release lambda
                // reads the field at the moment it runs rather than capturing an image, clears the
                // field and then calls Cleanup on what the field held.
                this.SetPropertyValue(
                    value,
                    ref unconvertedThumbnail,
                    () =>
                    {
                        var oldValue = unconvertedThumbnail;
                        unconvertedThumbnail = null;
                        oldValue.Cleanup();
                    },
                    false,
                    nameof(this.UnconvertedThumbnail));
            }
        }

        /// <summary>変換後のサムネイルを取得または設定します。</summary>
        private ImageSource? ConvertedThumbnail
        {
            get => convertedThumbnail;
            set
            {
                // Same pattern as the original thumbnail: no change event here, and the release
                // lambda acts on whatever image the field holds when it runs.
                // GenerateConvertedThumbnail writes null here on failure.
                this.SetPropertyValue(
                    value,
                    ref convertedThumbnail,
                    () =>
                    {
                        var oldValue = convertedThumbnail;
                        convertedThumbnail = null;
                        oldValue.Cleanup();
                    },
                    false,
                    nameof(this.ConvertedThumbnail));
            }
        }

        /// <summary>インスタンスを初期化します。</summary>
        /// <param name="cnvParam">画面表示するためのパラメータを設定します。</param>
        internal void Initialize(VecConvertParameter cnvParam)
        {
            // Null is rejected before anything is cloned or subscribed.
            if (cnvParam is null)
                throw new ArgumentNullException(nameof(cnvParam));

            // 編集可能なインスタンスを生成して設定
            var editingParameter = cnvParam.CreateClone<VecConvertParameter>();

            // 依存関係がある項目の初期値を設定する
            RefreshParameterRelatedData(editingParameter);

            // 編集対象の値の変更イベントを購読する
            SubscribeEditingParameterPropertyChangedEvent(editingParameter);

            // This is assigned only after the subscription exists. Until then EditingParameter is
            // not the clone, so the reference check in OnEditingParameterPropertyChanged ignores
            // any change the clone reports during setup.
            this.EditingParameter = editingParameter;
        }

        /// <summary>編集対象インスタンスのプロパティ変更イベントを購読します。</summary>
        /// <param name="cnvParam">変換パラメータ</param>
        private void SubscribeEditingParameterPropertyChangedEvent(VecConvertParameter? cnvParam)
        {
            // The fixed key allows one listener per view model: a later call replaces the earlier
            // listener, and passing null only removes it.
            const string Key = "EditingParameter_PropertyChanged";

            this.RemoveTaggedDisposable(Key);

            if (cnvParam is not null)
            {
                // The listener is held as a tagged disposable, so removing the key or disposing
                // the view model detaches it.
                var disposable = EventListenerFactory.CreatePropertyChangedEventListener(
                    cnvParam,
                    this.OnEditingParameterPropertyChanged,
                    true);
                this.AddTaggedDisposable(Key, disposable);
            }
        }

        /// <summary>編集中の値のプロパティ変更イベントハンドラです。</summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">PropertyChanged イベント引数</param>
        private void OnEditingParameterPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Writing the rolled-back value below raises PropertyChanged on the parameter again.
            // This flag makes that nested call return, so the rollback neither re-checks the
            // upgrade nor refreshes the thumbnails.
            if (this.isDoingRollbackPropertyValue)
                return;

            // Only notifications from the current editing instance are handled, and only when the
            // property name matches one of its current property descriptors by ordinal comparison.
            // Other names, and events from other instances, are ignored.
            if (sender is VecConvertParameter cnvParam &&
                ReferenceEquals(cnvParam, this.EditingParameter) &&
                cnvParam.GetCurrentPropertyDescriptors().Any(d => e.PropertyName.CompareOrdinal(d.Name)))
            {
                // Only a switch of IsFixedVecConvertParameter to false is checked. When
                // CanUpgradeVecExFile refuses, the error is queued, the value is set back to true
                // and the method returns early, leaving the flags and thumbnails as they were.
                if (e.PropertyName.CompareOrdinal(nameof(cnvParam.IsFixedVecConvertParameter)) &&
                    !cnvParam.IsFixedVecConvertParameter)
                {
                    var logoMgr = LogoFileRegistrationSpec.GetInstance();
                    string message = string.Empty;
                    if (!logoMgr.CanUpgradeVecExFile(cnvParam, out message))
                    {
                        // ShowError only queues the dialog at ContextIdle, so the rollback below
                        // completes before the message appears.
                        ShowError(message);
                        try
                        {
                            this.isDoingRollbackPropertyValue = true;
                            cnvParam.IsFixedVecConvertParameter = true; // ロールバック
                        }
                        finally
                        {
                            this.isDoingRollbackPropertyValue = false;
                        }
                        return;
                    }
                }

                // 依存関係がある項目の値を最新の状態に更新する
                RefreshParameterRelatedData(cnvParam);

                // サムネイルを更新する
                RefreshThumbnail();
            }
        }

        /// <summary>依存関係にあるパラメータ項目をパラメータの現在の値に基づき更新します。</summary>
        /// <param name="cnvParam">変換パラメータ</param>
        private void RefreshParameterRelatedData(VecConvertParameter cnvParam)
        {
            // Example: CnvBehavior CheckSymmetryKind gives false, so only the original thumbnail
            // can be shown; any other behavior gives true.
            this.AllowSwitchThumbnail = cnvParam.CnvBehavior != VecConvertBehavior.CheckSymmetryKind;
            this.AllowSaveAsVecFile = cnvParam.IsAllowedSaveAsVecFile;
        }

        /// <summary>原本を表示するか変換後を表示するかを示す値を設定します。</summary>
        /// <param name="newValue">新しく設定する値</param>
        private void SetIsOriginalThumbnail(bool newValue)
        {
            // The old value is taken before the write so that the refresh below runs only on a
            // real change.
            var oldValue = this.isOriginalThumbnail;

            var tmpValue = newValue;
            // When switching is not allowed, any request becomes true. For example, a request for
            // false while the field is already true changes nothing and regenerates nothing.
            if (!this.AllowSwitchThumbnail)
                tmpValue = true; // 原本のサムネイルのみ表示可能

            this.SetPropertyValue(tmpValue, ref this.isOriginalThumbnail, nameof(this.IsOriginalThumbnail));

            // isPenddingRefreshThumbnail is true while RefreshThumbnail itself writes this
            // property. That keeps the write from starting a second, nested refresh.
            if (oldValue != tmpValue && !this.isPenddingRefreshThumbnail)
                RefreshThumbnail(tmpValue, false);
        }

        /// <summary>VECファイルを選択時に変換するか否かを示す値を取得します。</summary>
        /// <returns>編集中のパラメータの値 (パラメータがない場合は false)</returns>
        private bool GetIsSaveAsVecFile() => this.EditingParameter?.IsSaveAsVecFile ?? false;

        /// <summary>VECファイルを選択時に変換するか否かを示す値を設定します。</summary>
        /// <param name="newValue">新しく設定する値</param>
        private void SetIsSaveAsVecFile(bool newValue)
        {
            // The request is dropped when VEC saving is not allowed or when no parameter exists.
            if (!this.AllowSaveAsVecFile)
                return;

            var cnvParam = this.EditingParameter;
            if (cnvParam is null)
                return;

            // CnvBehavior is sampled before and after the write because setting IsSaveAsVecFile
            // can change it. The pair decides below whether the thumbnail must be regenerated.
            var lastChecked = cnvParam.CnvBehavior is VecConvertBehavior.CheckSymmetryKind;
            var oldValue = cnvParam.IsSaveAsVecFile;
            cnvParam.IsSaveAsVecFile = newValue;
            var newChecked = cnvParam.CnvBehavior is VecConvertBehavior.CheckSymmetryKind;
            // Example: moving between two behaviors other than CheckSymmetryKind skips the
            // regeneration. Entering or leaving CheckSymmetryKind regenerates it, because that
            // behavior decides whether the converted tab is allowed.
            if (oldValue != newValue)
            {
                // On a real change the view is first sent MK_RefreshEditingObject with true, then
                // notified of IsSaveAsVecFile, and then the dependent flags are re-derived.
                var message1 = new GenericInteractionMessage<bool>(true);
                this.RaiseMessage("MK_RefreshEditingObject", message1);
                this.RaisePropertyChanged(nameof(this.IsSaveAsVecFile));

                // 依存プロパティ(主に変換動作)を更新
                RefreshParameterRelatedData(cnvParam);

                // チェックの有無によりサムネイルを有効にするか否かが変わる
                if (lastChecked || newChecked)
                    RefreshThumbnail();
            }
        }

        /// <summary>サブウィンドウがアクティブになった際の処理を行います。</summary>
        private void Activate()
        {
            // Each activation regenerates the thumbnail for the current tab, so the error or
            // warning dialog tied to that thumbnail can appear again every time.
            RefreshThumbnail();
        }

        /// <summary>サブウィンドウで適用ボタンを押下可能か調べます。</summary>
        /// <returns>適用ボタンを押下可能ならtrue、適用ボタンを押下できないならfalseを返します。</returns>
        private bool CanApply()
        {
            // Without a parameter the apply button stays disabled.
            var cnvParam = this.EditingParameter;
            if (cnvParam is null)
                return false;

            switch (cnvParam.CnvBehavior)
            {
                // Checking symmetry needs only an original thumbnail whose generation left no
                // error text.
                case VecConvertBehavior.CheckSymmetryKind:
                    return String.IsNullOrEmpty(this.unconvertedThumbnailGenError);

                default:
                    // Any other behavior needs a converted thumbnail. This flag is set only when
                    // RefreshThumbnail takes the converted branch, so it stays false until that
                    // branch has succeeded.
                    return this.isConvertedThumbnailGenerated;
            }
        }

        /// <summary>サブウィンドウで適用ボタンを押下したときに行われる処理です。</summary>
        private void Apply()
        {
            // The CanExecute rule is checked again, so a direct execution still obeys it.
            if (!CanApply())
                return;

            var isCloseRequested = false;
            try
            {
                // Any non-null result, true or false, closes the window. A null result or an unset
                // ApplyAction keeps it open.
                if (this.ApplyAction?.Invoke() is not null)
                {
                    // 適用処理の結果が返却された場合は画面を閉じる
                    isCloseRequested = true;
                }
            }
            catch
            {
                // 例外発生時も画面を閉じる
                isCloseRequested = true;
            }
            finally
            {
                // This is reached both after a non-null result and after an exception from
                // ApplyAction, which the catch swallows.
                if (isCloseRequested)
                {
                    // Apply sends Cancel = false and Cancel sends Cancel = true; that flag is how
                    // a WindowCloseRequest subscriber can tell the two closings apart.
                    this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
                }
            }
        }

        /// <summary>サブウィンドウでキャンセルボタンを押下したときに行われる処理です。</summary>
        private void Cancel()
        {
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(true));
        }

        /// <summary>閉じるイベントを発生させます。</summary>
        /// <param name="sender">イベント元</param>
        /// <param name="e">CancelEvetArgs</param>
        private void RaiseWindowCloseRequest(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // With no subscriber the request has no effect.
            this.WindowCloseRequest?.Invoke(sender, e);
        }

        /// <summary>表示中のタブのサムネイルを更新します。</summary>
        private void RefreshThumbnail() => RefreshThumbnail(this.isOriginalThumbnail, false);

        /// <summary>サムネイルを更新します。</summary>
        /// <param name="isOriginal">原本のサムネイルならtrue、変換後のサムネイルならfalse。</param>
        /// <param name="isUpdateCheckedStatus">チェック状態も更新したなら true</param>
        private void RefreshThumbnail(bool isOriginal, bool isUpdateCheckedStatus)
        {
            // With no parameter there is no regeneration and no ThumbnailImage notification.
            var cnvParam = this.EditingParameter;
            if (cnvParam is null)
                return;

            // The original branch shows the generation error or warning dialog.
            if (isOriginal)
            {
                // 原本
                this.GenerateOriginalThumbnail(cnvParam, true); // エラー表示を有効にして呼出
            }
            else
            {
                // 変換後
                this.isConvertedThumbnailGenerated = GenerateConvertedThumbnail(cnvParam);
                // Fallback when conversion fails. Example: on the converted tab
                // (IsOriginalThumbnail false), a failure sets isOriginal to true, which differs
                // from the current tab, so the tab is switched below. Dialogs are suppressed here
                // because GenerateConvertedThumbnail already showed its own error.
                if (!this.isConvertedThumbnailGenerated)
                {
                    // 変換後データが未生成なら原本のを表示する
                    isOriginal = true;
                    if (this.IsOriginalThumbnail != isOriginal)
                        isUpdateCheckedStatus = true; // チェック状態も更新

                    this.GenerateOriginalThumbnail(cnvParam, false); // エラー表示を無効にして呼出
                }
            }

            if (isUpdateCheckedStatus)
            {
                // チェック状態も更新し、そのイベントにより再びサムネイル更新が走るのを抑止する
                try
                {
                    // The pending flag makes SetIsOriginalThumbnail skip its own refresh while the
                    // tab is switched; finally clears it even if the setter throws.
                    this.isPenddingRefreshThumbnail = true;
                    this.IsOriginalThumbnail = isOriginal;
                }
                finally
                {
                    this.isPenddingRefreshThumbnail = false;
                }
            }

            // ThumbnailImage is computed from the tab flag and the two images, and the image
            // setters raise no events. This is therefore the only notification the view gets for
            // the new image.
            this.RaisePropertyChanged(nameof(this.ThumbnailImage));
            // CanApply depends on the generated flag and error text that were just updated, so
            // commands are asked to re-query CanExecute.
            CommandManagerHelper.RaiseRequerySuggested(); // 適用ボタン有効無効反映必要
        }

        /// <summary>原本のサムネイルを生成し設定します。</summary>
        /// <param name="cnvParam">原本のサムネイルを生成するパラメータを設定します。</param>
        /// <param name="isAllowShowError">生成に失敗時、エラー系のダイアログを表示する場合は true</param>
        [SuppressMessage("Style", "IDE0060:未使用のパラメーターを削除します", Justification = "処理はコードブロック単位")]
        [SuppressMessage("Style", "IDE0079:不要な抑制を削除します", Justification = "処理はコードブロック単位")]
        private void GenerateOriginalThumbnail(VecConvertParameter cnvParam, bool isAllowShowError)
        {
            if (cnvParam is null)
                throw new ArgumentNullException(nameof(cnvParam));

            // The image is generated once and then cached. While an image is held this block is
            // skipped, so the stored error and warning texts also stay as they were. After a
            // failed generation the image stays null and the next call tries again.
            if (this.UnconvertedThumbnail is null)
            {
                var dmyOrg = ThumbnailGenerator.GetInstance().GenerateOriginalThumbnail(cnvParam);
                // The error text is stored even when empty, so a later successful retry clears an
                // earlier error that CanApply would otherwise keep seeing for CheckSymmetryKind.
                this.unconvertedThumbnailGenError = dmyOrg.ErrorMessage;

                // 変換警告を警告メッセージへ設定
                if (cnvParam.ConvertWarnings is not 0u)
                {
                    // The warning text is a header, a blank line, then one " - name" line per
                    // recognised warning bit. It is set only when some warning bit is present.
                    this.convertWarningMessage = Resources.RES_LogoConvertWarningHeader + Environment.NewLine + Environment.NewLine +
                    string.Join(Environment.NewLine, GetWarningMessages(cnvParam));
                }

                // Succeeded and Warning both count as usable; any other status leaves the image
                // null.
                var isFinished = ThumbnailGenStatus.Succeeded == dmyOrg.Status ||
                    ThumbnailGenStatus.Warning == dmyOrg.Status;
                if (isFinished)
                    this.UnconvertedThumbnail = dmyOrg.Thumbnail;
            }

            // Error text takes precedence, so at most one dialog is queued per call; the warning
            // is shown only when there is no error.
            if (isAllowShowError)
            {
                if (!String.IsNullOrEmpty(this.unconvertedThumbnailGenError))
                    ShowError(this.unconvertedThumbnailGenError);
                else if (!String.IsNullOrEmpty(this.convertWarningMessage))
                    ShowWarning(this.convertWarningMessage);
            }
        }

        /// <summary>変換警告の一覧を <see cref="string"/> 型で返却します。</summary>
        /// <param name="cnvParam">変換パラメータ</param>
        /// <returns><see cref="string"/> 型の変換警告一覧</returns>
        private List<string> GetWarningMessages(VecConvertParameter cnvParam)
        {
            var warningMessages = new List<string>();

            // The 32 bit positions are tested from bit 0 upward, so the list follows bit order.
            var warning = cnvParam.ConvertWarnings;

            // 下位ビットから順に、立っているビットの番号が DraDataWarning に定義されているか判定する
            // Bitパターンを整数型で表現すると0～31の値なので、32までをチェック対象とする
            for (int index = 0; index < 32; index++)
            {
                // index ビット左シフトした値を定義する
                var shiftTargetValue = 0x00000001 << index;

                // 変換警告と定義した値の論理積でビットが立っているか確認する
                if (((long)warning & shiftTargetValue) != 0L)
                {
                    // The enum value is the bit position, not the bit value. Example: warnings
                    // 0b1010 set bits 1 and 3, and each position defined in DraDataWarning
                    // contributes its display name; undefined positions are skipped.
                    if (Enum.IsDefined(typeof(DraDataWarning), index))
                    {
                        var draWarning = (DraDataWarning)index;
                        var message = EnumHelper.GetDisplayName(draWarning);
                        message = " - " + message;

                        // 「警告を含む」場合の警告メッセージ文字列を追加する
                        warningMessages.Add(message);
                    }
                }
            }

            // The list is empty when no bit is set or when no set bit maps to a defined value.
            return warningMessages;
        }

        /// <summary>変換後のサムネイルを生成し設定します。</summary>
        /// <param name="cnvParam">変換後のサムネイルを生成するパラメータを設定します。</param>
        /// <returns>サムネイルの生成に成功した場合は true。失敗した場合は false。</returns>
        private bool GenerateConvertedThumbnail(VecConvertParameter cnvParam)
        {
            if (cnvParam is null)
                throw new ArgumentNullException(nameof(cnvParam));

            // Unlike the original image, the converted one is regenerated on every call with no
            // cache.
            var dmyCnv = ThumbnailGenerator.GetInstance().GenerateConvertedThumbnail(cnvParam);
            // The error dialog is queued whenever error text is present, whatever the status.
            if (!String.IsNullOrEmpty(dmyCnv.ErrorMessage))
                ShowError(dmyCnv.ErrorMessage);

            var result = ThumbnailGenStatus.Succeeded == dmyCnv.Status ||
                ThumbnailGenStatus.Warning == dmyCnv.Status;
            // On failure null is written, which drops the previous converted image instead of
            // leaving a stale preview.
            this.ConvertedThumbnail = result ? dmyCnv.Thumbnail : null;
            return result;
        }

        /// <summary>エラーを表示します。</summary>
        /// <param name="errorMessage">エラーの状態を表示するメッセージを設定します。</param>
        [SuppressMessage("Reliability", "CA2012:ValueTasksは正しく使用する必要があります", Justification = "処理はコードブロック単位")]
        [SuppressMessage("Style", "IDE0060:未使用のパラメーターを削除します", Justification = "処理はコードブロック単位")]
        [SuppressMessage("Style", "IDE0079:不要な抑制を削除します", Justification = "処理はコードブロック単位")]
        private void ShowError(string errorMessage)
        {
            // BeginInvoke only queues the work on the UI dispatcher at ContextIdle priority, and
            // its result is discarded. This method therefore returns at once, and the dialog
            // appears after the current processing finishes.
            _ = DispatcherHelper.UIDispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.ContextIdle,
                new Action(() =>
                {
                    // Builds an OK-only message with no icon and the error title, sent to the view
                    // under MK_ShowMessageOnSubWindow.
                    var errorBox = new ConfirmationMessage2(
                        errorMessage,
                        Resources.RES_Error,
                        System.Windows.MessageBoxImage.None,
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxResult.OK);
                    this.RaiseMessage("MK_ShowMessageOnSubWindow", errorBox);
                }));
        }

        /// <summary>警告を表示します。</summary>
        /// <param name="errorMessage">警告の状態を表示するメッセージを設定します。</param>
        [SuppressMessage("Reliability", "CA2012:ValueTasksは正しく使用する必要があります", Justification = "処理はコードブロック単位")]
        [SuppressMessage("Style", "IDE0060:未使用のパラメーターを削除します", Justification = "処理はコードブロック単位")]
        [SuppressMessage("Style", "IDE0079:不要な抑制を削除します", Justification = "処理はコードブロック単位")]
        private void ShowWarning(string errorMessage)
        {
            _ = DispatcherHelper.UIDispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.ContextIdle,
                new Action(() =>
                {
                    // Same as ShowError except that the title is the confirmation resource.
                    var warningBox = new ConfirmationMessage2(
                        errorMessage,
                        Resources.RES_Confirmation,
                        System.Windows.MessageBoxImage.None,
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxResult.OK);
                    this.RaiseMessage("MK_ShowMessageOnSubWindow", warningBox);
                }));
        }

        /// <summary>表面・裏面パターンの DxfLayer の更新を実行可能かを取得します。</summary>
        /// <param name="parameter">DxfLayer のマージを行うコマンドパラメータを取得または設定します。</param>
        private bool CanUpdateDxfLayer(UpdateDxfLayerCommandParameter? parameter)
        {
            // コマンドパラメータが取得できなければ実行不可
            var param = parameter?.Instance as VecConvertParameter;
            // Three conditions must hold: a non-null command parameter whose Instance is a
            // VecConvertParameter, that instance being the editing parameter itself by reference,
            // and no marking data edit in progress.
            if (param is null)
                return false;

            // 処理対象のパラメータと編集対象のパラメータが異なる場合は実行不可
            if (!ReferenceEquals(param, this.EditingParameter))
                return false;

            // データ編集中でないことを判定項目に追加する
            return MarkingDataCondition.GetInstance().IsEditing is false;
        }

        /// <summary>表面・裏面パターンの DxfLayer の更新を実行します。</summary>
        /// <remarks>※前提：CanUpdateDxfLayer の判定結果が true 。</remarks>
        private void UpdateDxfLayer(UpdateDxfLayerCommandParameter? parameter)
        {
            // This repeats the CanExecute rule. The null-forgiving access below relies on that
            // rule having required a non-null parameter.
            if (!CanUpdateDxfLayer(parameter))
                return;

            var param = parameter!.Instance as VecConvertParameter;
            var dxfLayers = param?.DxfLayers;
            // Nothing is committed when the parameter has no layers.
            if (dxfLayers is null)
                return;

            // 結合するデータは、処理対象の適用されたDxfLayerのディープコピー
            var mergedDxfLayers = dxfLayers.CopyLayers().MergeLayers(parameter.NewValues);

            // NewValues are merged into the copy, so the parameter's own layer object is not
            // altered in place. The merged value reaches the parameter only through the commit
            // message.
            this.CommitPropertyValue(param, parameter.PropertyDescriptor, mergedDxfLayers);
        }

        /// <summary>編集中のプロパティ情報を確定し、値を更新します。</summary>
        /// <param name="target">編集対象の値を格納したオブジェクトを設定します。</param>
        /// <param name="descriptor">編集対象のプロパティ情報を設定します。</param>
        /// <param name="newValue">新しく適用する値を設定します。</param>
        private void CommitPropertyValue(object? target, PropertyDescriptor descriptor, object? newValue)
        {
            // メッセージに配置する引数を用意
            var args = new CommitPropertyItemValueMessageArgs
            {
                Target = target,
                UseConverter = false,
                IsEnableRefresh = false,
                IsUndoable = false,
            };

            // Exactly one descriptor/value pair is committed. The args ask for no converter, no
            // refresh and no undo entry.
            args.NewValues.Add(Tuple.Create(descriptor, newValue));

            // 値を書き込み
            var message = new GenericInteractionMessage<CommitPropertyItemValueMessageArgs>(args);
            // The write is requested through the messenger under MK_CommitPropertyValues rather
            // than done here by setting the property.
            this.RaiseMessage("MK_CommitPropertyValues", message);
        }
    }
}
