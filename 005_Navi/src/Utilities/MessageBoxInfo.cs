/*
 * Builds the view state of a message box from a ConfirmationMessage2. CreateFrom copies the
 * caption, text, layout and icon choice, replaces the resource default button labels only with
 * non-empty ones, and enables the buttons that the MessageBoxButton layout calls for. The public
 * properties go through SetPropertyValue, while CaptionText and Layout are plain internal values
 * read when copying. CopyToClipboardCommand formats the caption, the message and the button labels
 * between dashed lines and puts the text on the clipboard, ignoring any failure.
 */
namespace Navi.Utilities
{
    using LmData;
    using LmCore.Utility;
    using Navi.Commands;
    using Navi.Messaging;
    using System.Security.Permissions;
    using System.Text;
    using System.Windows;
    using System.Runtime;
    using System.Windows.Input;

    /// <summary>
    /// ConfirmationMessage2 の情報を保持するクラスです。
    /// </summary>
    public class MessageBoxInfo : ObservableObject
    {
        /// <summary>
        /// Starts empty, so an instance built from a null message shows no text rather than null.
        /// </summary>
        private string _messageText = string.Empty;
        private string _captionText = string.Empty;
        private MessageBoxButton _layout;
        private bool _isShowErrorIcon;
        private bool _isShowWarningIcon;
        /// <summary>
        /// Default labels are read from the LmData resources when the instance is created;
        /// CreateFrom replaces each one only when the message supplies a non-empty value.
        /// </summary>
        private string _yesContentText = LmData.Properties.Resources.RES_YesButtonContent;
        private string _noContentText = LmData.Properties.Resources.RES_NoButtonContent;
        private string _okContentText = LmData.Properties.Resources.RES_OkButtonContent;
        private string _cancelContentText = LmData.Properties.Resources.RES_Cancel;
        /// <summary>
        /// All four Allow flags start false, and CreateFrom turns on only those that match the
        /// layout.
        /// </summary>
        private bool _allowYes;
        private bool _allowNo;
        private bool _allowOk;
        private bool _allowCancel;
        private ICommand _copyToClipboardCommand;

        /// <summary>
        /// 表示メッセージ本文を取得または設定します。
        /// </summary>
        public string MessageText
        {
            get { return this._messageText; }
            set
            { 
                this.SetPropertyValue(value, ref this._messageText);
            }
        }

        /// <summary>
        /// 表示メッセージ キャプションを取得または設定します。
        /// </summary>
        internal string CaptionText
        {
            get { return this._captionText; }
            // Assigned straight to the field without SetPropertyValue, unlike the public
            // properties; CopyToClipboard reads it for the text it copies.
            set { this._captionText = value; }
        }

        /// <summary>
        /// ダイアログのレイアウトを取得し設定します。
        /// </summary>
        internal MessageBoxButton Layout
        {
            get { return this._layout; }
            // Set from message.Button in CreateFrom, and read by CopyToClipboard to choose which
            // button labels to list.
            set { this._layout = value; }
        }

        /// <summary>
        /// エラーアイコンの表示可否を取得し、設定します。
        /// </summary>
        public bool IsShowErrorIcon
        {
            get
            {
                return this._isShowErrorIcon;
            }

            set
            {
                this.SetPropertyValue(value, ref this._isShowErrorIcon);
            }
        }

        /// <summary>
        /// 警告アイコンの表示可否を取得し、設定します。
        /// </summary>
        public bool IsShowWarningIcon
        {
            get
            {
                return this._isShowWarningIcon;
            }

            set
            {
                this.SetPropertyValue(value, ref this._isShowWarningIcon);
            }
        }
      
        /// <summary>
        /// Yes ボタンのテキストを取得、または設定します。
        /// </summary>
        public string YesContentText
        {
            get
            {
                return this._yesContentText;
            }

            set
            {
                this.SetPropertyValue(value, ref this._yesContentText);
            }
        }

        /// <summary>
        /// Yes ボタンを有効にするかどうか取得、または設定します。
        /// </summary>
        public bool AllowYes
        {
            get
            {
                return this._allowYes;
            }

            set
            {
                this.SetPropertyValue(value, ref this._allowYes);
            }
        }

        /// <summary>
        /// No ボタンのテキストを取得、または設定します。
        /// </summary>
        public string NoContentText
        {
            get
            {
                return this._noContentText;
            }

            set
            {
                this.SetPropertyValue(value, ref this._noContentText);
            }
        }

        /// <summary>
        /// No ボタンを有効にするかどうか取得、または設定します。
        /// </summary>
        public bool AllowNo
        {
            get
            {
                return this._allowNo;
            }

            set
            {
                this.SetPropertyValue(value, ref this._allowNo);
            }
        }

        /// <summary>
        /// Ok ボタンのテキストを取得、または設定します。
        /// </summary>
        public string OkContentText
        {
            get
            {
                return this._okContentText;
            }

            set
            {
                this.SetPropertyValue(value, ref this._okContentText);
            }
        }

        /// <summary>
        /// OK ボタンを有効にするかどうか取得、または設定します。
        /// </summary>
        public bool AllowOk
        {
            get
            {
                return this._allowOk;
            }

            set
            {
                this.SetPropertyValue(value, ref this._allowOk);
            }
        }
                        
        /// <summary>
        /// Cancel ボタンのテキストを取得、または設定します。
        /// </summary>
        public string CancelContentText
        {
            get
            {
                return this._cancelContentText;
            }

            set
            {
                this.SetPropertyValue(value, ref this._cancelContentText);
            }
        }

        /// <summary>
        /// Cancel ボタンを有効にするかどうか取得、または設定します。
        /// </summary>
        public bool AllowCancel
        {
            get
            {
                return this._allowCancel;
            }

            set
            {
                this.SetPropertyValue(value, ref this._allowCancel);
            }
        }

        /// <summary>
        /// クリップボードにコピーするコマンドを返却します。
        /// </summary>
        public ICommand CopyToClipboardCommand
        {
            get
            {
                // Created on first access and reused after that; the command parameter is ignored.
                return this._copyToClipboardCommand ?? (this._copyToClipboardCommand = new RelayCommand<object>(p => this.CopyToClipboard()));
            }
        }

        /// <summary>
        /// クリップボードにコピーする処理を実行します。
        /// </summary>
        private void CopyToClipboard()
        {

            // For a YesNo box with caption Save and text Continue?, the copied text is a dashed
            // line, Save, a dashed line, Continue?, a dashed line, then the Yes and No labels
            // joined by five spaces, a line break and a closing dashed line.
            var clipboardString = new System.Text.StringBuilder()
                .Append("---------------------------").AppendLine()
                .Append(this.CaptionText).AppendLine()
                .Append("---------------------------").AppendLine()
                .Append(this.MessageText).AppendLine()
                .Append("---------------------------").AppendLine();

            var buttonSeparator = "     ";

            // WPF's MessageBoxButton defines only these four values, so every defined layout
            // writes a line of button labels.
            switch(this.Layout)
            {
                case MessageBoxButton.OK:
                    clipboardString.Append(this.OkContentText);
                    break; 
                case MessageBoxButton.OKCancel:
                    clipboardString.Append(this.OkContentText).Append(buttonSeparator).Append(this.CancelContentText);
                    break;
                case MessageBoxButton.YesNo:
                    clipboardString.Append(this.YesContentText).Append(buttonSeparator).Append(this.NoContentText);
                    break;
                case MessageBoxButton.YesNoCancel:
                    clipboardString.Append(this.YesContentText).Append(buttonSeparator).Append(this.NoContentText).Append(buttonSeparator).Append(this.CancelContentText);
                    break;
            }

            clipboardString.AppendLine().Append("---------------------------");

            try
            {
                // The permission demand and the clipboard write share one try block, so a denied
                // permission or a clipboard held by another process both end silently with nothing
                // copied.
                new UIPermission(UIPermissionClipboard.AllClipboard).Demand();
                Clipboard.SetDataObject(clipboardString.ToString());
            }
            catch
            {
                // クリップボードにアクセスできない場合は処理をする必要が無い。
            }
        }

        /// <summary>
        /// 確認メッセージからメッセージボックス情報を生成します。
        /// </summary>
        /// <param name="message">元メッセージ</param>
        /// <returns>メッセージボックス情報</returns>
        public static MessageBoxInfo CreateFrom(ConfirmationMessage2 message)
        {
            var messageBoxInfo = new MessageBoxInfo();

            // A null message returns an instance with empty caption and text, the default labels,
            // no icons and every button disabled; Layout keeps its default value OK while AllowOk
            // stays false.
            if( null != message )
            {
                messageBoxInfo.CaptionText = message.Caption;
                messageBoxInfo.Layout = message.Button;
                messageBoxInfo.MessageText = message.Text;

                // These compare enum values, so Error and Stop also set the error icon because
                // they share Hand's value, and Warning sets the warning icon because it shares
                // Exclamation's; Information, Question and None set neither.
                messageBoxInfo.IsShowErrorIcon = ( MessageBoxImage.Hand == message.Image );
                messageBoxInfo.IsShowWarningIcon = ( MessageBoxImage.Exclamation == message.Image );

                // A null or empty override keeps the resource label, so a message cannot blank out
                // a button label.
                if (!string.IsNullOrEmpty(message.YesButtonContent))
                {
                    messageBoxInfo.YesContentText = message.YesButtonContent;
                }

                if (!string.IsNullOrEmpty(message.NoButtonContent))
                {
                    messageBoxInfo.NoContentText = message.NoButtonContent;
                }

                if (!string.IsNullOrEmpty(message.OkButtonContent))
                {
                    messageBoxInfo.OkContentText = message.OkButtonContent;
                }

                if (!string.IsNullOrEmpty(message.CancelButtonContent))
                {
                    messageBoxInfo.CancelContentText = message.CancelButtonContent;
                }

                // The enabled buttons follow the layout, not the labels supplied: YesNo with an
                // OkButtonContent sets that label but leaves AllowOk false.
                switch (message.Button)
                {
                    case MessageBoxButton.OK:
                        messageBoxInfo.AllowOk = true;
                        break;
                    case MessageBoxButton.OKCancel:
                        messageBoxInfo.AllowOk = true;
                        messageBoxInfo.AllowCancel = true;
                        break;
                    case MessageBoxButton.YesNo:
                        messageBoxInfo.AllowYes = true;
                        messageBoxInfo.AllowNo = true;
                        break;
                    case MessageBoxButton.YesNoCancel:
                        messageBoxInfo.AllowYes = true;
                        messageBoxInfo.AllowNo = true;
                        messageBoxInfo.AllowCancel = true;
                        break;
                    default:
                        break;
                }
            }

            return messageBoxInfo;
        }
    }
}
