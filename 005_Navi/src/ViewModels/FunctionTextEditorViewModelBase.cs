/*
 * Shared base for function text editor windows. It stores the target object and its parent files
 * and reads the Data length limit. It also exposes the apply, cancel and helper-dialog commands
 * and builds preview objects and images. Initialize must run before decoding or previews, because
 * both rely on the parent files and MaxTextLength. Apply goes through CanApply, OnApplyText and
 * validation, then commits and requests the window to close. Closing the window clears every held
 * reference.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;

using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;
using Livet;
using Livet.Messaging;
using Navi.Messaging;
using Navi.Utilities;

namespace Navi.ViewModels
{
    public abstract class FunctionTextEditorViewModelBase : ViewModelBase, IWindowCloseRequester, IWindowClosedHandler
    {
        private IFunctionTextHandler targetObject;
        private int maxTextLength;
        private ICommand applyCommand;
        private ICommand cancelCommand;
        private TextObject cachedPreviewObject;
        private bool hasEudc;
        private ICommand showAuxiliaryTextInputCommand;
        private ICommand showCharCodeSelectorCommand;

        public event CancelEventHandler WindowCloseRequest;
        /// <summary>
        /// Always reports true, so page navigation counts as a reason to close this window.
        /// </summary>
        public bool IsClosedByPageNavigated => true;

        protected abstract void OnInitialize(IFunctionTextHandler targetObj);
        protected abstract bool OnApplyText(IFunctionTextHandler targetObj);

        protected FunctionTextEditorViewModelBase()
        {
            // EUDC availability is checked once, when the view model is constructed.
            this.HasEudc = this.HasEudcFont();
        }

        /// <summary>
        /// Clearing the references here keeps the closed editor from holding the target and parent
        /// files.
        /// </summary>
        void IWindowClosedHandler.WindowClosed(CloseReason closeReason)
        {
            //明示的に子オブジェクトをDispose（IsDisposed true）することはないので、必要なタイミングで明示的にParentをnull（IsDisposed true）して
            //Messengerのループからの継続を防ぐ
            this.CleanupReferenceObjects();
        }

        public IFunctionTextHandler TargetObject
        {
            get { return this.targetObject; }
            private set { this.SetPropertyValue(value, ref this.targetObject, nameof(this.TargetObject)); }
        }

        //編集結果データの保存先上限
        public int MaxTextLength
        {
            get { return this.maxTextLength; }
            private set { this.SetPropertyValue(value, ref this.maxTextLength, nameof(this.MaxTextLength)); }
        }

        public bool HasEudc
        {
            get { return this.hasEudc; }
            private set { this.SetPropertyValue(value, ref this.hasEudc, nameof(this.HasEudc)); }
        }

        public ICommand ApplyCommand
        {
            get
            {
                // The backing field is passed by ref to CreateRelayCommand. CanApply is used as
                // the command's can-execute check.
                return this.CreateRelayCommand(
                    ref this.applyCommand,
                    p => this.Apply(),
                    p => this.CanApply());
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref this.cancelCommand,
                    p => this.Cancel());
            }
        }

        public ICommand ShowAuxiliaryTextInputCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref this.showAuxiliaryTextInputCommand,
                    p => this.ShowAuxiliaryTextInput(),
                    p => this.CanShowAuxiliaryTextInput());
            }
        }

        public ICommand ShowCharCodeSelectorCommand
        {
            get
            {
                return this.CreateRelayCommand(
                    ref this.showCharCodeSelectorCommand,
                    p => this.ShowCharCodeSelector(),
                    p => this.CanShowCharCodeSelector());
            }
        }

        /// <summary>
        /// Set by the caller. If it is not set, CanApply returns false and Apply does nothing.
        /// </summary>
        internal Func<bool> CheckPrecondition { private get; set; }

        internal Action CommitAction { private get; set; }

        protected MarkingFile ParentMarkFile { get; private set; }

        protected RootFile ParentRootFile { get; private set; }

        protected bool IsCreateNew { get; private set; }

        /// <summary>
        /// The parent files are stored before the target and before OnInitialize, because derived
        /// initialisation decodes text and that needs them. MaxTextLength is read from the Data
        /// property before OnInitialize for the same reason. If no descriptor is found, it stays at
        /// its previous value, 0 on first use.
        /// </summary>
        internal void Initialize(IFunctionTextHandler targetObj, bool isCreateNew, MarkingFile parentFile)
        {
            this.IsCreateNew = isCreateNew;
            this.ParentMarkFile = parentFile;
            if (parentFile != null)
            {
                this.ParentRootFile = parentFile.GetParent<RootFile>();
            }

            this.TargetObject = targetObj;
            if (this.TargetObject != null)
            {
                if (isCreateNew)
                {
                    // Applies only to newly created objects, whose parent links are not set yet.
                    // TempFile and TempRoot give them access to the shared data the UI needs.
                    if (targetObj is MarkingObjectBase mrkObj)
                    {
                        //CreateNewInstanceで生成したインスタンスについてはParentが設定されていないので、
                        //UIの更新に必要となる共通データを参照できるようにする。
                        mrkObj.TempFile = this.ParentMarkFile;
                        mrkObj.TempRoot = this.ParentRootFile;
                    }
                }

                var propDesc = PropertyNameHelper.GetPropertyDescriptor(targetObj, "Data");
                if (propDesc != null)
                {
                    this.MaxTextLength = propDesc.GetMaxLength();
                }

                this.OnInitialize(this.TargetObject);
            }
        }

        private bool CanApply()
        {
            // All three are required: a target, a commit action and a precondition that returns
            // true.
            if (this.TargetObject != null && this.CommitAction != null)
            {
                return CheckPrecondition?.Invoke() ?? false;
            }

            return false;
        }

        private void Apply()
        {
            // Re-checked because Apply can be reached without going through the command's
            // can-execute check.
            if (!this.CanApply())
            {
                return;
            }

            if (!this.OnApplyText(this.TargetObject))
            {
                return;
            }

            // New objects skip property validation. Only existing objects are checked through
            // their IDataErrorInfo Data error.
            if (!this.IsCreateNew)
            {
                //新規生成の際には、プレビュー用にダミー値を入れて更新しているので、新規作成時のバリデートチェックは行わない
                if (!this.ShowErrorIfHasInvalidProperty(this.TargetObject))
                {
                    return;
                }
            }

            CommitAction?.Invoke();
            // Cancel=false marks this close as a confirmed apply, unlike Cancel, which passes
            // true.
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(false));
        }

        /// <summary>
        /// The preview object is created once and then reused; later calls only replace Data. The
        /// offsets copied from a TextObject target therefore come from the first call.
        /// </summary>
        protected TextObject CreatePreviewObject(IFunctionTextHandler targetObj, string rawText)
        {
            TextObject previewObject = this.cachedPreviewObject;
            if (previewObject == null)
            {
                previewObject = new TextObject();
                this.cachedPreviewObject = previewObject;
                //Parentを設定してRootFile、MarkingFileを参照できるようにしないと、フォント画像によってはLoadが出来ないので設定する。
                previewObject.TempFile = this.ParentMarkFile;
                int gridPitch = LmData.Properties.Constants.Default.TextPreviewSize;
                // With gridPitch 1000: charSize = (int)(1000 / 1.248780487804878) = 800, and
                // charDispPos = (1000 - 800) / 2 = 100.
                var charSize = (int)(gridPitch / 1.248780487804878); //fif言語ファイルの標準文字サイズから取った値.
                var charDispPos = (gridPitch - charSize) / 2;
                previewObject.CharInterval = gridPitch;
                previewObject.LineInterval = gridPitch;
                previewObject.CharHeight = charSize;
                previewObject.CharWidth = charSize;
                previewObject.PositionX = charDispPos; //グリッドの左下からはみ出ないように
                previewObject.PositionY = -1 * gridPitch; //nano 2.1 の英文フォントが下側にはみ出しているようなので
                if (targetObj is TextObject sourceObj)
                {
                    //Laser Offsetを適用しないと、一度もテキストオブジェクトで編集しない状態での仕上がり（ファイルのデフォルト値）で
                    //はなく、一般レーザーパラメータ設定で設定した値がプレビュー仕上がりに適用されてしまう。
                    //（編集後、適用を押した時点では、sourceObj.TempRootが適用されているので編集後仕上がり結果とは別に確認用として
                    //プレビューできるように分離してある）
                    //そのままだとpreviewObject.TempRootが未設定なのでファイルのデフォルト値が参照されできない
                    //のでtargetObj.LaserPowerOffsetを指定して、ファイルのデフォルト値参照の回避をする。
                    previewObject.LaserPowerOffset = sourceObj.LaserPowerOffset;
                    previewObject.ScanSpeedOffset = sourceObj.ScanSpeedOffset;
                    previewObject.PulseCycleOffset = sourceObj.PulseCycleOffset;
                }
            }

            previewObject.Data = rawText;
            return previewObject;
        }

        protected ImageSource CreatePreviewImage(TextObject previewObj, string decodedText)
        {
            ImageSource image = null;
            // Returns null if the preview object or decoded text is null, or if the font failed to
            // load.
            if (previewObj != null && decodedText != null)
            {
                if (!VectorHelper.IsFontLoadFailed(previewObj))
                {
                    string[] decodedRows = TextEditHelper.SplitIntoRows(decodedText, true);
                    int maxCharCountInLine = TextEditHelper.CalcMaxLength(decodedRows);
                    int textImageWidthToCreate = previewObj.CharInterval * maxCharCountInLine;
                    // Width is the character interval times the longest row. Height adds two gaps
                    // of (LineInterval - CharHeight) to one LineInterval per row. For example,
                    // interval 1000, height 800, two rows with at most 5 characters: 5000 wide and
                    // 2*200 + 2*1000 = 2400 high, before conversion to display pixels.
                    int textImageHeightToCreate = ((previewObj.LineInterval - previewObj.CharHeight) * 2) + (decodedRows.Length * previewObj.LineInterval);
                    //キャッシュ化を避けるため常に開始時の倍率で再描画する
                    int textImageWidthToCreatePx = CoordinateConverter.ConvertUmToDispPx(textImageWidthToCreate, 1.0);
                    int textImageHeightToCreatePx = CoordinateConverter.ConvertUmToDispPx(textImageHeightToCreate, 1.0);
                    image = VectorHelper.GetThumbnail(
                    previewObj,
                    new System.Windows.Size(textImageWidthToCreatePx, textImageHeightToCreatePx));
                }
            }

            return image;
        }

        /// <summary>
        /// Relies on ParentRootFile, ParentMarkFile and MaxTextLength, so it is only meaningful
        /// after Initialize. The limit is passed through to the decoder.
        /// </summary>
        protected bool TryDecodeFunctionCharacter(string rawText, FunctionCharDecodeOption decodeOption, out string decodedText, out string errorCode)
        {
            // fif言語ファイルに定義した(M-COM3C指定文字をバイナリデータに変換)テキスト変換処理
            //Parent情報を参照するので、初期化されていない状態で呼び出すと例外になる
            var rootFile = this.ParentRootFile;
            var markFile = this.ParentMarkFile;
            int maxTextLength = this.MaxTextLength;
            bool result = VectorHelper.TryDecodeFunctionCharacter(
                rootFile,
                markFile,
                rawText,
                decodeOption,
                out decodedText,
                out errorCode,
                maxTextLength);
            return result;
        }

        /// <summary>
        /// Text shorter than the previous text is always accepted, so the user can delete back
        /// under the limit. Otherwise it is rejected if longer than MaxTextLength or if decoding
        /// reported it as too long. Example with limit 10 and old text of 12 characters: new text
        /// of 11 characters is accepted, and 12 is rejected.
        /// </summary>
        protected bool ValidateEditingText(string newText, string oldText, string errorCode)
        {
            var result = true;

            // 文字入力エリアにコピー文字列でテキスト文字数の上限を超える値を直接入力し、テキスト情報が指定形式に沿っている
            // かのチェックを通過させることで、fif言語でfの上限値の代わりにrの内容が出力されるバグがあった。
            // 編集前も編集後も、成形済みテキスト情報中の文字数上限を超えている場合には、オーバーフロー以外の文字列拡がりに
            // よるエラーが発生していないことを確認する。
            int textLength = (newText ?? string.Empty).Length;
            int prevEdtTextLength = (oldText ?? string.Empty).Length;
            bool isTextShortened = textLength < prevEdtTextLength;
            if (!isTextShortened)
            {
                bool isShortageLengh = (this.MaxTextLength - textLength) < 0;
                if (isShortageLengh)
                {
                    result = false;
                }
                else if (this.IsDecodedTextTooLong(errorCode))
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Only this exact error code, compared ordinally, counts as too long.
        /// </summary>
        protected bool IsDecodedTextTooLong(string errorCode) =>
            StringHelper.CompareOrdinal("E658", errorCode);

        protected virtual bool ShowErrorIfHasInvalidProperty(IFunctionTextHandler targetObj)
        {
            // The target must implement IDataErrorInfo, or this cast throws. A non-empty error for
            // Data shows a message and stops the apply.
            string errorText = ((IDataErrorInfo)targetObj)["Data"];
            if (!string.IsNullOrEmpty(errorText))
            {
                ShowInvalidPropertyError(errorText);
                return false;
            }

            return true;
        }

        protected void ShowInvalidPropertyError(string errorMessage)
        {
            var caption = Resources.RES_Error;
            var image = System.Windows.MessageBoxImage.None;
            var button = System.Windows.MessageBoxButton.OK;
            var cmsg = new ConfirmationMessage2(errorMessage, caption, image, button, System.Windows.MessageBoxResult.OK);
            MessengerHelper.Raise("MK_ShowMessage", cmsg);
        }

        protected virtual void InsertTextAction(string insertText)
        {
            // Empty text is ignored. Other text is sent to the view as an MK_InsertEditingText
            // message for insertion.
            if (!string.IsNullOrEmpty(insertText))
            {
                var msg = new GenericInteractionMessage<string>(insertText);
                this.RaiseMessage("MK_InsertEditingText", msg);
            }
        }

        protected virtual bool CanShowAuxiliaryTextInput()
        {
            return true;
        }

        protected virtual bool CanShowCharCodeSelector()
        {
            return true;
        }

        private void Cancel()
        {
            // Cancel=true marks this close as a cancel, not an apply.
            this.RaiseWindowCloseRequest(this, new CancelEventArgs(true)); //ウィンドウ側でFecadeを呼んで、IWindowClosedHandlerのWindowClosedに処理を流す
        }

        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            this.WindowCloseRequest?.Invoke(sender, e);
        }

        private void CleanupReferenceObjects()
        {
            this.TargetObject = null;
            this.ParentMarkFile = null;
            this.ParentRootFile = null;
            // The cached preview object is unlinked from its files before being dropped, and the
            // next CreatePreviewObject call builds a new one.
            if (this.cachedPreviewObject != null)
            {
                this.cachedPreviewObject.TempFile = null;
                this.cachedPreviewObject.TempRoot = null;
                this.cachedPreviewObject = null;
            }
        }

        private void ShowAuxiliaryTextInput()
        {
            // The helper editor is disposed as soon as RaiseMessage returns, so it is only usable
            // during that call. Inserted text comes back through InsertTextAction.
            using (var editor = new AuxiliaryTextInputViewModel())
            {
                editor.Initialize(this.TargetObject);
                editor.InsertText = this.InsertTextAction;
                var msg = new GenericInteractionMessage<object>(editor);
                this.RaiseMessage("MK_ShowAuxiliaryTextInput", msg);
            }
        }

        private void ShowCharCodeSelector()
        {
            // Same pattern as the auxiliary input: the selector is shown through a message and
            // disposed when RaiseMessage returns.
            using (var editor = new UserCharacterEditorViewModel())
            {
                editor.Initialize(this.TargetObject);
                editor.InsertText = this.InsertTextAction;
                var msg = new GenericInteractionMessage<object>(editor);
                this.RaiseMessage("MK_ShowCharCodeSelector", msg);
            }
        }

        private bool HasEudcFont()
        {
            // If the EudcFontFamily resource is missing, not a FontFamily, or has an empty Source,
            // the result is false.
            FontFamily fontFmly = System.Windows.Application.Current.TryFindResource("EudcFontFamily") as FontFamily;
            if (fontFmly == null || string.IsNullOrEmpty(fontFmly.Source))
            {
                return false;
            }

            // Uses a case-sensitive check for the substring in the font family source.
            return fontFmly.Source.Contains("EUDC");
        }
    }
}
