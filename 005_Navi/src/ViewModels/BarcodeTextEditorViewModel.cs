/*
 * Edits the text of a barcode object, with a second input field when the barcode is a composite 2D
 * code. OnInitialize builds one FunctionTextEditingInfo for the main text and, for composite
 * codes, another for the 2D part. It then loads the stored data into them through SetEditingText.
 * Each info's accept callback sends user edits back into SetEditingText. That method normalizes
 * line feeds, decodes function characters, and validates the text unless it is the initial load.
 * It then updates the error text and lengths, and queues a preview image on the UI dispatcher only
 * when the text changed since the last preview. Focus flags written by the view choose which field
 * gets insert and focus messages, and OnApplyText writes back only the fields whose input is
 * allowed.
 */
using Livet.Messaging;
using LmCore.MarkingData;
using LmCore.Utility;
using System;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;

namespace Navi.ViewModels
{
    public class BarcodeTextEditorViewModel : FunctionTextEditorViewModelBase, ISupportContentActivation
    {
        /// <summary>
        /// Set only in OnInitialize from the target's IsComposite2d result. It gates writing and
        /// validating the 2D field in OnApplyText and ShowErrorIfHasInvalidProperty.
        /// </summary>
        private bool _isComposite;
        /// <summary>
        /// Gates writing the main text back in OnApplyText, its validation, and the auxiliary-input
        /// and char-code-selector checks while the main field has focus.
        /// </summary>
        private bool _allowInputEditingText;

        /// <summary>
        /// Same role as the main-field flag, but for the 2D field, and only consulted together with
        /// IsComposite or IsFocused2dSide.
        /// </summary>
        private bool _allowInputEditingTextFor2d;

        /// <summary>
        /// Written by the view. It picks the message key in InsertTextAction and which allow flag
        /// the CanShow checks consult.
        /// </summary>
        private bool _isFocused2dSide;
        /// <summary>
        /// Read by Activate to decide which input field the focus message targets.
        /// </summary>
        private bool _isFocusTo2dSide;

        /// <summary>
        /// Plain backing field; setting IsActivated raises no property change here, and Activate
        /// does not set it.
        /// </summary>
        private bool _isActivated;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public BarcodeTextEditorViewModel()
        {
        }

        /// <summary>
        /// 2D複合コードのデータであるか否かの値を取得します。
        /// </summary>
        public bool IsComposite
        {
            get { return this._isComposite; }
            private set { this.SetPropertyValue(value, ref this._isComposite); }
        }

        /// <summary>
        /// テキストボックスにテキストを入力できるか否かの値を取得または設定します。
        /// </summary>
        public bool AllowInputEditingText
        {
            get { return this._allowInputEditingText; }
            internal set { this.SetPropertyValue(value, ref this._allowInputEditingText); }
        }

        /// <summary>
        /// テキストボックス(2D)にテキストを入力できるか否かの値を取得または設定します。
        /// </summary>
        public bool AllowInputEditingTextFor2d
        {
            get { return this._allowInputEditingTextFor2d; }
            internal set { this.SetPropertyValue(value, ref this._allowInputEditingTextFor2d); }
        }

        /// <summary>
        /// テキスト情報を取得します。
        /// </summary>
        public FunctionTextEditingInfo TextEditingInfo
        {
            get { return this.GetChildren<FunctionTextEditingInfo>(); }
            private set { this.SetChildren(value); }
        }

        /// <summary>
        /// テキスト情報(2D)を取得します。
        /// </summary>
        public FunctionTextEditingInfo TextEditingInfoFor2d
        {
            get { return this.GetChildren<FunctionTextEditingInfo>(); }
            private set { this.SetChildren(value); }
        }

        /// <summary>
        /// 2Dのテキスト入力側にフォーカスが当たっているか否かの値を設定します。
        /// </summary>
        public bool IsFocused2dSide
        {
            private get { return this._isFocused2dSide; }
            set { this._isFocused2dSide = value; }
        }

        /// <summary>
        /// 2Dの入力/編集欄にフォーカスをセットすべきか否かの値を設定します。
        /// </summary>
        public bool IsFocusTo2dSide
        {
            private get { return this._isFocusTo2dSide; }
            set { this._isFocusTo2dSide = value; }
        }
        
        #region ActivateCommand
        
        /// <summary>
        /// ウィンドウ情報を再表示するコマンドを取得します。
        /// </summary>
        public ICommand ActivateCommand
        {
            get
            {
                // The command body only raises a focus message through Activate and ignores its
                // parameter.
                return this.CreateRelayCommand(ref this._activateCommand, p =>
                {
                    this.Activate();
                });
            }
        }
        private ICommand _activateCommand;

        /// <summary>
        /// ウィンドウがアクティベートされたか否かの値を取得または設定します。
        /// </summary>
        public bool IsActivated
        {
            get { return this._isActivated; }
            set { this._isActivated = value; }
        }
        
        #endregion // ActivateCommand

        #region PrivateMethods

        /// <summary>
        /// The two message keys differ only in which field they name; true in IsFocusTo2dSide
        /// selects the 2D key, otherwise the main-field key.
        /// </summary>
        private void Activate()
        {
            // 文字列入力欄へフォーカスをセットする
            string messageKey = this.IsFocusTo2dSide ? "MK_FocusToEditingTextFor2d" : "MK_FocusToEditingText";
            this.RaiseMessage(messageKey, new InteractionMessage());
        }

        /// <summary>
        /// A null targetObj fails the pattern match as well, so it also throws ArgumentException.
        /// The editing infos are created before SetEditingText is called, because SetEditingText
        /// reads them.
        /// </summary>
        protected override void OnInitialize(IFunctionTextHandler targetObj)
        {
            if (!(targetObj is BarcodeObject target))
            {
                throw new System.ArgumentException("targetObj isn't BarcodeObject.");
            }

            bool isComp = target.IsComposite2d();
            // The 2D info is built only when the object reports composite and also implements the
            // composite interface; otherwise TextEditingInfoFor2d is left unset.
            var targetComp = target as IFunctionTextHandlerComposite2D;

            this.IsComposite = isComp;

            this.TextEditingInfo = new FunctionTextEditingInfo
            {
                AcceptEditingTextAction = t =>
                {
                    // User edits pass acceptsInvalidText as false, so they go through
                    // ValidateEditingText before being accepted.
                    this.SetEditingText(t, false, false);
                },
                AcceptsReturn = target.IsAcceptsReturnForEdit()
            };
            if (isComp && (targetComp != null))
            {
                this.TextEditingInfoFor2d = new FunctionTextEditingInfo
                {
                    AcceptEditingTextAction = t =>
                    {
                        this.SetEditingText(t, false, true);
                    },
                    AcceptsReturn = targetComp.IsAcceptsReturnForEditComposite()
                };
            }

            // The initial load passes true so the stored data is accepted even if it would fail
            // validation; the 2D data follows with is2d set.
            this.SetEditingText(targetObj.Data, true);
            if (isComp && (targetComp != null))
            {
                this.SetEditingText(targetComp.CompositeData, true, true);
            }
        }

        /// <summary>
        /// Null or empty insertions are ignored. Otherwise the text is sent with the key for the
        /// field that IsFocused2dSide says has focus.
        /// </summary>
        protected override void InsertTextAction(string insertText)
        {
            if (string.IsNullOrEmpty(insertText))
            {
                return;
            }

            string messageKey = this.IsFocused2dSide ? "MK_InsertEditingTextFor2d" : "MK_InsertEditingText";
            var message = new GenericInteractionMessage<string>(insertText);
            this.RaiseMessage(messageKey, message);
        }

        /// <summary>
        /// 文字列をチェックしプレビュー文字列データを更新します。
        /// </summary>
        private void SetEditingText(string newText, bool acceptsInvalidText, bool is2d = false)
        {
            // 改行コードの統一
            if (null == newText)
            {
                newText = string.Empty;
            }
            // Null has already become empty, so line-feed unification always receives a string.
            newText = TextEditHelper.LinefeedUnify(newText);

            string decodedText = string.Empty;
            string errorMessageID = string.Empty;
            FunctionCharDecodeOption flags = FunctionCharDecodeOption.Barcode;
            // The error message ID from decoding is reused twice below: passed to validation and
            // tested for the too-long case.
            bool isDecodeSucceeded = this.TryDecodeFunctionCharacter(newText, flags, out decodedText, out errorMessageID);

            // 入力文字列を検証する必要があるか検査する
            FunctionTextEditingInfo textEditingInfo = is2d ? this.TextEditingInfoFor2d : this.TextEditingInfo;
            // Starts as true so that the initial load, which skips validation, is always accepted.
            bool isValidated = true;
            if (!acceptsInvalidText)
            {
                // When this returns false nothing below runs, so the info keeps its previous
                // accepted text, lengths and preview.
                isValidated = this.ValidateEditingText(newText, textEditingInfo.EditingText, errorMessageID);
            }

            // 入力文字列を受け入れた場合
            if (isValidated)
            {
                // エラーメッセージ
                string decodeErrorText = string.Empty;
                // For a too-long result the resolved error message is shown and the previews are
                // cleared; in any other case the error text is reset to empty.
                bool isDecodedTextTooLong = this.IsDecodedTextTooLong(errorMessageID);
                if (isDecodedTextTooLong)
                {
                    decodeErrorText = StringHelper.GetErrorMessage(errorMessageID);
                }

                // プレビュー文字列を更新
                textEditingInfo.DecodeErrorText = decodeErrorText;
                if (isDecodedTextTooLong)
                {
                    // 文字長が長すぎる場合には、プレビュー文字列やプレビュー画像をクリアします。
                    textEditingInfo.CurrentPreviewTextLength = null;
                    textEditingInfo.PreviewImage = null;
                    // Emptying the remembered text forces the comparison below to see a change
                    // later. A new preview is then built once the text fits again, even if it
                    // equals the text previewed before.
                    textEditingInfo.PreviousPreviewCreatedText = string.Empty;
                }
                else
                {
                    if (null == decodedText)
                    {
                        decodedText = string.Empty;
                    }
                    // CurrentPreviewTextLength counts decoded characters. CurrentEditingTextLength
                    // below counts the raw text after line-feed unification, so the two can
                    // differ.
                    int decodedTextLength = decodedText.Length;
                    textEditingInfo.CurrentPreviewTextLength = decodedTextLength;

                    // 前回プレビュー情報を作成した時と比較して、文字列に変化がない場合には、更新処理を省略します。
                    if (!StringHelper.CompareOrdinal(newText, textEditingInfo.PreviousPreviewCreatedText))
                    {
                        // The text is recorded before the image is queued, so a repeat call with
                        // the same text does not queue a second image.
                        textEditingInfo.PreviousPreviewCreatedText = newText;

                        // プレビュー文字列を更新
                        var action = new Action(() =>
                        {
                            if (textEditingInfo != null)
                            {
                                textEditingInfo.PreviewImage = this.CreatePreviewImage(newText, decodedText);
                            }
                        });
                        // BeginInvoke returns at once; the image is assigned later on the UI
                        // thread. Each queued action captures its own newText and decodedText, and
                        // the last one to run leaves its image in place.
                        Livet.DispatcherHelper.UIDispatcher.BeginInvoke(action);
                    }
                }

                // 現在の文字長
                textEditingInfo.CurrentEditingTextLength = newText.Length;

                // 受け入れた入力文字列をセットします。
                textEditingInfo.SetAcceptedEditingText(newText);
            }
        }

        /// <summary>
        /// プレビュー文字列表示用の画像データを作成します。
        /// </summary>
        /// <param name="rawText"></param>
        /// <param name="decodedText"></param>
        /// <returns></returns>
        private ImageSource CreatePreviewImage(string rawText, string decodedText)
        {
            // Null or empty raw text yields a null image, so an empty field shows no preview.
            ImageSource retValue = null;
            if (!string.IsNullOrEmpty(rawText))
            {
                // 編集中のオブジェクトパラメータをコピー
                var copyTarget = this.CreatePreviewObject(this.TargetObject, rawText);
                using (new MakeVectorContext())
                {
                    VectorHelper.MakeVector(copyTarget, this.ParentRootFile);
                }

                retValue = base.CreatePreviewImage(copyTarget, decodedText);
            }
            return retValue;
        }

        /// <summary>
        /// Returns false only for a null target. The main text is written only when its input is
        /// allowed, and the 2D text only for a composite code whose target implements the composite
        /// interface.
        /// </summary>
        protected override bool OnApplyText(IFunctionTextHandler targetObj)
        {
            if (targetObj is null)
            {
                return false;
            }

            string tgtData = this.TextEditingInfo.EditingText;
            if (this.AllowInputEditingText)
            {
                targetObj.Data = tgtData;
            }
            if (this.IsComposite && this.AllowInputEditingTextFor2d)
            {
                if (targetObj is IFunctionTextHandlerComposite2D targetComp)
                {
                    string compData = this.TextEditingInfoFor2d.EditingText;
                    targetComp.CompositeData = compData;
                }
            }

            return true;
        }

        /// <summary>
        /// The base check runs for the main field only when it is editable. The 2D field is then
        /// checked through the IDataErrorInfo indexer for the CompositeData property name. The
        /// first error found is shown and yields false, and true means neither field reported an
        /// error.
        /// </summary>
        protected override bool ShowErrorIfHasInvalidProperty(IFunctionTextHandler targetObj)
        {
            // 入力欄(1D)のエラー
            if (this.AllowInputEditingText)
            {
                if (!base.ShowErrorIfHasInvalidProperty(targetObj))
                {
                    return false;
                }
            }

            // 入力欄(2D)のエラー
            if (this.IsComposite && this.AllowInputEditingTextFor2d)
            {
                if (targetObj is IFunctionTextHandlerComposite2D targetComp)
                {
                    string propName = nameof(targetComp.CompositeData);
                    string error = ((IDataErrorInfo)targetComp)[propName];
                    if (!string.IsNullOrEmpty(error))
                    {
                        this.ShowInvalidPropertyError(error);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the allow flag of whichever field IsFocused2dSide says has focus.
        /// </summary>
        protected override bool CanShowAuxiliaryTextInput()
        {
            if (this.IsFocused2dSide)
            {
                if (!this.AllowInputEditingTextFor2d)
                {
                    return false;
                }
            }
            else
            {
                if (!this.AllowInputEditingText)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same rule as CanShowAuxiliaryTextInput: the focused field's allow flag decides.
        /// </summary>
        protected override bool CanShowCharCodeSelector()
        {
            if (this.IsFocused2dSide)
            {
                if (!this.AllowInputEditingTextFor2d)
                {
                    return false;
                }
            }
            else
            {
                if (!this.AllowInputEditingText)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion
    }
}
