/*
 * Edits the control character input mode, an integer flag value, through three boolean options.
 * InitializeContents decodes the flags into IsInputWithASCIICode, IsInputWithAlternativeCode and
 * IsConvertToFnc1. Apply encodes the ASCII and FNC1 choices back into flags, passes them to
 * ApplyModeAction and asks the window to close. The owner must set ApplyModeAction and
 * CheckPrecondition; without them Apply stays disabled.
 */
using System;
using System.Windows.Input;
using System.ComponentModel;

using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;
using Navi.Messaging;
using Navi.Utilities;
using static LmData.Properties.Settings;

namespace Navi.ViewModels
{
    /// <summary>
    /// 制御文字入力モードエディタのビューモデル
    /// </summary>
    public class CtrlCharsInputModeEditorViewModel : ViewModelBase, IWindowCloseRequester
    {
        internal CtrlCharsInputModeEditorViewModel()
        {
            // Starting from mode 0 gives the defaults: alternative code on, ASCII off and convert
            // to FNC1 on.
            InitializeInputOptions(0);
        }

        #region IWindowCloseRequester
        /// <summary>
        /// ウィンドウのクローズを通知する
        /// </summary>
        public event CancelEventHandler WindowCloseRequest;

        /// <summary>
        /// ページ遷移時にウィンドウを閉じるか示す値を取得する
        /// </summary>
        public virtual bool IsClosedByPageNavigated
        {
            get { return true; }
        }
        #endregion

        #region コマンド
        /// <summary>
        /// キャンセルコマンドを取得する
        /// </summary>
        public ICommand CancelCommand
        {
            get { return CreateRelayCommand(ref cancelCommand, p => Cancel()); }
        }
        private ICommand cancelCommand;
        #endregion

        #region 内部操作
        internal void InitializeContents(int mode)
        {
            // 内部データからモードを復元
            InitializeInputOptions(mode);
        }

        /// <summary>
        /// 制御文字入力モードエディタでのアスキーコードでの入力機能の有効状態を取得または設定する
        /// </summary>
        public bool IsInputWithASCIICode
        {
            get { return isInputWithASCIICode; }
            set
            {
                SetPropertyValue(value, ref isInputWithASCIICode, nameof(IsInputWithASCIICode));
                // Turning ASCII input on clears FNC1 conversion; turning it off leaves FNC1
                // conversion as it is.
                if (value == true)
                {   // アスキーコードを選択した場合はFNC1変換のチェックは解除する
                    IsConvertToFnc1 = false;
                }
            }
        }
        private bool isInputWithASCIICode;

        /// <summary>
        /// 制御文字入力モードエディタでの代替文字・代替コードでの入力機能の有効状態を取得または設定する
        /// </summary>
        public bool IsInputWithAlternativeCode
        {
            get { return isInputWithAlternativeCode; }
            set
            {
                SetPropertyValue(value, ref isInputWithAlternativeCode, nameof(IsInputWithAlternativeCode));
            }
        }
        private bool isInputWithAlternativeCode;

        public bool IsConvertToFnc1
        {
            get { return isConvertToFnc1; }
            set
            {
                SetPropertyValue(value, ref isConvertToFnc1, nameof(IsConvertToFnc1));
            }
        }
        private bool isConvertToFnc1;

        private void InitializeInputOptions(int mode)
        {
            // Example: a mode with the FNC1 flag set gives ASCII true and the other two false,
            // whatever else is set. Mode 0 gives ASCII false, alternative true and convert true. A
            // mode with only ControlCharacter set gives convert false.
            if (FlagOperation.HasFlag(mode, (int)InputWithASCIICodeOnCtrlCharsInputMode.FNC1))
            {
                IsInputWithASCIICode = true;
                IsInputWithAlternativeCode = false;
                IsConvertToFnc1 = false;
                return;
            }
            IsInputWithASCIICode = false;
            IsInputWithAlternativeCode = true;
            // Convert to FNC1 is the inverse of the ControlCharacter flag.
            IsConvertToFnc1 = !FlagOperation.HasFlag(mode, (int)InputWithASCIICodeOnCtrlCharsInputMode.ControlCharacter);
        }

        /// <summary>
        /// 編集をキャンセルする
        /// </summary>
        private void Cancel()
        {
            // Closes without calling ApplyModeAction, so nothing is committed.
            RaiseWindowCloseRequest(this, new CancelEventArgs());
        }
        #endregion

        #region 外部へ通知する処理
        /// <summary>
        /// 適用前の条件判定処理を取得または設定する
        /// </summary>
        internal Func<bool> CheckPrecondition { private get; set; }

        /// <summary>
        /// モード変更実行処理を取得または設定する
        /// </summary>
        internal Action<int?> ApplyModeAction { private get; set; }

        /// <summary>
        /// モード変更適用コマンド
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                return CreateRelayCommand(ref applyCommand,
                    p => Apply(),
                    p => CanApply());
            }
        }
        private ICommand applyCommand;
        #endregion

        #region プロパティ実行可否
        /// <summary>
        /// データの適用が可能か取得する
        /// </summary>
        /// <returns>取得結果</returns>
        private bool CanApply()
        {
            // Returns false when ApplyModeAction is missing, when CheckPrecondition is missing, or
            // when CheckPrecondition returns false.
            return (ApplyModeAction != null) ? (CheckPrecondition?.Invoke() ?? false) : false;
        }
        #endregion

        #region アクション実行
        /// <summary>
        /// モード変更を確定する
        /// </summary>
        private void Apply()
        {
            if (!CanApply())
            {
                return;
            }

            // The mode is computed at the moment of applying, from the current option fields, and
            // it is always a non-null value.
            ApplyModeAction(ConvertToMode());

            RaiseWindowCloseRequest(this, new CancelEventArgs());
        }
        #endregion

        #region イベント
        /// <summary>
        /// ウィンドウのクローズを通知する
        /// </summary>
        /// <param name="sender">発行元</param>
        /// <param name="e">イベント引数</param>
        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            if (WindowCloseRequest != null)
            {
                WindowCloseRequest(sender, e);
            }
        }
        #endregion

        /// <summary>
        /// Does the reverse of InitializeInputOptions. ASCII input gives the FNC1 flag; otherwise,
        /// FNC1 conversion off gives ControlCharacter; otherwise the result is 0. Example:
        /// alternative code with conversion on yields 0, which decodes back to the same three
        /// options.
        /// </summary>
        private int ConvertToMode()
        {
            var mode = 0;
            if (isInputWithASCIICode)
            {
                mode = FlagOperation.SetFlag(mode, (int)InputWithASCIICodeOnCtrlCharsInputMode.FNC1);
            }
            else if (!isConvertToFnc1)
            {
                mode = FlagOperation.SetFlag(mode, (int)InputWithASCIICodeOnCtrlCharsInputMode.ControlCharacter);
            }
            return mode;
        }
    }
}
