/*
 * Edits a TrueType marking object's text, font family name and TTD file name. OnInitialize loads
 * these values from the object, and OnApplyText validates them and writes them back. All text goes
 * through SetEditingText, which unifies line feeds and records the length. Text the user types is
 * validated there, but the object's initial text is accepted as it is. The TTD file name can be
 * edited only for new data, and in that case it is checked and becomes the object's resource key.
 */
using System;
using LmCore.MarkingData;
using LmData.Properties;

namespace Navi.ViewModels
{
    public class TrueTypeTextEditorViewModel : FunctionTextEditorViewModelBase
    {
        /// <summary>
        /// Set once in OnInitialize from IsCreateNew. It controls whether the name field is
        /// editable and whether OnApplyText rewrites DataResourceKey.
        /// </summary>
        private bool allowEditTtdFileName;
        private string ttdFileName = string.Empty;
        private string selectedFontFamilyName = string.Empty;

        /// <summary>
        /// Constcutor.
        /// </summary>
        public TrueTypeTextEditorViewModel()
        {
        }

        #region Properties

        //----------------------------------------------------------------
        // <summary>
        // TTDファイル名を編集してよいかを示す値を取得する。
        // </summary>
        // <value>
        // スロット無割当新規データの場合はtrue、それ以外の場合はfalse。
        // </value>
        //----------------------------------------------------------------
        public bool AllowEditTtdFileName
        {
            get => this.allowEditTtdFileName;
            // The setter is private, so only OnInitialize can change this value.
            private set => this.SetPropertyValue(value, ref this.allowEditTtdFileName);
        }

        //----------------------------------------------------------------
        // <summary>
        // TTDファイル名を取得または設定する。
        // </summary>
        // <value>
        // 編集中のTTDファイル名。
        // </value>
        //----------------------------------------------------------------
        public string TtdFileName
        {
            get => this.ttdFileName;
            set => this.SetPropertyValue(value, ref this.ttdFileName);
        }

        // The information for text editing.
        public FunctionTextEditingInfo TextEditingInfo
        {
            // Kept in the base class's child storage rather than a field of this class.
            get => this.GetChildren<FunctionTextEditingInfo>();
            private set => this.SetChildren(value);
        }

        //----------------------------------------------------------------
        // <summary>
        // 選択中のフォントファミリ名を取得または設定する。
        // </summary>
        // <value>
        // 選択中のフォントファミリ名。
        // </value>
        //----------------------------------------------------------------
        public string SelectedFontFamilyName
        {
            get => this.selectedFontFamilyName;
            set => this.SetPropertyValue(value, ref this.selectedFontFamilyName);
        }

        #endregion // Properties

        //----------------------------------------------------------------
        // <summary>
        // 出力オブジェクトを用いて、処理を初期化する。
        // </summary>
        // <param name="targetObj">処理対象となる出力オブジェクト。</param>
        //----------------------------------------------------------------
        protected override void OnInitialize(IFunctionTextHandler targetObj)
        {
            // Uses an as-cast so that a wrong object type ends in an ArgumentException with a
            // clear message instead of an InvalidCastException.
            var trueTypeObj = targetObj as LmCore.MarkingData.TrueTypeObject;
            if (trueTypeObj == null)
            {
                throw new ArgumentException(
                        $"{nameof(targetObj)} isn't {nameof(LmCore.MarkingData.TrueTypeObject)}.");
            }

            // Initialize the properties.
            this.AllowEditTtdFileName = this.IsCreateNew;

            // Set the TTD File Name.
            var resourceKey = trueTypeObj.DataResourceKey;
            // An object with no resource key gets a generated name, built from the system time and
            // a file number for the selected host. If MyRoot is null, TtdFileName keeps its
            // current value, which is an empty string on a new instance.
            if (string.IsNullOrEmpty(resourceKey))
            {
                if (LmCore.CommonFeatures.MarkingDataManager.MyRoot != null)
                {
                    var num = Process.TrueTypeSaveProcess
                            .GetEnabaleFileNum(LmCore.SelectedHostHolder.SelectedHost);
                    this.TtdFileName = LmCore.Utility.StringHelper.CreateNameFromSystemTime(num);
                }
            }
            else
            {
                // Drops the extension from an existing key. A key of Logo plus its extension shows
                // Logo, so that appending the TTD extension on apply rebuilds the same form.
                this.TtdFileName = LmCore.Utility.PathHelper
                        .GetFileNameWithoutExtension(resourceKey);
            }

            // Initialize the object for text editing.
            this.TextEditingInfo = new FunctionTextEditingInfo
            {
                AcceptEditingTextAction = t => this.SetEditingText(t, false),
                AcceptsReturn = trueTypeObj.IsAcceptsReturnForEdit()
            };

            // Initialize the FontFamilyName.
            this.SelectedFontFamilyName = trueTypeObj.FontFamilyName;

            // Initialize the text.
            this.SetEditingText(targetObj.Data, true);
        }

        //----------------------------------------------------------------
        // <summary>
        // 編集内容を出力オブジェクトに反映する。
        // </summary>
        // <param name="targetObj">処理対象となる出力オブジェクト。</param>
        // <returns>反映した場合はtrue、それ以外の場合はfalse。</returns>
        //----------------------------------------------------------------
        protected override bool OnApplyText(IFunctionTextHandler targetObj)
        {
            // Returns false for a non-TrueType object, whereas OnInitialize throws for one.
            if (targetObj is not LmCore.MarkingData.TrueTypeObject trueTypeObj)
            {
                return false;
            }

            // スロット無割当の新規データは、入力されたTTDファイル名を検査してリソースキーにする。
            if (this.AllowEditTtdFileName)
            {
                // An invalid name shows the message and returns false before anything is written,
                // so the object is left unchanged.
                if (!LmCore.Utility.StringHelper.CheckValidMarkingFileName(this.TtdFileName, out var errorMessage))
                {
                    this.ShowError(errorMessage);
                    return false;
                }
                // The user-entered name plus the TTD file extension becomes the object's resource
                // key.
                trueTypeObj.DataResourceKey = this.TtdFileName + LmCore.LmFileTypeExtention.GetFileExtension(LmCore.LmFileType.TtdFile);
            }

            // The text and font are written on every successful apply, whether or not the file
            // name was editable.
            targetObj.Data = this.TextEditingInfo.EditingText;
            trueTypeObj.FontFamilyName = this.SelectedFontFamilyName;
            return true;
        }

        //----------------------------------------------------------------
        // <summary>
        // 編集中のテキストを設定する。
        // </summary>
        // <param name="newText">設定対象となるテキスト。</param>
        // <param name="acceptsInvalidText">
        // 文字種が無効な場合に設定を受け付けるかどうか。
        // 文字種が無効な場合に、エラーを示す場合はfalse、エラーを示さない場合はtrue。
        // </param>
        //----------------------------------------------------------------
        private void SetEditingText(string newText, bool acceptsInvalidText)
        {
            // Null is treated as empty text, so the steps below never see null.
            newText = newText ?? string.Empty;
            // Line feeds are unified before validation and before the length is taken, so the
            // stored length matches the stored text.
            newText = LmCore.Utility.TextEditHelper.LinefeedUnify(newText);

            var ok = true;
            if (acceptsInvalidText == false)
            {
                // Checks the new text against the text currently being edited. If the check fails,
                // neither the text nor its length is changed.
                ok = this.ValidateEditingText(newText,
                        this.TextEditingInfo.EditingText, string.Empty);
            }
            if (ok)
            {
                // The length is recorded before the text is accepted. Both values come from the
                // same normalized string.
                var length = newText.Length;
                this.TextEditingInfo.CurrentEditingTextLength = length;
                this.TextEditingInfo.SetAcceptedEditingText(newText);
            }
        }

        //----------------------------------------------------------------
        // <summary>
        // エラーを表示する。
        // </summary>
        // <param name="errorMessage">エラーメッセージ。</param>
        //----------------------------------------------------------------
        private void ShowError(string errorMessage)
        {
            // Builds an OK-only error box with no icon and the resource error caption.
            var caption = Resources.RES_Error;
            var icon = System.Windows.MessageBoxImage.None;
            var button = System.Windows.MessageBoxButton.OK;
            var defaultResult = System.Windows.MessageBoxResult.OK;

            var message = new Messaging.ConfirmationMessage2(
                errorMessage, caption, icon, button, defaultResult);
            // Handing the message to the messenger under the key MK_ShowMessage means the view
            // model never opens a window itself.
            Utilities.MessengerHelper.Raise("MK_ShowMessage", message);
        }
    }
}
