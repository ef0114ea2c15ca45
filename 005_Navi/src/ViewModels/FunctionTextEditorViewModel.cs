/*
 * Text editor view model for plain text and lookup-list items, with a selectable font. Every text
 * change passes through SetEditingText. That method normalises line feeds, decodes the function
 * characters, validates the result against the length limits and updates the preview state. It
 * then schedules the preview image to be drawn on the UI dispatcher. Changing the font re-runs the
 * same path with the current text. OnApplyText writes the accepted text, and the font for text
 * objects, back to the target.
 */
using System;
using LmCore;
using LmCore.MarkingData;
using LmCore.Utility;
using Livet;

namespace Navi.ViewModels
{
    public class FunctionTextEditorViewModel : FunctionTextEditorViewModelBase
    {
        private ResourcedObjectBase fontTargetObject;
        private int selectedFontNo;

        public FunctionTextEditorViewModel()
        {
        }

        public ResourcedObjectBase FontTargetObject
        {
            get { return this.fontTargetObject; }
            private set { this.SetPropertyValue(value, ref this.fontTargetObject, nameof(this.FontTargetObject)); }
        }

        public int SelectedFontNo
        {
            get { return this.selectedFontNo; }
            set
            {
                // The old value is read first so the preview is rebuilt only when the font number
                // actually changes. isFontChange forces a new preview even though the text is the
                // same as last time.
                int oldValue = this.SelectedFontNo;
                this.SetPropertyValue(value, ref this.selectedFontNo, nameof(this.SelectedFontNo));
                if (oldValue != this.SelectedFontNo)
                {
                    this.SetEditingText(this.TextEditingInfo.EditingText, false, true);
                }
            }
        }

        public FunctionTextEditingInfo TextEditingInfo
        {
            get { return this.GetChildren<FunctionTextEditingInfo>(nameof(this.TextEditingInfo)); }
            private set { this.SetChildren(value, nameof(this.TextEditingInfo), true); }
        }

        /// <summary>
        /// Barcode and TrueType objects are rejected here, so this editor is never set up for them.
        /// </summary>
        protected override void OnInitialize(IFunctionTextHandler targetObj)
        {
            if (targetObj is BarcodeObject)
            {
                throw new ArgumentException("Use BarcodeTextEditor for BarcodeObject.");
            }
            else if (targetObj is TrueTypeObject)
            {
                throw new ArgumentException("Use TrueTypeTextEditor for TrueTypeObject.");
            }

            // TextEditingInfo must exist before SelectedFontNo is assigned below. The font setter
            // reads TextEditingInfo.EditingText whenever the value changes.
            this.TextEditingInfo = new FunctionTextEditingInfo()
            {
                AcceptEditingTextAction = t => this.SetEditingText(t, false, false),
                AcceptsReturn = targetObj.IsAcceptsReturnForEdit()
            };
            // A text object supplies its own font. A lookup list item has no font of its own, so a
            // temporary LookupTextObject tied to the current root is used to read a font number,
            // and FontTargetObject stays null.
            if (targetObj is TextObject text)
            {
                this.FontTargetObject = text;
                this.SelectedFontNo = this.FontTargetObject.Font;
            }
            else if (targetObj is LookupListItem)
            {
                RootFile rootFile = CommonFeatures.MarkingDataManager.MyRoot;
                if (rootFile != null)
                {
                    LookupTextObject lookupText = new LookupTextObject() { TempRoot = rootFile };
                    this.FontTargetObject = null;
                    this.SelectedFontNo = lookupText.Font;
                }
            }

            // The initial data is accepted even if it fails validation, so existing over-long text
            // can still be opened and edited.
            this.SetEditingText(targetObj.Data, true, false);
        }

        private void SetEditingText(string newText, bool acceptsInvalidText, bool isFontChange)
        {
            // Null becomes empty, and line feeds are unified before decoding, so lengths and
            // comparisons use one line-break form.
            newText = newText ?? string.Empty;
            newText = TextEditHelper.LinefeedUnify(newText);

            FunctionCharDecodeOption decodeOption = FunctionCharDecodeOption.Text;
            string decodedText = string.Empty;
            string errorCode = string.Empty;
            bool isDecoding = this.TryDecodeFunctionCharacter(newText, decodeOption, out decodedText, out errorCode);
            bool isEditingTextAccepted = true;
            // Validation runs only for user edits. A rejected edit leaves the stored text, lengths
            // and preview unchanged.
            if (!acceptsInvalidText)
            {
                //コピー文字列を無理やり長くしていても、その後の実文字数が変わらず、かつデコード処理
                //自体は失敗しないケースがあるので、両方のチェックをするべき
                isEditingTextAccepted = this.ValidateEditingText(newText, this.TextEditingInfo.EditingText, errorCode);
            }

            if (isEditingTextAccepted)
            {
                var decodeErrorText = string.Empty;
                // When the decoder reports the text as too long, the error message is shown. The
                // preview length and image are cleared, and PreviousPreviewCreatedText is reset so
                // the next acceptable text always rebuilds the preview.
                bool isdecodedTextTooLong = this.IsDecodedTextTooLong(errorCode);
                if (isdecodedTextTooLong)
                {
                    decodeErrorText = StringHelper.GetErrorMessage(errorCode);
                }

                this.TextEditingInfo.DecodeErrorText = decodeErrorText;
                if (isdecodedTextTooLong)
                {
                    this.TextEditingInfo.CurrentPreviewTextLength = null;
                    this.TextEditingInfo.PreviewImage = null;
                    this.TextEditingInfo.PreviousPreviewCreatedText = string.Empty;
                }
                else
                {
                    decodedText = decodedText ?? string.Empty;
                    var currentPreviewTextLength = decodedText.Length;
                    this.TextEditingInfo.CurrentPreviewTextLength = currentPreviewTextLength;
                    // The non-short-circuit | evaluates both conditions. The preview is rebuilt
                    // when the text differs from the last previewed text or the font changed.
                    if (!StringHelper.CompareOrdinal(newText, this.TextEditingInfo.PreviousPreviewCreatedText)
                        | isFontChange)
                    {
                        this.TextEditingInfo.PreviousPreviewCreatedText = newText;
                        // Drawing is deferred to the UI dispatcher. The null check covers a
                        // TextEditingInfo that is gone by the time the queued action runs.
                        DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
                        {
                            if (this.TextEditingInfo != null)
                            {
                                this.TextEditingInfo.PreviewImage = this.CreatePreviewImage(newText, decodedText);
                            }
                        }));
                    }
                }

                // The reported editing length counts raw characters, not decoded ones, and is set
                // before the text is published.
                var currentEditingTextLength = newText.Length;
                this.TextEditingInfo.CurrentEditingTextLength = currentEditingTextLength;
                this.TextEditingInfo.SetAcceptedEditingText(newText);
            }
        }

        /// <summary>
        /// Returns false only for a null target. The font is written back only when the target is a
        /// TextObject.
        /// </summary>
        protected override bool OnApplyText(IFunctionTextHandler targetObj)
        {
            if (targetObj == null)
            {
                return false;
            }

            targetObj.Data = this.TextEditingInfo.EditingText;
            if (targetObj is TextObject text)
            {
                text.Font = this.SelectedFontNo;
            }

            return true;
        }

        /// <summary>
        /// Empty raw text gives no image. Otherwise the cached preview object receives the text and
        /// the selected font, and vectors are made inside MakeVectorContext before the image is
        /// rendered from them.
        /// </summary>
        private System.Windows.Media.ImageSource CreatePreviewImage(string rawText, string decodedText)
        {
            System.Windows.Media.ImageSource image = null;
            if (!string.IsNullOrEmpty(rawText))
            {
                TextObject previewObj = this.CreatePreviewObject(this.TargetObject, rawText);
                if (previewObj == null)
                {
                    return null;
                }

                previewObj.Font = this.SelectedFontNo;
                using (new MakeVectorContext())
                {
                    VectorHelper.MakeVector(previewObj);
                }

                image = this.CreatePreviewImage(previewObj, decodedText);
            }

            return image;
        }
    }
}
