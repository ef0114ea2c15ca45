/*
 * View-model state shared between a function text editor and its view: the accepted editing text,
 * caret selection, lengths and preview image. The editing text is not stored by its setter. The
 * value is handed to AcceptEditingTextAction, and the owning editor decides whether to keep it by
 * calling SetAcceptedEditingText.
 */
using System;
using System.Windows.Media;

using LmCore.Utility;
using Livet.Messaging;

namespace Navi.ViewModels
{
    public class FunctionTextEditingInfo : ViewModelBase
    {
        /// <summary>
        /// Holds the decoded-text length. The editor sets it to null when decoding reports the text
        /// as too long, so a null value means no preview length is available.
        /// </summary>
        private int? currentPreviewTextLength;
        private string decodeErrorText = string.Empty;
        private ImageSource previewImage;
        private string editingText = string.Empty;
        private int currentEditingTextLength;
        private string selectedText = string.Empty;
        private int selectionStart;
        private int selectionLength;
        private bool acceptsReturn;

        public int? CurrentPreviewTextLength
        {
            get => this.currentPreviewTextLength;
            internal set => this.SetPropertyValue(value, ref this.currentPreviewTextLength, nameof(this.CurrentPreviewTextLength));
        }

        public ImageSource PreviewImage
        {
            get => this.previewImage;
            internal set
            {
                // The callback captures the current image, clears the field and calls Cleanup on
                // the old image. This releases the previous preview when a new one replaces it.
                this.SetPropertyValue(
                    value,
                    ref this.previewImage,
                    () =>
                    {
                        var oldValue = this.previewImage;
                        this.previewImage = null;
                        oldValue.Cleanup();
                    },
                    true,
                    nameof(this.PreviewImage));
            }
        }

        public string DecodeErrorText
        {
            get => this.decodeErrorText;
            internal set => this.SetPropertyValue(value, ref this.decodeErrorText, nameof(this.DecodeErrorText));
        }

        public int CurrentEditingTextLength
        {
            get { return this.currentEditingTextLength; }
            internal set { this.SetPropertyValue(value, ref this.currentEditingTextLength, nameof(this.CurrentEditingTextLength)); }
        }

        public string EditingText
        {
            get => this.editingText;
            // A value typed by the user is only stored if the owner accepts it. If
            // AcceptEditingTextAction is not set, the input is dropped and the getter keeps
            // returning the old text.
            set => this.AcceptEditingTextAction?.Invoke(value);
        }

        /// <summary>
        /// The raw text the last preview was requested for. The editor compares against it to skip
        /// rebuilding a preview for unchanged text.
        /// </summary>
        internal string PreviousPreviewCreatedText { get; set; }

        internal Action<string> AcceptEditingTextAction { private get; set; }

        /// <summary>
        /// Writes the field directly instead of going through the setter, so it does not loop back
        /// into AcceptEditingTextAction. It then raises change notification so the view shows the
        /// accepted text.
        /// </summary>
        internal void SetAcceptedEditingText(string text)
        {
            this.editingText = text;
            this.RaisePropertyChanged(nameof(this.EditingText));
        }

        public string SelectedText
        {
            get => this.selectedText;
            set => this.SetPropertyValue(value, ref this.selectedText, nameof(this.SelectedText));
        }

        public int SelectionStart
        {
            get => this.selectionStart;
            set => this.SetPropertyValue(value, ref this.selectionStart, nameof(this.SelectionStart));
        }

        public int SelectionLength
        {
            get => this.selectionLength;
            set => this.SetPropertyValue(value, ref this.selectionLength, nameof(this.SelectionLength));
        }

        public bool AcceptsReturn
        {
            get => this.acceptsReturn;
            internal set => this.SetPropertyValue(value, ref this.acceptsReturn, nameof(this.AcceptsReturn));
        }
    }
}
